// Stand-in for the car controller asset package: the vehicle camera that follows the player car,
// the vehicle's control switch and the customizer's mode. Not the package's code.
using UnityEngine;

public class VehicleCamera : MonoBehaviour
{
    public GameObject PlayerCar;

    public void SetPlayerCar(GameObject car) => PlayerCar = car;

    void Update()
    {
        // Behind and above the car it follows.
        if (PlayerCar)
            transform.position = PlayerCar.transform.position - PlayerCar.transform.forward * 6f + new Vector3(0, 2.5f, 0);
    }
}

public class VehicleControl : MonoBehaviour
{
    public bool ActiveControl = true;
}

public class RCC_CustomizerExample : MonoBehaviour
{
    public VehicleControl vehicleControl;

    public void ExitCustomizationMode()
    {
        RCC_Customization.InCustomizeMode = false;
        if (vehicleControl)
            vehicleControl.ActiveControl = true;
    }
}

public static class RCC_Customization
{
    public static bool InCustomizeMode;
    public static bool OptionsMenuMode;

    public static void SetOptionsMenuMode(bool state) => OptionsMenuMode = state;
}
