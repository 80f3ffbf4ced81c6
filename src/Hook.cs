/*
 * Runs a crane hook's pick-and-place cycle, with each step chosen by Preferences.Instance.Level.
 * When the hook collides with a "PickAble" object, it makes the object a child of the hook and
 * removes its physics, may slide it to a per-level pick point, and stops the crane; isPick then
 * blocks further picks. Entering a "Box" trigger while carrying releases the load and tweens it
 * into the next slot: level4Positions or level2Positions, or onto the trigger itself on level 6.
 * count advances after each drop. At set counts the hook blinks the screen and hands control to
 * the loader, or completes the level.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Hook : MonoBehaviour
{
    /// <summary>
    /// Set by a pick and cleared by a "Box" drop or by the rod reset in WaitToComplete; it gates
    /// both the pickup in OnCollisionEnter and the drop branch of OnTriggerEnter.
    /// </summary>
    public bool isPick;
    public List<GameObject> placingRods;
    public List<GameObject> rodsPositions;
    public Transform[] level4Positions;
    public Transform[] level2Positions;
    public GameObject myBox;
    public GameObject parentLoader;
    public GameObject placingObject;
    public bool placingGate;
    public WellConstruction construction;
    public MobileCran mobileCran;
    public GameObject level6PickPos;
    public GameObject level104PickPos;
    /// <summary>
    /// Serves as the slot index into level4Positions, level2Positions, placingRods and
    /// rodsPositions, and as the number of drops; only WaitToComplete sets it back to zero.
    /// </summary>
    private int count;
    /// <summary>
    /// Child count of the picked object, read at pickup; PlacingRods uses it as the number of rods
    /// to place.
    /// </summary>
    private int childCount;
    /// <summary>
    /// Seconds for each rod tween, and for the pause before the reset in WaitToComplete.
    /// </summary>
    private float time = 0.05f;
    private Quaternion rotation;
    private int placingCount;
    private GameObject myAnimObject;
    private GameObject pickPosition;
    private int attempt = 1;

    [Header("Switch to Loader")]
    public RCC_CarControllerV3 loaderRCC;
    public GameObject arrows;
    public GameObject animatedObj;
    public GameObject mCranFreak;
    public GameObject mCranControlls;
    public GameObject driveControlls;
    public GameObject freeRegCamera;
    public GameObject carCamera;
    public GameObject craneM;
    public GameObject arrow3;

    [Header("Placeing more objects")]
    public GameObject walls;
    public GameObject animateWindwo;
    public GameObject climberToActive;
    public GameObject climberToDeactive;

    public GameObject toweMobileCrane;
    public GameObject towerMobileCreaFreak;
    public GameObject towerMobileCranPosition;
    public GameObject mobileCrane;
    public GameObject pillerClimber;

    public GameObject platClimber;
    public GameObject gatClimber;

    public GameObject plates;
    public GameObject gate;

    /// <summary>
    /// pickPosition is set only for levels 2, 4, 6, 10, 11 and 12; on any other level it stays null
    /// and the load stays where it met the hook.
    /// </summary>
    void Start()
    {
        if (Preferences.Instance.Level == 6)
        {
            pickPosition = level6PickPos;
        }

        if (Preferences.Instance.Level == 4 || Preferences.Instance.Level == 2 || Preferences.Instance.Level == 10 || Preferences.Instance.Level == 11 || Preferences.Instance.Level == 12)
        {
            pickPosition = level104PickPos;
        }
    }

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == "PickAble" && !isPick)
        {
            myBox = other.gameObject;
            childCount = other.gameObject.transform.childCount;
            // With its collider off and its Rigidbody destroyed, the load moves rigidly as a child
            // of the hook instead of being simulated.
            other.gameObject.GetComponent<BoxCollider>().enabled = false;
            other.gameObject.transform.parent = this.gameObject.transform;
            var rb = other.gameObject.GetComponent<Rigidbody>();
            Destroy(rb);
            if (pickPosition != null)
            {
                // Slides the load to the level's pick point over 0.5 seconds while it stays
                // parented to the hook.
                other.gameObject.transform.DOMove(pickPosition.transform.position, 0.5f)
                    .OnComplete(() =>
                    {
                    });
            }

            // Levels 10 to 12 enable this object's WellConstruction; every other level stops
            // mobileCran instead.
            if (Preferences.Instance.Level == 10 || Preferences.Instance.Level == 11 || Preferences.Instance.Level == 12)
            {
                this.gameObject.GetComponent<WellConstruction>().isAllow = true;
            }
            else
            {
                mobileCran.stopMove = true;
            }

            if (Preferences.Instance.Level == 12)
            {
                this.gameObject.GetComponent<WellConstruction>().isAllow = true;
                // Level 12 also stops the first CranController found in the scene.
                FindObjectOfType<CranController>().stopMove = true;
            }

            if (Preferences.Instance.Level == 2)
            {
                // On level 2 the picked object's first child is hidden while it is carried.
                other.gameObject.transform.GetChild(0).gameObject.SetActive(false);
            }

            isPick = true;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        print("trigger enter with: " + other.gameObject.name);
        if (other.gameObject.name == "DestroyObj")
        {
            Destroy(other.gameObject);
        }

        // The carried load is taken as child index 1 of the hook, which assumes index 0 is another
        // fixed child; an empty hook places nothing.
        if (other.gameObject.name == "Box" && isPick)
        {
            // The callbacks below run after count++, so the levels 4 and 2 read count as it was here.
            int placed = count;
            placingObject = gameObject.transform.GetChild(1).gameObject;
            if (Preferences.Instance.Level == 4 && isPick)
            {
                placingObject.transform.parent = parentLoader.transform;
                // Level 4 copies the slot's x and z angles and sets y to zero. Example: the first
                // drop (count 0) uses level4Positions[0] and only settles; the second (placed 1)
                // starts SwitchToLoader when it lands.
                placingObject.transform.DORotate(new Vector3(level4Positions[count].transform.eulerAngles.x, 0,
                    level4Positions[count].transform.eulerAngles.z), 2f);
                placingObject.gameObject.GetComponent<BoxCollider>().enabled = false;
                placingObject.transform.DOMove(level4Positions[count].transform.position, 2f)
                    .OnComplete(() =>
                    {
                        if (placed >= 1)
                        {
                            SwitchToLoader();
                        }
                    });
            }
            else if (Preferences.Instance.Level == 2)
            {
                placingObject.transform.parent = parentLoader.transform;
                // Level 2 copies all three slot angles; the rotation takes 2 seconds, while the
                // move finishes in 1.
                placingObject.transform.DORotate(new Vector3(level2Positions[count].transform.eulerAngles.x,
                    level2Positions[count].transform.eulerAngles.y, level2Positions[count].transform.eulerAngles.z), 2f);
                placingObject.gameObject.GetComponent<BoxCollider>().enabled = false;
                placingObject.transform.DOMove(level2Positions[count].transform.position, 1f)
                    .OnComplete(() =>
                    {
                        // The level switches once the sixth load, count 5 at entry, lands.
                        if (placed >= 5)
                        {
                            print("Switch to Loader");
                            SwitchToLoader();
                            // other is the "Box" trigger; it is destroyed only on the drop that
                            // starts the switch.
                            Destroy(other.gameObject);
                        }
                    });
            }
            else if (Preferences.Instance.Level == 6)
            {
                // Level 6 releases the load into the world and uses the trigger's own pose as the
                // target.
                placingObject.transform.parent = null;
                placingObject.transform.DORotate(new Vector3(other.transform.eulerAngles.x,
                    other.transform.eulerAngles.y, other.transform.eulerAngles.z), 2f);

                placingObject.gameObject.GetComponent<BoxCollider>().enabled = false;
                placingObject.transform.DOMove(other.transform.position, 1f)
                    .OnComplete(() =>
                    {
                        Destroy(other.gameObject);
                        // Unlike levels 4 and 2, this reads count after it has been incremented.
                        // For example, the third drop enters at 2, leaves count at 3, and
                        // completes the level when it lands.
                        if (count >= 3)
                        {
                            FindObjectOfType<GameManager>().LevelComplete();
                        }
                    });
            }

            // isPick clears and count advances on every level, including levels with no placing
            // branch above.
            isPick = false;

            count++;
        }

        // A "Cube" trigger reached while carrying is hidden, and a reference to it is kept in
        // myAnimObject.
        if (other.gameObject.name == "Cube" && isPick)
        {
            myAnimObject = other.gameObject;
            myAnimObject.SetActive(false);
        }
    }

    /// <summary>
    /// The GameManager blink starts first; WaitToBlinking then swaps the crane setup for the
    /// loader's.
    /// </summary>
    void SwitchToLoader()
    {
        FindObjectOfType<GameManager>().BlinkingScreen();
        StartCoroutine(WaitToBlinking());
    }

    IEnumerator WaitToBlinking()
    {
        // The 2-second wait makes the control and camera swap happen during the blink.
        yield return new WaitForSeconds(2f);
        animatedObj.SetActive(false);
        driveControlls.SetActive(true);
        // Loader.Start parks the loader static and without control on levels 2 and 4; both are
        // undone here.
        loaderRCC.canControl = true;
        mCranFreak.SetActive(false);
        mCranControlls.SetActive(false);
        loaderRCC.transform.gameObject.isStatic = false;

        // Only level 4 gets the text that points to the construction site; any other level
        // reaching here gets the "outside" text.
        if (Preferences.Instance.Level == 4)
        {
            FindObjectOfType<MissionAI>().txtStory.text = "Drive loader to the construction site";
        }
        else
        {
            FindObjectOfType<MissionAI>().txtStory.text = "Drive loader outside the construction site";
        }


        FindObjectOfType<GameManager>().ShowInstructions();
        arrows.SetActive(true);
        arrow3.SetActive(true);
        freeRegCamera.SetActive(false);
        carCamera.SetActive(true);
        // The RCC camera is retargeted at the loader, so the car camera now follows it.
        carCamera.GetComponent<RCC_Camera>().playerCar = loaderRCC.gameObject.transform;
        animatedObj.SetActive(false);
        craneM.SetActive(false);
    }


    /// <summary>
    /// Places rods one at a time through recursive tweens. Each rod is unparented, rotated to its
    /// marker's local angles and moved to the marker over time seconds. placingRods and
    /// rodsPositions must hold entries from count up to childCount - 1.
    /// </summary>
    void PlacingRods()
    {
        placingRods[count].transform.parent = null;
        placingRods[count].transform.DOLocalRotate(
            new Vector3(rodsPositions[count].transform.localEulerAngles.x,
                rodsPositions[count].transform.localEulerAngles.y,
                rodsPositions[count].transform.localEulerAngles.z), time);
        // The next rod starts only while one is left, and the reset waits for the last.
        placingRods[count].transform.DOMove(rodsPositions[count].transform.position, time).OnComplete(() =>
        {
            count++;
            // count was just advanced, so count - 1 is the marker the rod reached, and that marker
            // is removed.
            Destroy(rodsPositions[count - 1]);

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

    /// <summary>
    /// After time seconds, clears all pick state (count, isPick, both lists) and destroys the
    /// carried box. Re-enabling the hook's collider lets the next pick happen; level 5 completes
    /// here.
    /// </summary>
    IEnumerator WaitToComplete()
    {
        yield return new WaitForSeconds(time);
        count = 0;
        isPick = false;
        placingRods.Clear();
        rodsPositions.Clear();
        Destroy(myBox.gameObject);
        gameObject.GetComponent<BoxCollider>().enabled = true;
        if (Preferences.Instance.Level == 5)
        {
            FindObjectOfType<GameManager>().LevelComplete();
        }
    }

    void PlacingWalls()
    {
        // Switches the story text to the pillar step before showing the walls and the window
        // animation.
        FindObjectOfType<MissionAI>().txtStory.text = "Place pillars at the marked area";
        FindObjectOfType<GameManager>().ShowInstructions();
        walls.SetActive(true);
        animateWindwo.SetActive(true);
    }


    /// <summary>
    /// When placingGate is set this completes the level and stops; otherwise it swaps the pillar
    /// climber for the plates and shows the plate instruction.
    /// </summary>
    void PlacingPlates()
    {
        if (placingGate)
        {
            FindObjectOfType<GameManager>().LevelComplete();

            return;
        }

        pillerClimber.SetActive(false);
        plates.SetActive(true);

        FindObjectOfType<MissionAI>().txtStory.text = "Place Plates at the marked area";
        FindObjectOfType<GameManager>().ShowInstructions();
    }
}
