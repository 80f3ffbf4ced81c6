using UnityEngine;

/// <summary>
/// Holds the level's control buttons and can put them back where they were when the level
/// started.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public GameObject[] buttons;
    private Vector3[] startPositions;

    void Start()
    {
        startPositions = new Vector3[buttons.Length];
        for (int i = 0; i < buttons.Length; i++)
        {
            startPositions[i] = buttons[i].transform.localPosition;
        }
    }

    public void ResetButtonsPositions()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].transform.localPosition = startPositions[i];
        }
    }
}
