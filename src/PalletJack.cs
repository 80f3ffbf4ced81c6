/*
 * Runs a pallet jack whose fork is raised and lowered by UI press-and-release handlers that set
 * moveUp and moveDown, which FixedUpdate reads each physics step. An object tagged PickAble that
 * the truck bumps while nothing is picked becomes myObject. Raising the fork past 0.05 parents
 * that object to the lifter without physics, and lowering gives it a Rigidbody again and lets it
 * go. With the fork fully down inside a trigger named "Final", the carried object is placed, the
 * screen blinks and, two seconds later, controls and cameras switch and the truck moves to newPos.
 * Touching "Box" while carrying freezes driving until the lift tween ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class PalletJack : MonoBehaviour
{

    public float moveSpeed = 1;
    public GameObject lifter;
    private bool moveUp;
    private bool moveDown;

    GameObject myObject;
    public bool picked;

    public GameObject SilencerParticles;

    public GameObject rainParitcles;
    int randomNumber;

    public bool placed = false;

    public GameObject level5SteelRods;
    bool callOnce;

    [Header("Fore Placing Objects")]    
    public GameObject objectsToActive;
    public GameObject objectsToDeactive;
    public GameObject freeRegCam;
    public GameObject myCam;
    public GameObject placingButton;
    public GameObject forkLiftControls;
    public GameObject newPos;
    public GameObject drivContrls;

    GameObject pickObject;

    public GameObject lift;
    public GameObject box;


    private void Start()
    {
        // Random.Range with ints excludes the upper bound, so this gives 0 to 3 and rain starts in
        // one run out of four.
        randomNumber = Random.Range(0, 4);
        print("Random Number: " + randomNumber);
        if (randomNumber == 3)
        {
            rainParitcles.SetActive(true);
        }

        // Level 5 shows the steel rods and caps the car controller's maxspeed at 10.
        if (Preferences.Instance.Level == 5)
        {
            level5SteelRods.SetActive(true);
            gameObject.GetComponent<RCC_CarControllerV3>().maxspeed = 10;
        }
    }

    void Update()
    {
        // Exhaust particles show only while the car controller reports nonzero gas input.
        if (gameObject.GetComponent<RCC_CarControllerV3>().gasInput == 0)
        {
            SilencerParticles.SetActive(false);
        }
        else
        {
            SilencerParticles.SetActive(true);
        }
    }

    void FixedUpdate()
    {
        if (moveUp)
        {
            // Once the fork is at least 0.05 up, the caught object rides on it: it is parented to
            // the lifter and its Rigidbody is removed so physics no longer pulls it away.
            if (lifter.transform.localPosition.y >= 0.05f)
            {
                if (myObject != null)
                {
                    myObject.transform.parent = lifter.transform;
                    Rigidbody rg = myObject.GetComponent<Rigidbody>();
                    Destroy(rg);
                    picked = true;
                    print("Picked");
                }

            }

            // 1.386 is the top stop, and the translate below is skipped from there, though one
            // step can pass it by up to moveSpeed times the step time.
            if (lifter.transform.localPosition.y >= 1.386f)
            {
                return;
            }

            // Translate works in the lifter's own axes, moving moveSpeed units per second.
            lifter.transform.Translate(new Vector3(0, 1, 0) * Time.deltaTime * moveSpeed);
        }

        if (moveDown)
        {
            // Below 1.4, which covers the travel below the top stop, lowering hands the object
            // back to physics with a 1000 mass Rigidbody; on level 9 it goes under
            // objectsToDeactive so it is hidden when that group is switched off.
            if (lifter.transform.localPosition.y < 1.4f)
            {
                if (myObject != null)
                {
                    myObject.AddComponent<Rigidbody>();

                    Rigidbody rg = myObject.GetComponent<Rigidbody>();
                    rg.mass = 1000;
                    if (Preferences.Instance.Level == 9)
                    {
                        myObject.transform.parent = objectsToDeactive.transform;
                    }
                    else
                    {
                        myObject.transform.parent = null;
                    }
                    picked = false;
                }
            }

            // -0.73 is the bottom stop. An unplaced object is released here, retagged PickAble so
            // a later bump can catch it again, and myObject is cleared; a placed one stays
            // referenced.
            if (lifter.transform.localPosition.y <= -0.73f)
            {
                if (myObject == null)
                {
                    placed = false;
                }
                if (!placed && myObject != null)
                {
                    myObject.gameObject.tag = "PickAble";
                    myObject = null;
                }

                return;
            }

            lifter.transform.Translate(new Vector3(0, -1, 0) * Time.deltaTime * moveSpeed);

        }

    }

    /// <summary>
    /// The up flag stays set only while the up button is held; the down handlers below work the
    /// same way.
    /// </summary>
    public void UpPointerDown()
    {
        moveUp = true;
        print("Doin work" + moveUp);
    }

    public void UpPointerUp()
    {
        moveUp = false;
        print("Doin work" + moveUp);
    }

    public void DownPointerDown()
    {
        moveDown = true;
    }

    public void DownPointerUp()
    {
        moveDown = false;
    }

    void OnTriggerEnter(Collider other)
    {
        // Matched by object name: while carrying, touching "Box" disables driving, marks the truck
        // static and hides the box until MoveBaseUp's tween gives control back.
        if (other.gameObject.name == "Box" && picked == true)
        {
            gameObject.GetComponent<RCC_CarControllerV3>().canControl = false;
            gameObject.isStatic = true;
            MoveBaseUp();
            other.gameObject.SetActive(false);
        }
    }


    void OnTriggerStay(Collider other)
    {
        // Runs every physics step the truck stays in "Final"; placed blocks repeats after the
        // first pass with the fork at the bottom and an object held.
        if (other.gameObject.name == "Final")
        {
            if (lifter.transform.localPosition.y <= -0.73f)
            {
                if (!placed)
                {
                    if (myObject != null)
                    {

                        callOnce = true;
                        if (callOnce == true)
                        {
                            FindObjectOfType<GameManager>().BlinkingScreen();
                            // Both colliders are switched off so the placed object and the target
                            // stop reacting before the scene switch.
                            myObject.GetComponent<BoxCollider>().enabled = false;
                            other.gameObject.GetComponent<BoxCollider>().enabled = false;
                            callOnce = false;
                            placed = true;
                            StartCoroutine(SwitchToPlaceObjects(other.gameObject));
                        }

                    }
                }
            }
        }
    }

    IEnumerator SwitchToPlaceObjects(GameObject other)
    {
        // The two-second delay lets the GameManager blink play before objects and cameras swap.
        yield return new WaitForSeconds(2f);

        forkLiftControls.SetActive(false);
        this.gameObject.transform.position = newPos.transform.position;
        objectsToActive.SetActive(true);
        drivContrls.SetActive(false);
        objectsToDeactive.SetActive(false);
        freeRegCam.SetActive(false);
        myCam.SetActive(true);


    }



    public void OnCollisionEnter(Collision other)
    {
        // Only a PickAble object hit while nothing is carried is taken, so a carried load is not
        // replaced by another bump.
        if (other.gameObject.tag == "PickAble" && picked == false)
        {
            myObject = other.gameObject;
        }
    }



    public void MoveBaseUp()
    {

        // Raises lift to local Y 5.93 over 10 seconds; driving returns and isStatic clears only
        // when that tween finishes.
        lift.transform.DOLocalMoveY(5.93f, 10.0f).OnComplete(() =>
        {
            gameObject.GetComponent<RCC_CarControllerV3>().canControl = true;
            gameObject.isStatic = false;

        });

    }

    public void MoveBaseDown()
    {
        // Lowers lift to local Y -10.99 over 10 seconds, then runs a 3-second tween to the same Y
        // with an empty callback.
        lift.transform.DOLocalMoveY(-10.99f, 10.0f).OnComplete(() =>
        {

            lift.transform.DOLocalMoveY(-10.99f, 3f).OnComplete(() =>
            {


            });

        });
    }



}
