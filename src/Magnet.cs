/*
 * Runs a crane magnet that picks up a bundle of pieces and drops them into the loader. When a
 * "PickAble" trigger enters, the bundle's own renderer and collider are turned off. Each of the
 * bundle's children is paired with the magnet child at the same index as its slot marker, and
 * PlacingRods tweens the pieces one by one onto those markers under parent. DropObjects gives the
 * pieces physics and, a second later, moves them under loaderLodingGO. From the second drop onward
 * control passes to the loader after a screen blink.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Magnet : MonoBehaviour
{
    public List<GameObject> placingObjects;
    public List<GameObject> objectsPositions;
    public GameObject parent;
    public GameObject loaderLodingGO;
    public GameObject dropButton;
    private int childCount;
    private bool isPick;
    private int count;
    /// <summary>
    /// Counts DropObjects calls and is never reset, so the switch check passes from the second drop
    /// on.
    /// </summary>
    private int taskCount;

    [Header("Switch To Loader")]
    public GameObject loader;
    public GameObject arrows;
    public GameObject cranFreak;
    public GameObject cranControlls;
    public GameObject mobileCrane;
    public GameObject loaderAnimObject;
    public GameObject destroyObject;
    public GameObject freeRegCamera;
    public GameObject carCamera;
    public GameObject driveControlls;
    public GameObject crane;
    public GameObject cranNewPos;

    void Start()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "PickAble" && !isPick)
        {
            other.gameObject.GetComponent<MeshRenderer>().enabled = false;
            other.gameObject.GetComponent<BoxCollider>().enabled = false;
            // This count comes from the magnet, not from the bundle, so the bundle needs at least
            // this many children, each with a MeshCollider.
            childCount = gameObject.transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                objectsPositions.Add(gameObject.transform.GetChild(i).gameObject);
                var rb = other.gameObject.transform.GetChild(i).gameObject.GetComponent<Rigidbody>();
                Destroy(rb);
                placingObjects.Add(other.gameObject.transform.GetChild(i).gameObject);
                // Indexing by i assumes both lists start empty; WaitToComplete's Clear ensures
                // this after a previous pick.
                placingObjects[i].GetComponent<MeshCollider>().enabled = false;
            }

            PlacingRods();

            isPick = true;
        }

        if (other.gameObject.name == "Box" && isPick)
        {
            // The drop button appears only while pieces are held over the "Box".
            dropButton.SetActive(true);
        }
    }

    void OnTriggerStay(Collider other)
    {
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.name == "Box")
        {
            // Leaving the "Box" always hides the drop button, whether or not anything is held.
            dropButton.SetActive(false);
        }
    }

    /// <summary>
    /// Same recursive chain as the hook: each 0.2 second move starts the next one while a marker
    /// is left, and the reset waits for the last.
    /// </summary>
    void PlacingRods()
    {
        placingObjects[count].transform.parent =  parent.transform;
          placingObjects[count].transform.DOMove(objectsPositions[count].transform.position, 0.2f).OnComplete(() =>
        {
            count++;

            if (count < childCount)
            {
                PlacingRods();
            }

            if (count >= childCount)
            {
                StartCoroutine(WaitToComplete());
            }
        });
    }

    IEnumerator WaitToComplete()
    {
        // After 0.2 seconds, resets count and both lists and turns the magnet's collider back on;
        // isPick stays true until DropObjects.
        yield return new WaitForSeconds(.2f);
        count = 0;
        placingObjects.Clear();
        objectsPositions.Clear();
        gameObject.GetComponent<BoxCollider>().enabled = true;
    }

    
    
        public void DropObjects()
        {
            // The magnet's collider stays off for 2 seconds until WaitToActiveCollider restores
            // it, so no trigger events reach it while the pieces fall.
            gameObject.GetComponent<BoxCollider>().enabled = false;
            StartCoroutine(WaitToActiveCollider());
            isPick = false;
            dropButton.SetActive(false);
            for (int i = 0; i < childCount; i++)
            {
                // Takes the first childCount children of parent, which assumes the placed pieces
                // are the only children there.
                parent.gameObject.transform.GetChild(i).gameObject.AddComponent<Rigidbody>();
                parent.gameObject.transform.GetChild(i).gameObject.GetComponent<MeshCollider>().enabled = true;
            }

            // One WaitToChangeParent coroutine moves every child.
            StartCoroutine(WaitToChangeParent());
        
        taskCount++;

    }

    IEnumerator WaitToActiveCollider()
    {
        yield return new WaitForSeconds(2);
        gameObject.GetComponent<BoxCollider>().enabled = true;
    }
    
    
    IEnumerator WaitToChangeParent()
    {
        yield return new WaitForSeconds(1);
        // Moving a child to loaderLodingGO shifts the remaining children down, so the first child
        // is taken each time.
        for (int i = 0; i < childCount; i++)
        {
            print("i: " + i);
            print("Child Count: " + childCount);
            parent.gameObject.transform.GetChild(0).gameObject.transform.parent = loaderLodingGO.transform;
        }

        // Example: the first drop leaves taskCount at 1 and nothing switches; the second drop
        // makes it 2 and starts SwitchToLoader.
        if (taskCount >= 2)
        {
            print("Switch to Loader");
            SwitchToLoader();
        }
    }
    

  

    void SwitchToLoader()
    {
        FindObjectOfType<GameManager>().BlinkingScreen();
        StartCoroutine(WaitToBlinking());
        // destroyObject is hidden at once, before the blink finishes.
        destroyObject.SetActive(false);
    }

    IEnumerator WaitToBlinking()
    {
        yield return new WaitForSeconds(2f);
        // During the blink the crane is moved to cranNewPos and control passes from the mobile
        // crane to the loader, with the car camera following it.
        crane.transform.position = cranNewPos.transform.position;
        FindObjectOfType<MissionAI>().txtStory.text = "Throw waste material out of the construction area";
        FindObjectOfType<GameManager>().ShowInstructions();
        loader.GetComponent<RCC_CarControllerV3>().canControl = true;
        mobileCrane.GetComponent<RCC_CarControllerV3>().canControl = false;
        arrows.SetActive(true);
        driveControlls.SetActive(true);
        cranFreak.SetActive(false);
        cranControlls.SetActive(false);
        loaderAnimObject.SetActive(false);
        freeRegCamera.SetActive(false);
        carCamera.SetActive(true);
        carCamera.GetComponent<RCC_Camera>().playerCar = loader.transform;
        // childCount is re-read from loaderLodingGO, so it now covers the pieces from every drop;
        // WaitToDeactiveColliders uses this count.
        childCount = loaderLodingGO.gameObject.transform.childCount;
        StartCoroutine(WaitToDeactiveColliders());
    }


    /// <summary>
    /// Three seconds after the switch, the loaded pieces lose their colliders and rigidbodies, so
    /// they ride with the loader as plain children.
    /// </summary>
    IEnumerator WaitToDeactiveColliders()
    {
        yield return new WaitForSeconds(3);
        for (int i = 0; i < childCount; i++)
        {
            loaderLodingGO.transform.GetChild(i).gameObject.GetComponent<MeshCollider>().enabled = false;
            var rb = loaderLodingGO.transform.GetChild(i).gameObject.GetComponent<Rigidbody>();
            
            Destroy(rb);
        }
    }
}
