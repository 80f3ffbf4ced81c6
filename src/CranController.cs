using UnityEngine;

/// <summary>
/// Static crane of level 12; the hook sets stopMove once it holds a load.
/// </summary>
public class CranController : MonoBehaviour
{
    public bool stopMove;
}
