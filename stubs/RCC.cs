// Stand-in for the car controller asset: its settings asset with the two steering flags that
// GamePlay sets, and its camera script, which GamePlay switches on and off.
using UnityEngine;

public class RCC_Settings
{
    public static readonly RCC_Settings Instance = new RCC_Settings();
    public bool useAccelerometerForSteering;
    public bool useSteeringWheelForSteering;
}

public class RCC_Camera : MonoBehaviour
{
}
