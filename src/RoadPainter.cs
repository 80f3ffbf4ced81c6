/*
 * Counts road pieces on level 9: each trigger object named "Road" fades out, is destroyed and
 * advances a progress bar, and the first progress update at or past 80% calls LevelComplete.
 * FixedUpdate calls GameOver once the painter is below Y -114.59.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class RoadPainter : MonoBehaviour
{
    public GameObject progressBar;
    public Text progressCount;
    public Image fillImage;
    int count;
    int totalObjects;
    float percentage;
    int currCount;
    bool switched = false;
    // Use this for initialization
    void Start()
    {
        if (Preferences.Instance.Level == 9)
        {
            progressBar.SetActive(true);
            // totalObjects is still 0 here, so currCount starts at 0 and the bar at 0%; the total
            // is the count of PickAble objects at start.
            currCount = totalObjects;
            totalObjects = GameObject.FindGameObjectsWithTag("PickAble").Length;
            percentage = currCount / totalObjects;
            progressCount.text = percentage.ToString() + "%";
            fillImage.fillAmount = percentage / 100;
        }

    }

    /// <summary>
    /// Runs every physics step, so GameOver is called on each step spent below that height.
    /// </summary>
    void FixedUpdate()
    {
        if (gameObject.transform.position.y <= -114.59f)
        {
            FindObjectOfType<GameManager>().GameOver();
        }

    }

    public void ProgressBar()
    {

        currCount++;

        // With 5 pieces the fourth gives 80, so LevelComplete fires on that fill tween's first
        // update without the rest being painted.
        percentage = ((float)currCount / totalObjects) * 100f;
        progressCount.text = percentage.ToString();
        fillImage.DOFillAmount(percentage / 100, 2).OnUpdate(() =>
        {
            progressCount.text = ((int)(fillImage.fillAmount * 100)).ToString() + "%";
            // switched keeps every later fill tween past 80% from calling LevelComplete again.
            if (percentage >= 80 && switched == false)
            {
                if (Preferences.Instance.Level == 9)
                {
                    FindObjectOfType<GameManager>().LevelComplete();

                }
                switched = true;
            }

        }).WaitForCompletion();

    }

    IEnumerator WaitToComplete()
    {
        // Waits 40 seconds and then calls LevelComplete.
        yield return new WaitForSeconds(40f);
        FindObjectOfType<GameManager>().LevelComplete();

    }


    void OnTriggerEnter(Collider other)
    {

        if (other.gameObject.name == "Road" && Preferences.Instance.Level == 9)
        {
            // The piece fades over 0.2 seconds and is only counted once it is destroyed, so a fast
            // pass counts it later; its collider is off so it is counted once.
            other.enabled = false;
            other.gameObject.GetComponent<MeshRenderer>().material.DOFade(0, 0.2f).OnComplete(() =>
             {
                 Destroy(other.gameObject);
                 ProgressBar();
             });
        }
    }




}
