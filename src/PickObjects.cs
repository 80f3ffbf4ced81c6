/*
 * On entering a trigger tagged Destination, the object untags itself and calls ProgressBar on the
 * scene's Buildozer.
 */
using UnityEngine;

public class PickObjects : MonoBehaviour
{

    void OnCollisionEnter(Collision other)
    {
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Destination")
        {
            gameObject.tag = "Untagged";
            FindObjectOfType<Buildozer>().ProgressBar();
        }
    }
}
