/*
 * Plants trees when the machine enters triggers named "Grow": each spawns a tree at
 * instantiatPoint, grows it and flies it in 0.5 seconds to the next treePositions slot, then files
 * it under treesToDeactive. When slot 12, the thirteenth tree, lands, AnimationFinal switches to
 * the finale camera and moves the machine to positionA. The final screen and scrolling text appear
 * 70 seconds later, and the second final screen 15 seconds after that. Update ends the game below
 * Y -114.59.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TreeTransplant : MonoBehaviour
{
    public GameObject instantiatPoint;
    public GameObject tree;
    public Transform[] treePositions;

    int count;

    [Header("Final Animation")]
    public GameObject freeRegCam;
    public GameObject cam3;
    public GameObject treesToActive;
    public GameObject treesToDeactive;
    public GameObject allControls;

    public GameObject allParticles;
    public GameObject positionA;

    public GameObject finalScreen;

    public GameObject textPart;
    public GameObject finalScree2;
    public GameObject finalText;

    public GameObject btn1;
    public GameObject btn2;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        if (gameObject.transform.position.y <= -114.59f)
        {
            FindObjectOfType<GameManager>().GameOver();
        }

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Grow")
        {
            GameObject newTree = Instantiate(tree, instantiatPoint.transform.position, new Quaternion(0, 90, 90, 0));

            newTree.transform.parent = null;

            newTree.transform.DOScale(1.103181f, 0.5f);
            // treePositions needs at least 13 entries; count rises as each tree sets off, so two
            // triggers within 0.5 seconds aim for different slots.
            int slot = count;
            count++;
            newTree.transform.DOLocalRotate(new Vector3(treePositions[slot].transform.localEulerAngles.x, treePositions[slot].transform.localEulerAngles.y, treePositions[slot].transform.localEulerAngles.z), 0.5f);
            newTree.transform.DOMove(treePositions[slot].transform.position, 0.5f).OnComplete(() =>
           {
               // Planted trees go under treesToDeactive, so AnimationFinal hides them with that
               // group when it shows treesToActive.
               newTree.transform.parent = treesToDeactive.gameObject.transform;

               if (slot >= 12)
               {
                   AnimationFinal();
                   gameObject.transform.position = positionA.transform.position;
               }


           });


            // The Grow trigger is destroyed so it plants only one tree.
            Destroy(other.gameObject);
        }
    }


    void AnimationFinal()
    {
        allControls.SetActive(false);
        treesToActive.SetActive(true);
        treesToDeactive.SetActive(false);
        allParticles.SetActive(true);
        cam3.SetActive(true);
        freeRegCam.SetActive(false);
        StartCoroutine(WaitForFinalScreen());
    }

    IEnumerator WaitForFinalScreen()
    {
        yield return new WaitForSeconds(70f);
        // The text slides to local Y 1016 over 18 seconds while the first final screen shows.
        textPart.transform.DOLocalMoveY(1016f, 18);

        finalScreen.SetActive(true);
        StartCoroutine(TheEnd());


    }

    IEnumerator TheEnd()
    {
        yield return new WaitForSeconds(15);
        finalScreen.SetActive(false);
        finalScree2.SetActive(true);


        print("Final Screen");
    }

}
