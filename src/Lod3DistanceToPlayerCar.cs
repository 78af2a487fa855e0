/*
 * Enables the sibling Lod3AudienceLookAtCar while the assigned playerCarCamera is within a squared
 * range of 50_000, about 223.6 units, and disables it beyond. Distance and threshold run on
 * separate repeating calls, and areEnabled keeps the flag from being rewritten on every call.
 */
using UnityEngine;

public class Lod3DistanceToPlayerCar : MonoBehaviour
{
    [HideInInspector, SerializeField]
    public float cameraDistance = 100_000f;
    /// <summary>
    /// This must be assigned from outside; while it is null, neither repeating call does anything.
    /// </summary>
    public Transform playerCarCamera;
    [HideInInspector, SerializeField]
    Lod3AudienceLookAtCar lookAtCarScript;
    [HideInInspector, SerializeField]
    private bool areEnabled;

    private void Start()
    {
        lookAtCarScript = GetComponent<Lod3AudienceLookAtCar>();
        InvokeRepeating("DistanceTo_PlayerCar", Random.Range(0.15f, 0.95f), Random.Range(0.85f, 1.65f));
        InvokeRepeating("UpdateMethod", Random.Range(0.15f, 0.85f), Random.Range(0.25f, 0.65f));
    }

    private void UpdateMethod()
    {
        if (!playerCarCamera)
        {
            return;
        }

        // At exactly 50_000 neither branch runs and the current state stays.
        if (cameraDistance < 50_000 && !areEnabled)
        {
            lookAtCarScript.enabled = true;
            areEnabled = true;
        }
        else if (cameraDistance > 50_000 && areEnabled)
        {
            lookAtCarScript.enabled = false;
            areEnabled = false;
        }
    }

    private void DistanceTo_PlayerCar()
    {
        if (!playerCarCamera)
        {
            return;
        }

        cameraDistance = (playerCarCamera.position - transform.position).sqrMagnitude;
    }
}
