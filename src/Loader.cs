/*
 * Controls a drivable loader, built on RCC_CarControllerV3, and its tipping trailer. On levels 2
 * and 4, Start parks the loader at a level transform, static and without control, until Hook hands
 * it over. Reaching a "Destination" trigger brakes the loader with heavy drag. On level 4 that
 * completes the level; on level 2 it blinks the screen, switches to a free-look camera and tips
 * the trailer to dump the loaded pieces, completing the level once the trailer is back upright.
 * Exhaust particles follow the gas input every frame, and touching "Destroyer" ends the game.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityStandardAssets.Cameras;

public class Loader : MonoBehaviour
{
    [Header("Trailer Controlls")]
    public GameObject trailer;
    public GameObject trailerDoor;
    public GameObject sandParticles;
    public GameObject objToUnload;
    public GameObject excvator;
    public GameObject loadingPart;
    [Header("Levels Objects etc")]
    public GameObject btnUnload;
    public GameObject btnLoad;
    public GameObject freeLookCamera;
    public GameObject carDriveCamera;
    public GameObject animatObject;
    public GameObject destroyer;
    public Transform level2Position;
    public Transform level4Positin;
    bool moveSandTexture = false;

    int randomNumber;
    private int objectCount;
    public GameObject SilencerParticles;
    public GameObject[] objectsToUnload;

    /// <summary>
    /// When true, Start does not begin the unload-button pulse.
    /// </summary>
    public bool isOther;

    public GameObject freeReg;
    public GameObject myCame;
    public GameObject princeCharacters;
    public GameObject rawObjects;
    public GameObject arrowsss;
    public GameObject allControlls;
    public GameObject particles;
    public GameObject newCamTarget3;
    public GameObject staticCranFreak;
    public GameObject cranControls;
    public GameObject mobileCranFreak;
    public GameObject mobileCranControlls;
    public GameObject placingPillers;
    public GameObject crane;
    public GameObject cranPosition;
    public GameObject arrows;
    public GameObject extraLoaders;
    public GameObject driveControlls; 
    public GameObject[] level14ObjectsRB;

    [Header("Switch to ForkLifter")]
    public GameObject forkLifter;

    public GameObject forkEnvironment;
    public GameObject forkLifterPosition;
    public GameObject forLifterControlls;
    public GameObject leve11Arrows;

    void Start()
    {
        if (Preferences.Instance.Level == 2)
        {
            gameObject.transform.position = level2Position.transform.position;
            gameObject.transform.rotation = level2Position.transform.rotation;
            gameObject.GetComponent<RCC_CarControllerV3>().canControl = false;
            animatObject.SetActive(true);
            gameObject.isStatic = true;
        }
        else if (Preferences.Instance.Level == 4)
        {
            gameObject.transform.position = level4Positin.transform.position;
            gameObject.transform.rotation = level4Positin.transform.rotation;
            gameObject.GetComponent<RCC_CarControllerV3>().canControl = false;
            animatObject.SetActive(true);
            gameObject.isStatic = true;
        }

        if (!isOther)
        {
            AnimateButton();
        }
    }

    /// <summary>
    /// Pulses btnUnload between 1 and 0.8 in 0.2-second steps. The method calls itself when the
    /// shrink finishes, so the pulse repeats with no stop condition while the button exists.
    /// </summary>
    void AnimateButton()
    {
        btnUnload.transform.DOScale(1f, .2f).OnComplete(() =>
        {
            btnUnload.transform.DOScale(0.8f, .2f).OnComplete(() =>
            {
                btnUnload.transform.DOScale(1f, .2f);
                AnimateButton();
            });
        });
    }

    private void Update()
    {
        // Exhaust particles show only while gasInput is not exactly zero.
        if (gameObject.GetComponent<RCC_CarControllerV3>().gasInput == 0)
        {
            SilencerParticles.SetActive(false);
        }
        else
        {
            SilencerParticles.SetActive(true);
        }
    }


    /// <summary>
    /// Tilts the load and the trailer to -40 degrees on z and opens the door to 40 degrees, each
    /// over 3 seconds; the trailer's completion starts WaitToEmpty.
    /// </summary>
    public void UnloadLoader()
    {
        objToUnload.transform.DOLocalRotate(new Vector3(0, 0, -40), 3);
        // SetUpdate(true) runs this tween on unscaled time, so it still plays when Time.timeScale
        // is zero; the load and door tweens use scaled time.
        trailer.transform.DOLocalRotate(new Vector3(0, 90, -40), 3).SetUpdate(true).OnComplete(() =>
        {
            StartCoroutine(WaitToEmpty());
        });
       trailerDoor.transform.DOLocalRotate(new Vector3(0, 0, 40), 3).OnComplete(() =>
        {
        });
    }

    IEnumerator WaitToEmpty()
    {
        // The trailer stays tipped for 1.5 seconds so the pieces can slide out before everything
        // rotates back over 3 seconds.
        yield return new WaitForSeconds(1.5f);
        trailer.transform.DOLocalRotate(new Vector3(0, 90, 0), 3).OnComplete(() =>
        {
            // Only level 2 completes here, once the trailer is upright again.
            if (Preferences.Instance.Level == 2)
            {
                FindObjectOfType<GameManager>().LevelComplete();
            }
        });
        trailerDoor.transform.DOLocalRotate(new Vector3(0, 0, 0), 3);
        objToUnload.transform.DOLocalRotate(new Vector3(0, 0, 0), 3);
        sandParticles.SetActive(false);
    }

    IEnumerator WaitToComplete()
    {
        // Completes the level 90 seconds after this coroutine is started.
        yield return new WaitForSeconds(90);
        FindObjectOfType<GameManager>().LevelComplete();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Destination")
        {
            // A drag of 200 effectively stops the loader at any destination, whatever the level.
            gameObject.GetComponent<Rigidbody>().drag = 200;
            if (Preferences.Instance.Level == 2)
            {
                driveControlls.SetActive(false);
                // The destination is destroyed on level 2, so it cannot start the unload sequence
                // a second time.
                Destroy(other.gameObject);
                FindObjectOfType<GameManager>().BlinkingScreen();
                StartCoroutine(WaitToBlinking());
            }
            else if (Preferences.Instance.Level == 4)
            {
                FindObjectOfType<GameManager>().LevelComplete();
            }
        }

        if (other.gameObject.name == "Destroyer")
        {
            FindObjectOfType<GameManager>().GameOver();
        }
    }


    IEnumerator WaitToBlinking()
    {
        // After the 2-second blink, the free-look camera replaces myCame, looks at angle 90 and
        // targets the loader, with 20 as its closest distance to walls.
        yield return new WaitForSeconds(2);
        freeReg.SetActive(true);
        myCame.SetActive(false);
        freeReg.GetComponent<FreeLookCam>().m_LookAngle = 90;
        FindObjectOfType<FreeLookCam>().SetTarget(gameObject.transform);
        FindObjectOfType<FreeLookCam>().GetComponent<ProtectCameraFromWallClip>().closestDistance = 20;
        Unloading();
    }

    /// <summary>
    /// UnloadLoader is called once for all loaded children; the pieces get physics so they slide
    /// out.
    /// </summary>
    void Unloading()
    {
        // The count is read once; nothing is reparented in the loop, so indices 0 to objectCount -
        // 1 stay valid.
        objectCount = loadingPart.transform.childCount;
        for (int i = 0; i < objectCount; i++)
        {
            loadingPart.transform.GetChild(i).gameObject.GetComponent<BoxCollider>().enabled = true;
            loadingPart.transform.GetChild(i).gameObject.AddComponent<Rigidbody>();
        }

        UnloadLoader();
    }


    /// <summary>
    /// Moves the forklift to forkLifterPosition and enables it with its controls and environment.
    /// The free-look camera is retargeted at the forklift (look angle 180, wall distance 15), and
    /// this loader's own GameObject is deactivated as the final step.
    /// </summary>
    void SwitchToForkLifter()
    {
        leve11Arrows.SetActive(false);
        forLifterControlls.SetActive(true);
        forkLifter.SetActive(true);
        forkLifter.transform.position = forkLifterPosition.transform.position;
        forkLifter.transform.rotation = forkLifterPosition.transform.rotation;
        forkEnvironment.SetActive(true);
        FindObjectOfType<FreeLookCam>().SetTarget(forkLifter.transform);
        FindObjectOfType<FreeLookCam>().GetComponent<ProtectCameraFromWallClip>().closestDistance = 15;
        FindObjectOfType<MissionAI>().txtStory.text = "Use lift to take domes upward";
        FindObjectOfType<GameManager>().ShowInstructions();
        FindObjectOfType<FreeLookCam>().m_LookAngle = 180;
        gameObject.SetActive(false);
    }
}
