/*
 * Crushes objects named "Stone". On trigger contact a stone advances the progress bar, loses its
 * MeshCollider and sinks for 1 second to local Y -19.98 before being destroyed. On collision it
 * sinks to -20.71 instead, and LevelComplete is called once count reaches zero. count starts as
 * the number of PickAble objects and drops on both paths. Touching "Destroyer" ends the game.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class RoadRoller : MonoBehaviour
{

    int count;
    public GameObject rainParitcles;

    public Text progressCount;
    public Image fillImage;
    public GameObject progressBar;
    int randomNumber;
    int totalObjects;
    float percentage;
    int currCount;
    bool isReached = true;

    // Use this for initialization
    void Start()
    {
        // The bar is only shown on level 5, but it is set up and updated on every level.
        if (Preferences.Instance.Level == 5)
        {
            progressBar.SetActive(true);
        }
        randomNumber = Random.Range(0, 4);

        if (randomNumber == 3)
        {
            rainParitcles.SetActive(true);
        }

        count = GameObject.FindGameObjectsWithTag("PickAble").Length;

        // currCount takes totalObjects while that is still 0, so the bar opens at 0%.
        currCount = totalObjects;
        totalObjects = GameObject.FindGameObjectsWithTag("PickAble").Length;
        percentage = currCount / totalObjects;
        progressCount.text = percentage.ToString() + "%";
        fillImage.fillAmount = percentage / 100;

    }

    public void ProgressBar()
    {
        currCount++;

        // With 20 PickAble objects the 16th stone gives 80 and a fill target of 0.8.
        percentage = ((float)currCount / totalObjects) * 100f;
        progressCount.text = percentage.ToString();
        fillImage.DOFillAmount(percentage / 100, 2).OnUpdate(() =>
         {
             progressCount.text = ((int)(fillImage.fillAmount * 100)).ToString() + "%";
             // isReached lets only the first tween update past 80% call LevelComplete on level 5.
             if (percentage >= 80 && isReached)
             {
                 if (Preferences.Instance.Level == 5)
                 {
                     FindObjectOfType<GameManager>().LevelComplete();
                 }
                 isReached = false;
             }

         }).WaitForCompletion();

    }


    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.name == "Stone")
        {
            // Turning the mesh collider off first keeps the sinking stone from being hit again
            // during its 1-second drop.
            other.gameObject.GetComponent<MeshCollider>().enabled = false;
            count--;
            other.transform.DOLocalMoveY(-20.71f, 1f).OnComplete(() =>
           {
               Destroy(other.gameObject);
               if (count <= 0)
               {
                   FindObjectOfType<GameManager>().LevelComplete();
               }
           });



        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Stone")
        {
            ProgressBar();
            other.gameObject.GetComponent<MeshCollider>().enabled = false;
            count--;
            other.transform.DOLocalMoveY(-19.98f, 1f).OnComplete(() =>
           {
               Destroy(other.gameObject);
           });



        }


        if (other.gameObject.name == "Destroyer")
        {
            FindObjectOfType<GameManager>().GameOver();
        }



    }


}
