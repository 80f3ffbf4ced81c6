/*
 * Operates a mobile crane. In Start it rolls a random rain chance, and in level 3 it swaps the
 * hook for a magnet. Every physics step, FixedUpdate pins the rope and hook to their anchor
 * transforms. It then turns the body while StateBody is 1 or -1, extends or retracts the rod while
 * StateLBow is 1 or -1, and lengthens or shortens the rope according to DownUpStat, which the
 * pointer handlers set. Exhaust particles follow the gas input in Update.
 */
using System.Collections;
using UnityEngine;


public class MobileCran : MonoBehaviour
{
    [Header("Basic Excvator Controlls")]
    public Transform body;
    public Transform lBow;
    public float minBody;
    public float maxBody;
    public float minLBow;
    public float maxLBow;
    public int StateBody;
    public int StateLBow;
    public int DownUpStat;
    public GameObject cranRod;
    public GameObject rope;
    public GameObject hookParent;
    public GameObject hook;
    public GameObject magnet;
    public Transform position;
    public GameObject cranPosition;
    public GameObject rainParitcles;
    public Transform hookPosition;

    [Header("Sounds Settings")]
    public AudioClip bodyClip;
    public AudioSource audBody;
    public bool stopMove;

    private float angle;
    private int randomNumber;
    public GameObject SilencerParticles;
    private bool moveUp;
    private bool moveDown;
    private float rodLength = .3210275f;
    private float ropeLength = .3766888f;
    private void Start()
    {
        // Random.Range with int arguments excludes its upper bound, so the result is 0 to 3 and
        // rain appears one time in four.
        randomNumber = Random.Range(0, 4);
        print("Random Number: " + randomNumber);
        if (randomNumber == 3)
        {
            rainParitcles.SetActive(true);
        }

        if(Preferences.Instance.Level == 3)
        {
            hook.SetActive(false);
            magnet.SetActive(true);
        }
    }


    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Destroyer")
        {
            FindObjectOfType<GameManager>().GameOver();
        }
    }

    private void Update()
    {
        if (gameObject.GetComponent<RCC_CarControllerV3>().gasInput == 0)
        {
            SilencerParticles.SetActive(false);
        }
        else
        {
            SilencerParticles.SetActive(true);
        }
    }

    private void FixedUpdate()
    {
        // The rope and hook are snapped to their anchors every step so they stay attached while
        // the body turns.
        rope.transform.position = position.transform.position;
        hookParent.transform.position = hookPosition.transform.position;
        #region AutoMovment
        switch (StateBody)
        {
            case 1:
                angle = body.transform.localEulerAngles.y;
                // Maps the 0–360 Euler angle to the range -180 to 180 so that minBody and maxBody
                // can be negative; for example, 350 becomes -10.
                angle = (angle > 180) ? angle - 360 : angle;
                if (angle < maxBody)
                {
                    // Turns 0.4 degrees per physics step, which is about 20 degrees per second at
                    // Unity's default 50 steps per second.
                    body.localEulerAngles += new Vector3(0, 0.4f, 0);
                }
                break;
            case -1:
                angle = body.transform.localEulerAngles.y;
                angle = (angle > 180) ? angle - 360 : angle;
                if (angle > minBody)
                {
                    body.localEulerAngles -= new Vector3(0, 0.4f, 0);
                }
                break;
        }
        switch (StateLBow)
        {
            case 1:
                // The rod grows 0.05 per step up to maxLBow and shrinks only down to its start
                // length of 0.3210275.
                if (rodLength >= maxLBow)
                {
                    break;
                }
                // The limit is checked before adding, so the rod can pass maxLBow by up to 0.05.
                // For example, with maxLBow 1.0, the rod goes 0.9710275 → 1.0210275 and then
                // stops.
                rodLength += .05f;
                cranRod.transform.localScale = new Vector3(cranRod.transform.localScale.x, Mathf.Abs(rodLength), cranRod.transform.localScale.z);
                break;
            case -1:
                // The lower bound is the rod's starting length, so retraction never goes below
                // where the rod began.
                if (rodLength <= .3210275f)
                {
                    break;
                }
                rodLength -= .05f;
                cranRod.transform.localScale = new Vector3(cranRod.transform.localScale.x, Mathf.Abs(rodLength), cranRod.transform.localScale.z);
                break;
        }

        if (DownUpStat == -1)
        {
            // Lifting shortens the rope by 0.01 per step, down to 0.1. The return ends the whole
            // FixedUpdate, but nothing else follows in it.
            if (ropeLength <= .1f)
            {
                return;
            }
            ropeLength -= .01f;
            rope.transform.localScale = new Vector3(rope.transform.localScale.x, Mathf.Abs(ropeLength), rope.transform.localScale.z);
        }
        if (DownUpStat == 1)
        {
            // While stopMove is set, lowering is held, and each step starts a WaitToAllowMove
            // coroutine, which clears the flag 2 s later.
            if (stopMove)
            {
                StartCoroutine(WaitToAllowMove());
                return;
            }
            // Lowering stops at a rope scale of 1.033676, reached from the starting 0.3766888
            // after about 66 steps of 0.01.
            if (ropeLength >= 1.033676f)
            {
                return;
            }
            ropeLength += .01f;
            rope.transform.localScale = new Vector3(rope.transform.localScale.x, Mathf.Abs(ropeLength), rope.transform.localScale.z);
        }
        #endregion
    }


    IEnumerator WaitToAllowMove()
    {
        yield return new WaitForSeconds(2);
        stopMove = false;
    }
    /// <summary>
    /// Holding Down lowers the hook (DownUpStat 1), holding Up raises it (-1), and releasing either
    /// one sets the value back to 0.
    /// </summary>
    public void DownPointerDown()
    {
        DownUpStat = 1;
    }
    public void DownPointerUp()
    {
        DownUpStat = 0;
    }
    public void UpPointerDown()
    {
        DownUpStat = -1;
    }
    public void UpPointerUp()
    {
        DownUpStat = 0;
    }

}
