/*
 * Enables the sibling AudienceLookAtCar while the player car is within 200 units and disables it
 * beyond, so its look-at poll only runs nearby. One repeating call refreshes the squared distance
 * and another applies the threshold. Both skip their work until a player car exists.
 */
using UnityEngine;

public class DistanceToPlayerCar : MonoBehaviour
{
    [HideInInspector]
    public float carDistance = 50_000f;
    [HideInInspector, SerializeField]
    private AudienceLookAtCar lookAtCarScript;
    [HideInInspector, SerializeField]
    private bool areEnabled;

    private void Start()
    {
        lookAtCarScript = GetComponent<AudienceLookAtCar>();
        InvokeRepeating("DistanceTo_PlayerCar", Random.Range(0.15f, 0.35f), Random.Range(0.08f, 0.25f));
        InvokeRepeating("UpdateMethod", Random.Range(0.15f, 0.85f), Random.Range(0.25f, 0.65f));
    }

    private void UpdateMethod()
    {
        if (!PlayerCarTransform.PlayerCarTransf)
        {
            return;
        }

        // 40_000 is the square of 200 units. At exactly 40_000 neither branch runs and
        // the state is kept. areEnabled stops the enabled flag being set again on every call.
        if (carDistance < 40_000f && !areEnabled)
        {
            lookAtCarScript.enabled = true;
            areEnabled = true;
        }
        else if (carDistance > 40_000f && areEnabled)
        {
            lookAtCarScript.enabled = false;
            areEnabled = false;
        }
    }

    private void DistanceTo_PlayerCar()
    {
        if (!PlayerCarTransform.PlayerCarTransf)
        {
            return;
        }

        // sqrMagnitude avoids a square root, so the thresholds are squared to match.
        carDistance = (PlayerCarTransform.PlayerCarTransf.position - transform.position).sqrMagnitude;
    }
}
