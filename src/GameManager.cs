using DG.Tweening;
using UnityEngine;

/// <summary>
/// One per scene: holds the vehicle control panels and shows the level-complete, game-over,
/// blinking and instruction panels that the scripts ask for.
/// </summary>
public class GameManager : MonoBehaviour
{
    public GameObject freakPanels;
    public GameObject btnReplay;
    public GameObject levelCompletePanel;
    public GameObject gameOverPanel;
    public GameObject blinkingScreen;

    public void LevelComplete()
    {
        levelCompletePanel.SetActive(true);
    }

    public void GameOver()
    {
        gameOverPanel.SetActive(true);
    }

    /// <summary>
    /// Covers the screen for 3 seconds; callers swap cameras behind it after 1.5 to 2 seconds.
    /// </summary>
    public void BlinkingScreen()
    {
        blinkingScreen.SetActive(true);
        Invoke("HideBlinkingScreen", 3);
    }

    void HideBlinkingScreen()
    {
        blinkingScreen.SetActive(false);
    }

    /// <summary>
    /// Shows MissionAI's mission panel again, sliding it back in, with the task the caller has just
    /// put in txtStory; StartMission hides it.
    /// </summary>
    public void ShowInstructions()
    {
        MissionAI missionAI = FindObjectOfType<MissionAI>();
        missionAI.missionPanel.SetActive(true);
        missionAI.panelChild.transform.DOLocalMoveX(0, 0.5f);
    }
}
