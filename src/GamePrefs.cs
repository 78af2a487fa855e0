/// <summary>
/// PlayerPrefs keys.
/// </summary>
public static class GamePrefs
{
    public const string Selected_Car_Pref = "Selected_Car_Pref";
    public const string Selected_LUT_Pref = "Selected_LUT_Pref";
    /// <summary>
    /// Program saves GameProperties.MultiPlayer here; GameManager.SingleMultiPref gives
    /// SinglePlayer when it is unset.
    /// </summary>
    public const string Single_Multi_Pref = "Single_Multi_Pref";
}
