using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bulldozer level: the bar shows the share of the PickAble loads counted at start that are no
/// longer tagged PickAble, and the level completes at 80%.
/// </summary>
public class Buildozer : MonoBehaviour
{
    public Text progressCount;
    public Image fillImage;
    int totalObjects;

    void Start()
    {
        totalObjects = GameObject.FindGameObjectsWithTag("PickAble").Length;
    }

    /// <summary>
    /// PickObjects untags each load as it arrives, so a load that comes in twice counts once.
    /// </summary>
    public void ProgressBar()
    {
        int currCount = totalObjects - GameObject.FindGameObjectsWithTag("PickAble").Length;
        float percentage = ((float)currCount / totalObjects) * 100f;
        progressCount.text = ((int)percentage).ToString() + "%";
        fillImage.fillAmount = percentage / 100;
        if (percentage >= 80)
        {
            FindObjectOfType<GameManager>().LevelComplete();
        }
    }
}
