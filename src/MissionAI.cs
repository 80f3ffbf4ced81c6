/*
 * Sets up the scene for the mission chosen in the Inspector, then hides the mission panel when the
 * player starts. Start runs one switch case per Mission value. Each case turns on that mission's
 * vehicle, its "Freak" object and its UI controls, and moves the vehicle onto playerPosition. It
 * then picks either the RCC camera or the free-look camera, sets that camera's target, look angle
 * and wall-clip distance, and writes the matching entry of missions into txtStory. StartMission
 * restores time, slides panelChild away and shows the GameManager's freakPanels. Mixture and
 * MixtureTank also look up this component to overwrite txtStory later in play.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;

public class MissionAI : MonoBehaviour
{

    /// <summary>
    /// Selects which case of Start runs; a value with no matching case leaves every object as
    /// placed in the scene and txtStory untouched.
    /// </summary>
    public Mission mission;
    public AudioClip buttonSound;
    public AudioSource audioSource;

    [Header("Vehcles")]
    public GameObject Excuator;
    public GameObject PalletJack;
    public GameObject Loader;
    public GameObject Crane;
    public GameObject sCranHook;
    public GameObject RoadRoller;
    public GameObject mobileCran;
    public GameObject Mixture;
    public GameObject roadCreator;
    public GameObject truck;
    public GameObject buildozer;
    public GameObject mobileTowerCrane;
    public GameObject trainPositin;
    public GameObject grinder;

    [Header("Vehcle Freaks")]
    public GameObject excvatorFreak;
    public GameObject staticCranFreak;
    public GameObject mobileCranFreak;
    public GameObject mobileTowerCranFreak;
    public GameObject heliFreak;
    

    [Header("UI Vehcle Controlls")]
    public GameObject palletJackControlls;
    public GameObject loaderControlls;
    public GameObject cranControlls;
    public GameObject mCranControlls;
    public GameObject mixtureControlls;
    public GameObject vihcleControlls;
    public GameObject roadCreatorControlls;
    public GameObject driveControlls;
    public GameObject buildozerControlls;
    public GameObject characterCar;
    public GameObject lifterControlls;

    [Header("Story Settings")]
    public Text txtStory;
    public GameObject missionPanel;
    public GameObject panelChild;

    [Header("Cameras Settings")]
    public GameObject freeRegCamera;
    public GameObject playerCamera;
    public GameObject girl;
    public Transform cameraPosition;
    
    [Header("Positions")]
    public Transform playerPosition;
    private int taskToDo;

    /// <summary>
    /// Start indexes this array by mission number minus one, so Mission1 reads missions[0] and
    /// Mission12 reads missions[11]; the twelve entries must keep this order.
    /// </summary>
    private string[] missions = { "Drive to tunnel and break the area to make path for track",//1
                                   "Load the raw material into Loader",//2
                                   "Dig the area to make tunnel",//3
                                   "Load the steel rods into loader",//4
                                   "Place steel rods to make the track",//5
                                   "Place the pillars on highlighted area",//6
                                   "Furnish the floor",//7
                                   "Place the equipment",//8
                                   "Take furniture inside the tunnel",//9
                                   "Place the stairs to go inside station",//10
                                   "Place the roof on marked area", //11
                                   "Place the tunnel roof on highlighted area"//12
    };
    /// <summary>
    /// Runs once before the first frame. The cases only switch objects on, except freeRegCamera,
    /// which is switched off in Mission1 and Mission8, so every vehicle and control must already be
    /// inactive in the scene for the unused ones to stay hidden.
    /// </summary>
    private void Start()
    {
        switch (mission)
        {
            case Mission.Mission1:
                // Mission1 and Mission8 use the RCC camera instead of the free-look rig; here it
                // follows trainPositin's transform.
                freeRegCamera.SetActive(false);
                playerCamera.SetActive(true);
                playerCamera.GetComponent<RCC_Camera>().playerCar = trainPositin.transform;
                txtStory.text = missions[0];
                break;
            case Mission.Mission2:
                mobileCran.SetActive(true);
                mobileCranFreak.SetActive(true);
                mCranControlls.SetActive(true);
                Loader.SetActive(true);
                driveControlls.SetActive(true);
                // The buildozer is placed on playerPosition, but the camera below follows
                // cameraPosition rather than the vehicle.
                buildozer.transform.position = playerPosition.transform.position;
                buildozer.transform.rotation = playerPosition.transform.rotation;
                // The free-look camera must be activated before the FindObjectOfType calls,
                // because FindObjectOfType does not return inactive objects; reversing the order
                // would leave those calls with nothing to find.
                freeRegCamera.SetActive(true);

                FindObjectOfType<FreeLookCam>().SetTarget(cameraPosition.transform);
                // m_LookAngle is the starting yaw in degrees. The cases use -90, 0 or 90, or leave
                // it as set on the component (Mission3 and Mission4).
                FindObjectOfType<FreeLookCam>().m_LookAngle = -90;
                // closestDistance is how near ProtectCameraFromWallClip lets the camera come to
                // its target. Each case picks its own value, from 8 in Mission7 up to 35 in
                // Mission11.
                FindObjectOfType<FreeLookCam>().GetComponent<ProtectCameraFromWallClip>().closestDistance = 20;
                txtStory.text = missions[1];
                break;
            case Mission.Mission3:
                driveControlls.SetActive(true);
                Excuator.SetActive(true);
                excvatorFreak.SetActive(true);
                // Unlike Mission2, Mission4 and Mission12, the camera here targets the excavator
                // itself, so the view follows it as it drives.
                Excuator.transform.position = playerPosition.transform.position;
                Excuator.transform.rotation = playerPosition.transform.rotation;
                freeRegCamera.SetActive(true);

                FindObjectOfType<FreeLookCam>().SetTarget(Excuator.transform);
                FindObjectOfType<FreeLookCam>().GetComponent<ProtectCameraFromWallClip>().closestDistance = 20;
                txtStory.text = missions[2];
                break;
            case Mission.Mission4:
                Loader.SetActive(true);
                mobileCran.SetActive(true);
                mobileCranFreak.SetActive(true);
                mCranControlls.SetActive(true);
                mobileCran.transform.position = playerPosition.transform.position;
                mobileCran.transform.rotation = playerPosition.transform.rotation;
                freeRegCamera.SetActive(true);

                FindObjectOfType<FreeLookCam>().SetTarget(cameraPosition.transform);
                FindObjectOfType<FreeLookCam>().GetComponent<ProtectCameraFromWallClip>().closestDistance = 15;
                txtStory.text = missions[3];
                break;
            case Mission.Mission5:
                driveControlls.SetActive(true);
                PalletJack.SetActive(true);
                PalletJack.transform.position = playerPosition.transform.position;
                PalletJack.transform.rotation = playerPosition.transform.rotation;
                freeRegCamera.SetActive(true);
                FindObjectOfType<FreeLookCam>().m_LookAngle = 90;
                FindObjectOfType<FreeLookCam>().SetTarget(PalletJack.transform);
                FindObjectOfType<FreeLookCam>().GetComponent<ProtectCameraFromWallClip>().closestDistance = 10;
                txtStory.text = missions[4];
                break;
            case Mission.Mission6:
                driveControlls.SetActive(true);
                mobileCran.SetActive(true);
                mobileCranFreak.SetActive(true);
                mCranControlls.SetActive(true);
                mobileCran.transform.position = playerPosition.transform.position;
                mobileCran.transform.rotation = playerPosition.transform.rotation;
                freeRegCamera.SetActive(true);
                FindObjectOfType<FreeLookCam>().m_LookAngle = 90;
                FindObjectOfType<FreeLookCam>().SetTarget(mobileCran.transform);
                FindObjectOfType<FreeLookCam>().GetComponent<ProtectCameraFromWallClip>().closestDistance = 25;
                txtStory.text = missions[5];
                break;
            case Mission.Mission7:
                // The grinder is not moved onto playerPosition; it stays where the scene places
                // it, and the camera simply targets it.
                grinder.SetActive(true);
                driveControlls.SetActive(true);
                freeRegCamera.SetActive(true);
                FindObjectOfType<FreeLookCam>().m_LookAngle = 90;
                FindObjectOfType<FreeLookCam>().SetTarget(grinder.transform);
                FindObjectOfType<FreeLookCam>().GetComponent<ProtectCameraFromWallClip>().closestDistance = 8;
                txtStory.text = missions[6];
                break;
            case Mission.Mission8:
                freeRegCamera.SetActive(false);
                playerCamera.SetActive(true);
                // Clearing playerCar leaves the RCC camera with no vehicle to follow in this
                // mission.
                playerCamera.GetComponent<RCC_Camera>().playerCar = null;
                txtStory.text = missions[7];
                break;
            case Mission.Mission9:
                driveControlls.SetActive(true);
                // Only Mission9 turns on palletJackControlls; Mission5 spawns the same PalletJack
                // with driveControlls alone.
                palletJackControlls.SetActive(true);
                PalletJack.SetActive(true);
                PalletJack.transform.position = playerPosition.transform.position;
                PalletJack.transform.rotation = playerPosition.transform.rotation;
                freeRegCamera.SetActive(true);
                FindObjectOfType<FreeLookCam>().m_LookAngle = 0;
                FindObjectOfType<FreeLookCam>().SetTarget(PalletJack.transform);
                FindObjectOfType<FreeLookCam>().GetComponent<ProtectCameraFromWallClip>().closestDistance = 10;
                txtStory.text = missions[8];
                break;
            case Mission.Mission10:
                driveControlls.SetActive(true);
                mobileCran.SetActive(true);
                mobileCranFreak.SetActive(true);
                mCranControlls.SetActive(true);
                mobileCran.transform.position = playerPosition.transform.position;
                mobileCran.transform.rotation = playerPosition.transform.rotation;
                freeRegCamera.SetActive(true);
                FindObjectOfType<FreeLookCam>().m_LookAngle = 0;
                FindObjectOfType<FreeLookCam>().SetTarget(mobileCran.transform);
                FindObjectOfType<FreeLookCam>().GetComponent<ProtectCameraFromWallClip>().closestDistance = 25;
                txtStory.text = missions[9];
                break;
            // Like Mission4 and Mission12, this case does not enable driveControlls; the crane is
            // worked through mCranControlls.
            case Mission.Mission11:
                mobileCran.SetActive(true);
                mobileCranFreak.SetActive(true);
                mCranControlls.SetActive(true);
                mobileCran.transform.position = playerPosition.transform.position;
                mobileCran.transform.rotation = playerPosition.transform.rotation;
                freeRegCamera.SetActive(true);
                FindObjectOfType<FreeLookCam>().m_LookAngle = 90;
                FindObjectOfType<FreeLookCam>().SetTarget(mobileCran.transform);
                FindObjectOfType<FreeLookCam>().GetComponent<ProtectCameraFromWallClip>().closestDistance = 35;
                txtStory.text = missions[10];
                break;
            case Mission.Mission12:
                // Mission12 is the only case that uses the static Crane, with its own
                // cranControlls and staticCranFreak instead of the mobile crane set.
                Crane.SetActive(true);
                cranControlls.SetActive(true);
                staticCranFreak.SetActive(true);
                Crane.transform.position = playerPosition.transform.position;
                Crane.transform.rotation = playerPosition.transform.rotation;
                freeRegCamera.SetActive(true);
                FindObjectOfType<FreeLookCam>().m_LookAngle = 90;
                FindObjectOfType<FreeLookCam>().SetTarget(cameraPosition.transform);
                FindObjectOfType<FreeLookCam>().GetComponent<ProtectCameraFromWallClip>().closestDistance = 28;
                txtStory.text = missions[11];
                break;
        }
    }
    /// <summary>
    /// StartMission plays the button sound and resets Time.timeScale to 1. DOTween tweens run on
    /// scaled time by default, so at a time scale of 0 the slide below would never advance and the
    /// panel would never hide.
    /// </summary>
    public void StartMission()
    {
        audioSource.PlayOneShot(buttonSound);
        Time.timeScale = 1;
        // Slides panelChild to local x -1601 over 0.5 s. missionPanel is disabled only in the
        // completion callback, so the panel stays visible while it animates out.
        panelChild.transform.DOLocalMoveX(-1601, 0.5f).OnComplete(() =>
        {
            missionPanel.SetActive(false);
        });
        // The freak panels appear at once, without waiting for the slide to finish.
        FindObjectOfType<GameManager>().freakPanels.SetActive(true);
    }
}
