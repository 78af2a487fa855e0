/*
 * Publishes CarIsClose for a group of spectators from the squared distance between the group's
 * transform and the player car. AudienceLookAtCar and Lod3AudienceLookAtCar read that flag.
 */
using UnityEngine;

public class GroupDistanceToPlayerCar : MonoBehaviour
{
    [HideInInspector]
    public bool CarIsClose;
    /// <summary>
    /// Squared threshold: 90_000 is 300 units, and equality counts as close.
    /// </summary>
    public float closeToCarValue = 90_000;
    private float carDistance = 500_000;
    private Transform thisGroupCenterTsf;

    private void Start()
    {
        thisGroupCenterTsf = GetComponent<Transform>();
        InvokeRepeating("DistanceTo_PlayerCar", Random.Range(0.15f, 0.35f), Random.Range(0.452f, 0.861f));
        InvokeRepeating("UpdateMethod", Random.Range(0.25f, 0.45f), Random.Range(0.35f, 0.65f));
    }

    private void DistanceTo_PlayerCar()
    {
        if (!PlayerCarTransform.PlayerCarTransf)
        {
            return;
        }

        carDistance = (PlayerCarTransform.PlayerCarTransf.position - thisGroupCenterTsf.position).sqrMagnitude;
    }

    private void UpdateMethod()
    {
        // Without a car, CarIsClose keeps its last value.
        if (!PlayerCarTransform.PlayerCarTransf)
        {
            return;
        }

        if (carDistance <= closeToCarValue)
        {
            CarIsClose = true;
        }
        else
        {
            CarIsClose = false;
        }
    }
}
