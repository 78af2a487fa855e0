/*
 * Button handlers for choosing the player's car and colour-grading LUT during play. Car selection
 * steps a stored index through the car list, wrapping at both ends. It writes the index to
 * PlayerPrefs and then asks PlayerInGame to respawn, and the respawn reads the index back from
 * PlayerPrefs. Each action rereads the pref first, so a change made elsewhere is picked up. LUT
 * selection clicks the stored scroll-view entry. After a delay, it applies the texture to the main
 * camera's effect and to the car's rear view camera.
 */
using UnityEngine;
using UKiסkk;

public class NGUI_Methods_Game : MonoBehaviour
{
    [SerializeField] PlayerInGame _playerInGame;
    [SerializeField] GameObject mainCam;
    AmplifyColorEffect _mainCamACE;

    [SerializeField] UICenterOnClick[] scrollViewItems;
    int selectedCarPref;

    [SerializeField] UICenterOnClickLUT[] scrollViewItemsLUT;
    int selectedLUTPref;


    void Awake()
	{
        _mainCamACE = mainCam.GetComponent<AmplifyColorEffect>();

        selectedCarPref = PlayerPrefs.GetInt(GamePrefs.Selected_Car_Pref);
        selectedLUTPref = PlayerPrefs.GetInt(GamePrefs.Selected_LUT_Pref);
    }


    /// <summary>
    /// Does nothing while PlayerInGame.CanResetCar is false, so the pref stays unchanged during the
    /// reset cooldown. With 5 cars, index 3 becomes 4 and index 4 wraps to 0.
    /// </summary>
    public void NextCar()
    {
        Get_SelectedCarPref();
        if (PlayerInGame.CanResetCar)
        {
            if (selectedCarPref < GameProperties.PlayerCars.Count - 1)
            {
                selectedCarPref++;
                // The pref must be written before ResetOrSpawnCar, because the respawn 0.1 s later
                // reads the car index from PlayerPrefs.
                PlayerPrefs.SetInt(GamePrefs.Selected_Car_Pref, selectedCarPref);
                _playerInGame.ResetOrSpawnCar();
                return;
            }
            else
            {
                selectedCarPref = 0;
                PlayerPrefs.SetInt(GamePrefs.Selected_Car_Pref, selectedCarPref);
                _playerInGame.ResetOrSpawnCar();
            }
        }
    }
    public void PreviousCar()
    {
        Get_SelectedCarPref();
        if (PlayerInGame.CanResetCar)
        {
            // With 5 cars, index 0 wraps to 4 and index 3 becomes 2. An index above Count-1 that
            // is not 0 matches neither branch and is left unchanged.
            if (selectedCarPref <= GameProperties.PlayerCars.Count - 1 && selectedCarPref != 0)
            {
                selectedCarPref--;
                PlayerPrefs.SetInt(GamePrefs.Selected_Car_Pref, selectedCarPref);
                _playerInGame.ResetOrSpawnCar();
                return;
            }
            else if (selectedCarPref == 0)
            {
                selectedCarPref = GameProperties.PlayerCars.Count - 1;
                PlayerPrefs.SetInt(GamePrefs.Selected_Car_Pref, selectedCarPref);
                _playerInGame.ResetOrSpawnCar();
            }
        }
    }

    public void TriggerOnClick_Car()
    {
        // Indexes the scroll items with the car index, so the array order must match the car list
        // order.
        scrollViewItems[selectedCarPref].OnClick();
    }
    public void Select_Car()
    {
        Get_SelectedCarPref();
        _playerInGame.ResetOrSpawnCar();
        TriggerOnClick_Car();
    }

    void Get_SelectedCarPref()
    {
        selectedCarPref = PlayerPrefs.GetInt(GamePrefs.Selected_Car_Pref);
    }




    public void TriggerOnClick_LUT()
    {
        Get_SelectedLUTPref();
        scrollViewItemsLUT[selectedLUTPref].OnClick();
    }
    public void Select_LUT()
    {
        Get_SelectedLUTPref();
        TriggerOnClick_LUT();
        // Invoke calls the method by its name string, so renaming Call_Set_LUT_Texture stops this
        // call without any compile error.
        Invoke("Call_Set_LUT_Texture", 0.2f);
    }
    void Get_SelectedLUTPref()
    {
        // An unset pref gives 0, the first LUT entry.
        selectedLUTPref = PlayerPrefs.GetInt(GamePrefs.Selected_LUT_Pref, 0);
    }


    void Call_Set_LUT_Texture()
    {
        _mainCamACE.Set_LUT_Texture();
        RearViewCamera_Set_LUT_Texture();
    }
    void RearViewCamera_Set_LUT_Texture()
    {
        // With no current car there is no rear view camera to update.
        if (!PlayerInGame.PlayerCar)
            return;
        _playerInGame.RearViewCamera.GetComponent<AmplifyColorEffect>().Set_LUT_Texture();
    }
}
