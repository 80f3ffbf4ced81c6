/*
 * Clears the level 9 site: each trigger object named "Quad" and tagged PickAble that the machine
 * touches spawns short-lived dust, is counted on the progress bar and is destroyed. The first
 * progress update at or past 80% blinks the screen and, after 1.5 seconds, swaps in the road
 * creator at creatorPosition, points the free-look camera at it and hides this machine and the
 * bar. FixedUpdate spins rotatingPart and ends the game once the machine falls below Y -114.59.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityStandardAssets.Cameras;
public class RoadCreator : MonoBehaviour
{


    public GameObject leftRigh;
    public GameObject rainParitcles;
    public GameObject grassParticles;
    public GameObject dustParticles;
    public GameObject rotatingPart;

    public GameObject progressBar;
    public Text progressCount;
    public Image fillImage;


    int randomNumber;


    int count;
    int totalObjects;
    float percentage;
    int currCount;
    bool switched = false;

    [Header("Switch to Creator")]
    public GameObject roadCreator;
    public GameObject roadToActive;
    public GameObject roadToDeactive;
    public GameObject creatorPosition;



    // Use this for initialization
    void Start()
    {


        // count holds the number of PickAble objects at start.
        count = GameObject.FindGameObjectsWithTag("PickAble").Length;


        randomNumber = Random.Range(0, 4);
        if (randomNumber == 3)
        {
            rainParitcles.SetActive(true);
        }

        if (Preferences.Instance.Level == 9)
        {
            progressBar.SetActive(true);
            // currCount takes totalObjects before that is set, so it is 0 and the bar opens at 0%.
            currCount = totalObjects;
            totalObjects = GameObject.FindGameObjectsWithTag("PickAble").Length;
            percentage = currCount / totalObjects;
            progressCount.text = percentage.ToString() + "%";
            fillImage.fillAmount = percentage / 100;
        }



    }


    public void ProgressBar()
    {
        currCount++;

        // The float cast keeps the fraction: with 10 objects and currCount 8 this gives 80 and a
        // fill target of 0.8.
        percentage = ((float)currCount / totalObjects) * 100f;
        progressCount.text = percentage.ToString();
        // The fill eases over 2 seconds while the label shows the fill rounded down; percentage is
        // already final, so the 80% check passes on the tween's first update. The
        // WaitForCompletion result is not yielded, so this returns at once.
        fillImage.DOFillAmount(percentage / 100, 2).OnUpdate(() =>
         {
             progressCount.text = ((int)(fillImage.fillAmount * 100)).ToString() + "%";
             // switched keeps every later fill tween past 80% from firing the switch again.
             if (percentage >= 80 && switched == false)
             {
                 if (Preferences.Instance.Level == 9)
                 {
                     SwitchToRoadCreator();

                 }
                 switched = true;
             }

         }).WaitForCompletion();

    }

    IEnumerator WaitToComplete()
    {
        yield return new WaitForSeconds(40f);
        FindObjectOfType<GameManager>().LevelComplete();

    }

    void FixedUpdate()
    {
        if (gameObject.transform.position.y <= -114.59f)
        {
            FindObjectOfType<GameManager>().GameOver();
        }

        // Spins the rotating part at 2000 degrees per second around its local up axis.
        rotatingPart.transform.Rotate(Vector3.up * 2000 * Time.deltaTime);

    }



    void OnTriggerEnter(Collider other)
    {

        if (other.gameObject.name == "Quad" && other.gameObject.tag == "PickAble" && Preferences.Instance.Level == 9)
        {
            GameObject dust = Instantiate(dustParticles, other.transform.position, Quaternion.identity);
            Destroy(dust, 5f);


            // The collider goes off before counting so the same object cannot add to the bar again
            // before Destroy takes effect at frame end.
            other.gameObject.GetComponent<BoxCollider>().enabled = false;

            ProgressBar();


            Destroy(other.gameObject);
        }
    }

    void SwitchToRoadCreator()
    {
        FindObjectOfType<GameManager>().BlinkingScreen();
        StartCoroutine(WaitToBlinking());
    }

    IEnumerator WaitToBlinking()
    {
        // 1.5 seconds gives the blink time to cover the swap.
        yield return new WaitForSeconds(1.5f);
        roadToDeactive.SetActive(false);
        roadCreator.SetActive(true);
        roadCreator.transform.position = creatorPosition.transform.position;
        roadCreator.transform.rotation = creatorPosition.transform.rotation;
        // The free-look camera turns to look angle 90, follows roadCreator and keeps at least 20
        // units from walls.
        FindObjectOfType<FreeLookCam>().m_LookAngle = 90f;
        FindObjectOfType<FreeLookCam>().SetTarget(roadCreator.transform);
        FindObjectOfType<FreeLookCam>().GetComponent<ProtectCameraFromWallClip>().closestDistance = 20f;



        this.gameObject.SetActive(false);

        progressBar.SetActive(false);

        roadToActive.SetActive(true);
    }



}
