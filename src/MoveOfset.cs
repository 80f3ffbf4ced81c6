/*
 * Scrolls the main texture sideways by Time.time × scrollSpeed; at 0.5, the offset reaches 5 after
 * 10 s.
 */
using UnityEngine;

public class MoveOfset : MonoBehaviour
{

    public Renderer rend;
    public float scrollSpeed = 0.5f;

    void Start()
    {
        rend = GetComponent<Renderer>();
        
    }

    void Update()
    {
        float offset = Time.time * scrollSpeed;
        rend.material.SetTextureOffset("_MainTex", new Vector2(offset, 0));
    }
}
