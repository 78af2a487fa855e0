using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the map scene as the example does: the engine stand-in is static, so every test loads a
/// fresh scene with the saved car and LUT 0.
/// </summary>
static class Play
{
    /// <summary>With a room, the lobby's part comes first: connected, in the room, in multiplayer mode.</summary>
    public static void Map(string map, float seconds = 3f, string mode = GameProperties.SinglePlayer, int quality = 0, JoinType? room = null)
    {
        if (PhotonNetwork.IsConnectedAndReady)
            PhotonNetwork.DropConnection(DisconnectCause.ServerTimeout);
        if (room != null)
        {
            mode = GameProperties.MultiPlayer;
            PhotonNetwork.NickName = "Driver1";
            PhotonNetwork.ConnectUsingSettings();
            if (room == JoinType.JoinRoom) PhotonNetwork.JoinRoom("Room1"); else PhotonNetwork.CreateRoom("Room1");
        }
        PlayerPrefs.SetInt(GamePrefs.Selected_Car_Pref, 0);
        PlayerPrefs.SetInt(GamePrefs.Selected_LUT_Pref, 0);
        PlayerPrefs.SetString(GamePrefs.Single_Multi_Pref, mode);
        (GameManager.GraphicsQualityLevel, GameManager.MapCamViewActive, RCC_Customization.InCustomizeMode) = (quality, false, false);
        Engine.SceneBuilder = MapScene.Build;
        SceneManager.LoadScene(map);
        Engine.Run(seconds);
    }

    public static void Key(KeyCode key, float seconds = 0.5f)
    {
        Engine.ReleaseKey(key);
        Engine.Run(seconds);
    }

    public static GameObject Car => PlayerInGame.PlayerCar;

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
}
