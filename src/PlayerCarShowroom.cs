/*
 * Groups brake and wheel transforms, four of each, into serializable holders so the showroom
 * component can have them assigned in the Unity Inspector.
 */
using UnityEngine;

[System.Serializable]
public class PlayerCarBrakes
{
    public Transform brake_L_Tsf;
    public Transform brake_R_Tsf;
    public Transform brakeRL_Tsf;
    public Transform brakeRR_Tsf;
}
[System.Serializable]
public class PlayerCarWheels
{
    public Transform frontLeft;
    public Transform frontRight;
    public Transform rearLeft;
    public Transform rearRight;
}
public class PlayerCarShowroom : MonoBehaviour
{
    /// <summary>
    /// Space adds a gap above these fields in the Inspector.
    /// </summary>
    [Space(10)]
    [SerializeField] PlayerCarBrakes _playerCarBrakes;
    [SerializeField] PlayerCarWheels _playerCarWheels;
}
