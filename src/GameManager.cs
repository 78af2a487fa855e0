using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameManager
{
    /// <summary>
    /// The saved mode; single player when none is saved, as PlayerInGame.Awake reads it.
    /// </summary>
    public static string SingleMultiPref => PlayerPrefs.GetString(GamePrefs.Single_Multi_Pref, GameProperties.SinglePlayer);

    public static int GraphicsQualityLevel;
    public static bool RenderMirrorTex_Visible;
    public static bool MapCamViewActive;

    public static List<GameObject> RootGameObjectsList() => new(SceneManager.GetActiveScene().GetRootGameObjects());
}
