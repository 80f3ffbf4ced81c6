using UnityEngine;

/// <summary>
/// Well construction on the crane hook of levels 10 to 12; the hook sets isAllow once it holds a
/// load.
/// </summary>
public class WellConstruction : MonoBehaviour
{
    public bool isAllow;
}
