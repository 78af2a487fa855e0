/*
 * Turns a spectator to face the player car, rotating only around the vertical axis. A repeating
 * poll rotates it whenever its GroupDistanceToPlayerCar reports the car close. Each
 * OnPlayerCarUpdate event also schedules one extra rotation a short random delay later. The car
 * transform is cached from PlayerCarTransform in Start and fetched again by Update3DPeopleRotation
 * if still missing.
 */
using UnityEngine;
public class AudienceLookAtCar : MonoBehaviour
{
    public Transform PlayerCarTransf { get; private set; }
    [SerializeField]
    private GroupDistanceToPlayerCar groupDistToCar;

    private void OnEnable()
    {
        PlayerInGame.OnPlayerCarUpdate += Update_Person_Rotation;
        InvokeRepeating("UpdateMethod", Random.Range(0.08f, 0.16f), Random.Range(0.086f, 0.247f));
    }

    private void Start()
    {
        Get_PlayerCarTransf();
    }

    private void OnDisable()
    {
        PlayerInGame.OnPlayerCarUpdate -= Update_Person_Rotation;
        CancelInvoke("UpdateMethod");
    }

    private void UpdateMethod()
    {
        if (!PlayerCarTransf || !groupDistToCar)
        {
            return;
        }

        if (groupDistToCar.CarIsClose)
        {
            RotateTowards(PlayerCarTransf.position);
        }

    }

    private void Update3DPeopleRotation()
    {
        if (!PlayerCarTransf)
        {
            // That rotation is skipped; the next event uses the fetched transform.
            Get_PlayerCarTransf();
            return;
        }

        RotateTowards(PlayerCarTransf.position);
    }

    private void Update_Person_Rotation()
    {
        Invoke("Update3DPeopleRotation", Random.Range(0.08f, 0.16f));
    }

    private void RotateTowards(Vector3 carPos)
    {
        // Using the spectator's own height keeps the look direction level, so it only yaws.
        Vector3 adjustedCarPos = new Vector3(carPos.x, transform.position.y, carPos.z);

        var targetRotation = Quaternion.LookRotation((adjustedCarPos - transform.position).normalized);
        transform.rotation = targetRotation;
    }

    private void Get_PlayerCarTransf()
    {
        if (PlayerCarTransform.PlayerCarTransf != null)
        {
            PlayerCarTransf = PlayerCarTransform.PlayerCarTransf;
        }
    }
}
