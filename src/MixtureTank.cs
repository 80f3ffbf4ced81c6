/*
 * Fills a loader from the tank. FillLaoder shows the mixer particles and waits for a 0.6 s scale
 * tween on the GameManager's btnReplay. Over the next 5 s it grows loaderFilling and shrinks
 * mixer, then hides the load UI, gives driving back, updates the story text and marks the tank as
 * loaded.
 */
using DG.Tweening;
using UnityEngine;


public class MixtureTank : MonoBehaviour
{

    public GameObject mixerParticles;
    public GameObject mixer;
    public GameObject loaderFilling;
    public bool isLoaded;
    public GameObject arrows;
    public GameObject backArrow;
    public GameObject btnLoad;
    GameObject resizeObj;
    private void Start()
    {
        resizeObj = FindObjectOfType<GameManager>().btnReplay;
    }

    public void FillLaoder()
    {
        mixerParticles.SetActive(true);
        resizeObj.transform.DOScale(1f, .6f).OnComplete(() =>
        {
            loaderFilling.transform.DOScaleY(1.690184f, 5);
            mixer.transform.DOScaleY(.1f, 5).OnComplete(() =>
            {
                btnLoad.SetActive(false);
                backArrow.SetActive(false);
                mixer.SetActive(false);
                mixerParticles.SetActive(false);
                FindObjectOfType<LevelManager>().ResetButtonsPositions();
                // Re-enables whichever RCC_CarControllerV3 FindObjectOfType returns first.
                FindObjectOfType<RCC_CarControllerV3>().canControl = true;
                FindObjectOfType<MissionAI>().txtStory.text = "Drive loader and park at the marked area";
                FindObjectOfType<GameManager>().ShowInstructions();
                arrows.SetActive(true);	 
				isLoaded = true;
				// Disabling the collider stops the tank from being triggered again after isLoaded
				// is set.
				gameObject.GetComponent<BoxCollider>().enabled = false;
            });
        });
    }
}
