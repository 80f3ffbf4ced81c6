/*
 * Drives the mixer truck. While moveRight is true, the drum spins every frame, and the exhaust
 * particles follow the car controller's gas input. Reaching a "Destination" trigger shows the
 * unload buttons. UnloadMixture then chains tweens that tip the pivot, pour and raise bottomUp,
 * and it ends the level. Levels 6 and 7, read from Preferences.Instance.Level, reposition the
 * truck and lock its controls.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityStandardAssets.Cameras;

public class Mixture : MonoBehaviour
{

    public GameObject mixture;
    public GameObject btnUnlod;
    public GameObject onOffButtons;
    public GameObject onButton;
    public GameObject mixturePivit;
    public GameObject unoadObject;
    public GameObject bottomUp;
    public Transform level6Position;
    public GameObject SilencerParticles;
    public GameObject allControlls;
    public GameObject newPosition;
    public GameObject extraMixutes;
    public GameObject newCamTarget;

    [Header("Mixture Controlls")]
    public float speed = 10f;
    private bool moveRight = true;

    private void Start()
    {
        // In level 6 the truck is parked at level6Position with driving disabled and marked
        // static.
        if (Preferences.Instance.Level == 6)
        {
            gameObject.transform.position = level6Position.transform.position;
            gameObject.transform.rotation = level6Position.transform.rotation;
            gameObject.GetComponent<RCC_CarControllerV3>().canControl = false;
            gameObject.isStatic = true;
        }
    }
    void Update()
    {
        if (moveRight)
        {
            // Rotation is scaled by deltaTime, so with speed 10 the drum turns 10 degrees per
            // second whatever the frame rate.
            mixture.transform.Rotate(Vector3.right * Time.deltaTime * speed);
        }

        if (gameObject.GetComponent<RCC_CarControllerV3>().gasInput == 0)
        {
            SilencerParticles.SetActive(false);
        }
        else
        {
            SilencerParticles.SetActive(true);
        }
    }

    public void UnloadMixture()
    {
        // In level 7 the driving controls are hidden and the camera is switched before the truck
        // tips.
        if(Preferences.Instance.Level == 7)
        {
            allControlls.SetActive(false);
            NewCameraView();
        }
        moveRight = false;
        onButton.SetActive(false);
        // Order of events: the 2 s tilt finishes, then the 7 s StopToFill timer and the 3 s rise
        // of bottomUp both start. LevelComplete fires about 5 s after the call, and StopToFill
        // finishes at about 9 s, after the level is already complete.
        mixturePivit.transform.DOLocalRotate(new Vector3(-35.393f, 85.568f, 99), 2).OnComplete(() =>
        {
            unoadObject.SetActive(true);
            StartCoroutine(StopToFill());
            bottomUp.transform.DOLocalMoveY(8.4f, 3).OnComplete(() =>
            {
                mixturePivit.transform.DOLocalRotate(new Vector3(-35.393f, 85.568f, 7.633f), 2);
                FindObjectOfType<GameManager>().LevelComplete();
            });

        });
    }

    IEnumerator StopToFill()
    {
        yield return new WaitForSeconds(7);
        onOffButtons.SetActive(false);
        unoadObject.SetActive(false);
        mixturePivit.transform.DOLocalRotate(new Vector3(-35.393f, 85.568f, 7.633f), 2);
        // After pouring, the rigidbody's drag is set to 0.05.
        gameObject.GetComponent<Rigidbody>().drag = 0.05f;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Destination")
        {
            onOffButtons.SetActive(true);
            onButton.SetActive(true);
            // Destroying the destination object means that each trigger shows the unload buttons
            // only once.
            Destroy(other.gameObject);
            if (Preferences.Instance.Level == 7)
            {
                FindObjectOfType<GameManager>().BlinkingScreen();
                gameObject.transform.position = newPosition.transform.position;
                gameObject.transform.rotation = newPosition.transform.rotation;
                gameObject.GetComponent<RCC_CarControllerV3>().canControl = false;
            }
        }
        else if (other.gameObject.name == "Destroyer")
        {
            FindObjectOfType<GameManager>().GameOver();
        }
    }

    private void NewCameraView()
    {
        // Overwrites the story text on the scene's MissionAI and points the free-look camera at
        // newCamTarget from a closest distance of 70.
        FindObjectOfType<MissionAI>().txtStory.text = "Throw mixer to make the base of castle";
        FindObjectOfType<GameManager>().ShowInstructions();
        FindObjectOfType<FreeLookCam>().SetTarget(newCamTarget.transform);
        FindObjectOfType<FreeLookCam>().GetComponent<ProtectCameraFromWallClip>().closestDistance = 70;
        FindObjectOfType<FreeLookCam>().m_LookAngle = 90;
        extraMixutes.SetActive(true);
    }

    void OnCollisionEnter(Collision other)
    {
        if(other.gameObject.name == "GroundS")
        {
        }
    }
}
