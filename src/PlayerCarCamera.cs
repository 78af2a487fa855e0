using UnityEngine;

/// <summary>
/// Sits on the vehicle's main camera and publishes it.
/// </summary>
public class PlayerCarCamera : MonoBehaviour
{
    public static GameObject Vehicle_MainCamera { get; private set; }

    private void Awake()
    {
        Vehicle_MainCamera = gameObject;
    }
}
