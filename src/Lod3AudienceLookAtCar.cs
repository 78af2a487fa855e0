/*
 * Turns a spectator toward the player car's main camera rather than the car, rotating only around
 * the vertical axis. A repeating poll rotates it while its GroupDistanceToPlayerCar reports the
 * car close. Each OnPlayerCarUpdate event schedules one more rotation after 0.08 to 0.16 seconds.
 * The camera transform comes from PlayerCarCamera.Vehicle_MainCamera in Start, with a retry in
 * Update2DPeopleRotation.
 */
using UnityEngine;

public class Lod3AudienceLookAtCar : MonoBehaviour
{
    /// <summary>
    /// The setter is public, so another component may assign the camera directly.
    /// </summary>
    public Transform PlayerCarCamTsf { get; set; }
    [SerializeField]
    private GroupDistanceToPlayerCar groupDistToCar;

    private void OnEnable()
    {
        PlayerInGame.OnPlayerCarUpdate += Update_Person_Rotation;
        InvokeRepeating("UpdateMethod", Random.Range(0.45f, 0.95f), Random.Range(0.243f, 0.652f));
    }

    private void Start()
    {
        Get_PlayerCarCamTsf();
    }

    private void OnDisable()
    {
        PlayerInGame.OnPlayerCarUpdate -= Update_Person_Rotation;
        CancelInvoke("UpdateMethod");
    }

    private void UpdateMethod()
    {
        if (!groupDistToCar || !PlayerCarCamTsf)
        {
            return;
        }

        if (groupDistToCar.CarIsClose)
        {
            RotateTowards(PlayerCarCamTsf.position);
        }

    }

    private void Update2DPeopleRotation()
    {
        if (!PlayerCarCamTsf)
        {
            Get_PlayerCarCamTsf();
            return;
        }

        RotateTowards(PlayerCarCamTsf.position);
    }

    private void Update_Person_Rotation()
    {
        Invoke("Update2DPeopleRotation", Random.Range(0.08f, 0.16f));
    }

    private void RotateTowards(Vector3 cameraPos)
    {
        // The camera's height is replaced by this object's, which keeps the rotation on the
        // vertical axis.
        Vector3 adjustedCameraPos = new Vector3(cameraPos.x, transform.position.y, cameraPos.z);

        var targetRotation = Quaternion.LookRotation((adjustedCameraPos - transform.position).normalized);
        transform.rotation = targetRotation;
    }

    private void Get_PlayerCarCamTsf()
    {
        if (PlayerCarCamera.Vehicle_MainCamera != null)
        {
            PlayerCarCamTsf = PlayerCarCamera.Vehicle_MainCamera.transform;
        }
    }
}
