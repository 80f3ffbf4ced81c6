/*
 * Scripts the tunnel intro: the train moves forward every frame and, except on level 12, slows
 * while its forward ray hits "Closed". Five seconds after start the RCC camera follows secondPos,
 * then thirdPos and forthPos four seconds apart, then tweens to fifthPos, shows the caution panel
 * and types the story into storyText. After the text fades and the screen blinks, a two-second
 * wait hands play to the drill machine: controls and free-look camera on, player camera off, train
 * moved to trainEndPos. Each step starts the next, so the chain runs once from Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;
public class Train : MonoBehaviour
{
    public GameObject secondPos;
    public GameObject thirdPos;
    public GameObject forthPos;
    public GameObject fifthPos;

    public GameObject pnConstuctionCaution;
    public GameObject[] textObjects;

    public RCC_Camera playerCam;
    public GameObject freeRegCam;

    public GameObject drillMachine;
    public GameObject drillMachinePosition;

    public GameObject drillFreak;
    public GameObject driveControls;
    public GameObject allControls;

    public GameObject trainEndPos;

    public GameObject activatedObjects;
    public GameObject deactvatedObjects;

    int count;

    public float speed = 5f;

    public float rayLength = 30f;

    public float textAnimSpeed = 0.3f;

    string story = "The tunnel is closed, your train cannot pass through this tunnel. You have to cut this area. After cutting you have to construct a tunnel for train. Let's start work now.";
    public Text storyText;
    // Use this for initialization
    void Start()
    {

        if (Preferences.Instance.Level != 12)
        {
            Invoke("ChangeCamera", 5);
        }

    }

    void TextStory()
    {
        // thirdPos slides to local X 0 in 1 second, then scales to 1, before the typing starts.
        thirdPos.transform.DOLocalMoveX(0, 1.0f).OnComplete(() =>
        {
            thirdPos.transform.DOScale(1, 1f).OnComplete(() =>
            {
                StartCoroutine(TypeText(story));
            });
        });
    }

    IEnumerator TypeText(string msg)
    {
        foreach (char letter in msg.ToCharArray())
        {
            // Letters are appended to whatever storyText already holds.
            storyText.text += letter;
            // Each letter waits one frame and then 0.01 seconds, so every letter takes at least
            // one frame.
            yield return 0;
            yield return new WaitForSeconds(0.01f);
        }
        // The typed text fades over 5 seconds before the blink and the control switch.
        storyText.DOFade(0, 5f).OnComplete(() =>
       {
           FindObjectOfType<GameManager>().BlinkingScreen();
           StartCoroutine(WaitToSwitchControlls());

       });
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(Vector3.forward * speed * Time.deltaTime);


        if (Preferences.Instance.Level != 12)
        {

            Debug.DrawRay(transform.position, Vector3.left * rayLength, Color.red);
            RaycastHit hit;
            // Casts rayLength units along the train's forward axis.
            if (Physics.Raycast(transform.position, transform.forward, out hit, rayLength))
            {

                if (hit.transform.name == "Closed")
                {
                    print("Collide with: " + hit.transform.name);
                    // Speed drops 0.05 per frame while the ray sees "Closed", so from 5 it reaches
                    // 0 after 100 such frames and is held there.
                    speed = speed - 0.05f;

                    if (speed <= 0)
                    {
                        speed = 0;
                    }


                }
            }
        }
    }


    void ChangeCamera()
    {
        // Setting playerCar makes the RCC camera follow the given marker instead of a car.
        playerCam.playerCar = secondPos.transform;
        StartCoroutine(WaitForThirdPos());
    }

    IEnumerator WaitForThirdPos()
    {
        yield return new WaitForSeconds(4);
        playerCam.playerCar = thirdPos.transform;
        StartCoroutine(WaitForForthPos());


    }

    IEnumerator WaitForForthPos()
    {
        yield return new WaitForSeconds(4);
        playerCam.playerCar = forthPos.transform;
        StartCoroutine(WaitForFifthPos());
    }

    IEnumerator WaitForFifthPos()
    {
        yield return new WaitForSeconds(4);
        AnimateCameraToFinalPosition();
    }

    void AnimateCameraToFinalPosition()
    {
        FindObjectOfType<GameManager>().BlinkingScreen();
        // Clearing playerCar frees the camera so the tween can move it to fifthPos over 8 seconds.
        playerCam.playerCar = null;
        playerCam.transform.DOMove(fifthPos.transform.position, 8).OnComplete(() =>
        {
            pnConstuctionCaution.SetActive(true);
            // The camera is already at fifthPos, so this tween only holds it there for 2 seconds
            // before the story.
            playerCam.transform.DOMove(fifthPos.transform.position, 2).OnComplete(() =>
            {

                TextStory();


            });
        });

    }


    IEnumerator WaitToSwitchControlls()
    {
        yield return new WaitForSeconds(2);

        allControls.SetActive(true);
        pnConstuctionCaution.SetActive(false);
        drillMachine.SetActive(true);
        drillMachine.transform.position = drillMachinePosition.transform.position;
        drillMachine.transform.rotation = drillMachinePosition.transform.rotation;
        playerCam.gameObject.SetActive(false);
        freeRegCam.SetActive(true);

        // The first MissionAI found shows the next objective.
        FindObjectOfType<MissionAI>().txtStory.text = "Break the area to make path for track";


        FindObjectOfType<GameManager>().ShowInstructions();

        // The free-look camera turns to look angle -90, follows the drill machine and keeps at
        // least 15 units from walls.
        FindObjectOfType<FreeLookCam>().m_LookAngle = -90f;
        FindObjectOfType<FreeLookCam>().SetTarget(drillMachine.transform);
        FindObjectOfType<FreeLookCam>().GetComponent<ProtectCameraFromWallClip>().closestDistance = 15f;


        driveControls.SetActive(true);

        drillFreak.SetActive(true);


        this.gameObject.transform.position = trainEndPos.transform.position;


        activatedObjects.SetActive(true);
        deactvatedObjects.SetActive(false);
    }
}
