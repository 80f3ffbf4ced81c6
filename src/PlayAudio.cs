using UnityEngine;

/// <summary>
/// Plays the clip every t seconds until isOver is set; horses also play once at start.
/// </summary>
public class PlayAudio : MonoBehaviour
{

    public AudioClip animalSound; // drag your own sound you want to be played in the inspector.
    AudioSource _aud;
    public float t;
    float timeLeft;

    public bool isHorse;
    public bool isOver;

    // Use this for initialization
    void Start()
    {
        _aud = gameObject.AddComponent<AudioSource>();
        _aud.volume = .25f;
        // The sound is 3D, so it is only audible close by, falling off within 5 units.
        _aud.maxDistance = 5;
        _aud.spatialBlend = 1;
        timeLeft = t;
        if (isHorse)
        {
            PlaySound();
        }

    }

    void PlaySound()
    {
        _aud.PlayOneShot(animalSound);




    }
    void Update()
    {
        if (isOver)
        {
            return;
        }
        timeLeft -= Time.deltaTime;
        if (timeLeft < 0)
        {
            PlaySound();

            // The timer restarts at t after each play, so a t of zero or less plays every frame.
            timeLeft = t;
        }
    }
}
