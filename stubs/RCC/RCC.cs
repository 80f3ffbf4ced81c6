// Stand-in for the RCC car controller asset: the controller and camera keep the values the scripts set and read; no vehicle physics.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool canControl = true;
    public float gasInput;
    public float maxspeed = 200;
}

public class RCC_Camera : MonoBehaviour
{
    public Transform playerCar;
}
