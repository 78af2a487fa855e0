/*
 * Spawns and respawns the local player's car in single-player or Photon multiplayer. It wires the
 * active car into the vehicle camera and customizer, and draws a list of the room's players. Start
 * schedules the first spawn after one second, and timed Invoke calls drive the rest. Every spawn
 * clears CanResetCar, and a repeating job sets it again each second, which throttles the R and Y
 * resets. A reset destroys the car and recreates the stored car index 0.1 s later, either near its
 * last pose or at a random start area. The static PlayerCar and OnPlayerCarUpdate let other
 * components follow the current car. In multiplayer, extra cars owned by one actor are pruned
 * every two seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;
using Photon.Realtime;
using UKiסkk;

public class PlayerInGame : MonoBehaviourPunCallbacks
{
    [Space(10)]
    [SerializeField] GUISkin skin2;
    /// <summary>
    /// Width in pixels of the player list area, which is placed 40 px in from the screen's right
    /// edge.
    /// </summary>
    readonly float playersListGuiRect_Width = 160f;

    [HorizontalLine(Thickness = 1, Padding = 16f)]
    [SerializeField] VehicleCamera vehicleCamera;
    [SerializeField] RCC_CustomizerExample rcc_CustomizerExample;

    /// <summary>
    /// Set only in SetPlayerCarToCameraAndCustomizer and cleared during resets, so it is null
    /// between a destroy and the next respawn.
    /// </summary>
    public static GameObject PlayerCar { get; private set; }         //Singleton for vehicleCamera.PlayerCar to refer the active PlayerCar object and the customizer.vehicleControl via OnPlayerCarUpdate event


    /// <summary>
    /// Read only in OnDisconnected to check the last join type.
    /// </summary>
    LoadBalancingClient networkingClient;

    GameObject singlePlayerCar;           //singlePlayerCar = PlayerCar 
    GameObject multiplayerCar;

    Vector3 lastKnownPos;               //used when resetting or respawning a car
    Quaternion lastKnownRot;

    Vector3 singleCarTransformPosition;
    Quaternion singleCarTransformRotation;

    Rect playersListGuiRect;
    /// <summary>
    /// Maps each other player's actor number to their nickname. The only place that removes entries
    /// is OnPlayerLeftRoom.
    /// </summary>
    Dictionary<int, string> playerListEntries = new();

    int selectedCarIndex;
    int selectedCarPref;

    bool backBtnClicked;

    Scene currentScene;
    [HideInInspector] public string CurrentSceneName;         

    [HorizontalLine(Thickness = 1, Padding = 16f)]
    [SerializeField] Transform spawnPointDev;
    [HorizontalLine(Thickness = 1, Padding = 16f)]
    readonly float spawnPointHeight_map1 = 3.6f;
    readonly float spawnPointHeight_map2 = -0.2f;
    readonly float spawnPointHeight_map3 = -9.2f;


    string singleMultiPref;

    /// <summary>
    /// Static, so the value carries across scenes. It is false after each spawn until the next
    /// SetCanResetCarTrue tick.
    /// </summary>
    public static bool CanResetCar { get; private set; } = true;

    public Transform RearViewCamera { get; private set; }


    /// <summary>
    /// Raised on spawn, on destroy and on wiring. Subscribers can see PlayerCar as null.
    /// </summary>
    public static event Action OnPlayerCarUpdate;
    /// <summary>
    /// Raised before a reset made in customization mode and when leaving the scene.
    /// </summary>
    public static event Action OnResetCarFromCustomizationMode;



    public void Awake()
    {
        singleMultiPref = PlayerPrefs.GetString(GamePrefs.Single_Multi_Pref, GameProperties.SinglePlayer);

        // In multiplayer without a ready Photon connection, both Awake and Start stop here, so
        // nothing is scheduled and no car spawns.
        if (!PhotonNetwork.IsConnectedAndReady && singleMultiPref == GameProperties.MultiPlayer)
            return;

        currentScene = SceneManager.GetActiveScene();
        CurrentSceneName = currentScene.name;

        networkingClient = PhotonNetwork.NetworkingClient;
        playerListEntries = new Dictionary<int, string>();
    }

    // Start is called before the first frame update
    void Start()
    {
        if (!PhotonNetwork.IsConnectedAndReady && singleMultiPref == GameProperties.MultiPlayer)
            return;
        // The GUI rect is recomputed every 0.12 s, so it follows screen size changes. Reset
        // permission is granted each second from 2 s on.
        InvokeRepeating("CalculateGuiElementsSize", 0.1f, 0.12f);
        InvokeRepeating("SetCanResetCarTrue", 2f, 1f);

        // The player list is first filled at 0.5 s and the car spawns at 1 s.
        Invoke("InstantiateCar", 1f);
        Invoke("UpdatePlayerListEntries", 0.5f);

        if (singleMultiPref == GameProperties.MultiPlayer)
        {
            // The duplicate-car check runs only in multiplayer, from 4 s onward, every 2 s.
            InvokeRepeating("CarsInRoom", 4f, 2f);
        }
    }

    void CalculateGuiElementsSize()
    {
        // On a 1920x1080 screen this gives x = 1920 - 200 = 1720, y = 75.6 and height = 972.
        playersListGuiRect = new Rect(Screen.width - (playersListGuiRect_Width + 40), Screen.height * 0.07f, playersListGuiRect_Width, Screen.height * 0.9f);
    }


    public void OnGUI()
    {
        // Nothing is drawn without a ready connection, which also covers offline single player.
        if (!PhotonNetwork.IsConnectedAndReady || GameManager.MapCamViewActive)
            return;

        GUI.skin = skin2;

        GUILayout.BeginArea(playersListGuiRect);

        if (PhotonNetwork.InRoom)
        {
            GUILayout.Label("  " + PhotonNetwork.CurrentRoom.Name);
            GUILayout.Space(6);
            GUILayout.Label(PhotonNetwork.PlayerList.Length.ToString() + " players in scene.");
            GUILayout.Label("You: " + PhotonNetwork.LocalPlayer.NickName);
            // Only other players are listed here, because the local player is printed on the line
            // above.
            foreach (string _name in playerListEntries.Values)
            {
                GUILayout.Label(" " + _name);
            }
        }

        GUILayout.EndArea();
    }

    void InstantiateCar()
    {
        // An unset pref gives 0. Single player uses it to index the LoadPlayerCars.PlayerCars
        // prefabs, while multiplayer indexes the GameProperties.PlayerCars names passed to
        // PhotonNetwork.Instantiate.
        selectedCarPref = PlayerPrefs.GetInt(GamePrefs.Selected_Car_Pref, 0);
        selectedCarIndex = selectedCarPref;

        if (GameManager.SingleMultiPref == GameProperties.SinglePlayer)
        {
            // Each scene has a box of random X/Z spawn positions at a fixed height and facing.
            if (SceneManager.GetActiveScene().name == GameProperties.Scene1_Name)
            {
                singleCarTransformPosition = new Vector3(UnityEngine.Random.Range(35f, 125f), spawnPointHeight_map1, UnityEngine.Random.Range(750f, 915f));
                singleCarTransformRotation = Quaternion.Euler(new Vector3(0, 180f, 0));
            }
            else if (SceneManager.GetActiveScene().name == GameProperties.Scene2_Name)
            {
                singleCarTransformPosition = new Vector3(UnityEngine.Random.Range(670f, 770f), spawnPointHeight_map2, UnityEngine.Random.Range(-235f, -305f));
                singleCarTransformRotation = Quaternion.Euler(new Vector3(0, -90f, 0));
            }
            else if (SceneManager.GetActiveScene().name == GameProperties.Scene3_Name)
            {
                singleCarTransformPosition = new Vector3(UnityEngine.Random.Range(-930f, -720f), spawnPointHeight_map3, UnityEngine.Random.Range(-560f, -100f));
                singleCarTransformRotation = Quaternion.Euler(new Vector3(0, 90f, 0));
            }

            // If the scene matches none of the three names, the previously stored pose fields are
            // used unchanged.
            singlePlayerCar = Instantiate(LoadPlayerCars.PlayerCars[selectedCarIndex],
                                          singleCarTransformPosition,
                                          singleCarTransformRotation);

            singlePlayerCar.tag = "Player";

            // Blocks resets until the next SetCanResetCarTrue tick, which comes at most one second
            // later.
            CanResetCar = false;

            SetPlayerCarToCameraAndCustomizer();
        }
        else if (GameManager.SingleMultiPref == GameProperties.MultiPlayer)
        {
            // Outside a room no car is created, but OnPlayerCarUpdate is still raised at the end.
            if (PhotonNetwork.InRoom)
            {
                if (SceneManager.GetActiveScene().name == GameProperties.Scene1_Name)
                {
                    multiplayerCar = PhotonNetwork.Instantiate(GameProperties.PlayerCars[selectedCarIndex],
                                                               new Vector3(UnityEngine.Random.Range(35f, 125f), spawnPointHeight_map1, UnityEngine.Random.Range(750f, 915f)),
                                                               Quaternion.Euler(new Vector3(0, 180f, 0)));
                }
                else if (SceneManager.GetActiveScene().name == GameProperties.Scene2_Name)
                {
                    multiplayerCar = PhotonNetwork.Instantiate(GameProperties.PlayerCars[selectedCarIndex],
                                                               new Vector3(UnityEngine.Random.Range(670f, 770f), spawnPointHeight_map2, UnityEngine.Random.Range(-235f, -305f)),
                                                               Quaternion.Euler(new Vector3(0, -90f, 0)));
                  
                }
                else if (SceneManager.GetActiveScene().name == GameProperties.Scene3_Name)
                {
                    multiplayerCar = PhotonNetwork.Instantiate(GameProperties.PlayerCars[selectedCarIndex],
                                                               new Vector3(UnityEngine.Random.Range(-930f, -720f), spawnPointHeight_map3, UnityEngine.Random.Range(-560f, -100f)),
                                                               Quaternion.Euler(new Vector3(0, 90f, 0)));

                }

                multiplayerCar.tag = "Player";

                CanResetCar = false;

                SetPlayerCarToCameraAndCustomizer();
            }
        }
        else if (!PhotonNetwork.IsConnectedAndReady)
        {
            SceneManager.LoadScene(GameProperties.Lobby_Scene_Name);
        }

        OnPlayerCarUpdate?.Invoke();
    }

    public void ResetOrSpawnCar()
    {
        if (!CanResetCar || !PlayerCar)
            return;

        Transform playerCarTransform = PlayerCar.transform;

        // A positive up.y means the car is more upright than upside down. For a level car with up
        // (0,1,0), the offset is (0,0.4,0) and the rotation is kept. For a car lying on its roof
        // with up (0,-1,0), the offset is (0,-0.5,0) and LookRotation rebuilds an upright rotation
        // with the same heading.
        if (playerCarTransform.up.y > 0f)
        {
            lastKnownPos = playerCarTransform.position + (playerCarTransform.up + new Vector3(0, -0.6f, 0));
            lastKnownRot = playerCarTransform.rotation;
        }
        else
        {
            lastKnownPos = playerCarTransform.position + (playerCarTransform.up + new Vector3(0, 0.5f, 0));
            lastKnownRot = Quaternion.LookRotation(playerCarTransform.forward);
        }

        if (GameManager.SingleMultiPref == GameProperties.SinglePlayer)
        {
            Destroy(singlePlayerCar);
        }
        else if (GameManager.SingleMultiPref == GameProperties.MultiPlayer)
        {
            PhotonNetwork.Destroy(multiplayerCar);
        }

        // The camera and customizer references are cleared now, so neither points at the destroyed
        // car during the 0.1 s before the respawn.
        PlayerCar = null;
        vehicleCamera.PlayerCar = null;
        rcc_CustomizerExample.vehicleControl = null;

        // The respawn reads the car pref only when it runs, so NextCar and PreviousCar get a
        // different model by writing the pref before calling this.
        Invoke("ReSpawnInPlace", .1f);
        OnPlayerCarUpdate?.Invoke();
    }

    void ReSpawnInPlace()
    {
        // An unset pref gives 0.
        selectedCarPref = PlayerPrefs.GetInt(GamePrefs.Selected_Car_Pref);
        selectedCarIndex = selectedCarPref;

        if (GameManager.SingleMultiPref == GameProperties.SinglePlayer)
        {
            singleCarTransformPosition = lastKnownPos;
            singleCarTransformRotation = lastKnownRot;

            singlePlayerCar = Instantiate(LoadPlayerCars.PlayerCars[selectedCarIndex],
                                          singleCarTransformPosition,
                                          singleCarTransformRotation);

            singlePlayerCar.tag = "Player";

            // Like the first spawn, this blocks further resets until the next one-second tick.
            CanResetCar = false;             

            SetPlayerCarToCameraAndCustomizer();
        }
        else if (GameManager.SingleMultiPref == GameProperties.MultiPlayer)
        {
            multiplayerCar = PhotonNetwork.Instantiate(GameProperties.PlayerCars[selectedCarIndex],
                                                       lastKnownPos,
                                                       lastKnownRot);
            multiplayerCar.tag = "Player";

            CanResetCar = false;                     

            SetPlayerCarToCameraAndCustomizer();
        }
    }

    public void ResetCarToStart()
    {
        if (!CanResetCar || !PlayerCar)
            return;

        if (GameManager.SingleMultiPref == GameProperties.SinglePlayer)
        {
            Destroy(singlePlayerCar);
        }
        else if (GameManager.SingleMultiPref == GameProperties.MultiPlayer)
        {
            PhotonNetwork.Destroy(multiplayerCar);
        }

        // The camera and customizer are not cleared here. InstantiateCar replaces them when it
        // wires the new car.
        PlayerCar = null;
        Invoke("InstantiateCar", .1f);
        OnPlayerCarUpdate?.Invoke();
    }

    void SetPlayerCarToCameraAndCustomizer()                
    {        
        if (GameManager.SingleMultiPref == GameProperties.SinglePlayer)
        {                    
            PlayerCar = singlePlayerCar;

            vehicleCamera.SetPlayerCar(singlePlayerCar);            
            rcc_CustomizerExample.vehicleControl = singlePlayerCar.GetComponent<VehicleControl>();
            // In customize mode the new car starts without driver control, matching the car it
            // replaced.
            if (RCC_Customization.InCustomizeMode)
                rcc_CustomizerExample.vehicleControl.ActiveControl = false;
        }
        else if (GameManager.SingleMultiPref == GameProperties.MultiPlayer)               
        {
            if (PhotonNetwork.IsConnectedAndReady)
            {
                PlayerCar = multiplayerCar;

                vehicleCamera.SetPlayerCar(multiplayerCar);                
                rcc_CustomizerExample.vehicleControl = multiplayerCar.GetComponent<VehicleControl>();                
                if (RCC_Customization.InCustomizeMode)
                    rcc_CustomizerExample.vehicleControl.ActiveControl = false;
            }
        }

        // Transform.Find with a plain name searches only direct children. The colour effect on the
        // rear camera is enabled only at graphics quality level 0.
        RearViewCamera = PlayerCar.transform.Find("Rear View Camera");
        if (GameManager.GraphicsQualityLevel == 0)
        {
            RearViewCamera.GetComponent<AmplifyColorEffect>().enabled = true;
        }
        else
        {
            RearViewCamera.GetComponent<AmplifyColorEffect>().enabled = false;
        }

        OnPlayerCarUpdate?.Invoke();
       
        // The player list is refreshed on every spawn.
        UpdatePlayerListEntries();
    }

    void SetCanResetCarTrue()
    {
        CanResetCar = true;
    }




    // Update is called once per frame
    void Update()
    {
        /////////////////////////////////////////
        //INPUT KEY_EVENTS - START
        /////////////////////////////////////////
        if (Input.GetKeyUp(KeyCode.R))
        {
            // In customization mode the event is raised before the reset, while the old car still
            // exists.
            if (!RCC_Customization.InCustomizeMode)
            {
                ResetOrSpawnCar();
            }
            else
            {
                OnResetCarFromCustomizationMode?.Invoke();
                ResetOrSpawnCar();
            }

        }
        // Y returns the car to a random start area instead of respawning it in place.
        if (Input.GetKeyUp(KeyCode.Y))      //CarReset StartPoint
        {
            if (!RCC_Customization.InCustomizeMode)
            {
                ResetCarToStart();
            }
            else
            {
                OnResetCarFromCustomizationMode?.Invoke();
                ResetCarToStart();
            }

        }
        /////////////////////////////////////////
        //INPUT KEY_EVENTS - END
        /////////////////////////////////////////
    }




    /// <summary>
    /// Adds new players and updates renamed ones. Players who left are removed separately.
    /// </summary>
    void UpdatePlayerListEntries()
    {        
        foreach (var player in PhotonNetwork.PlayerListOthers)
        {
            string playerName = player.NickName;

            if (playerListEntries.ContainsKey(player.ActorNumber))
            {
                playerListEntries[player.ActorNumber] = playerName;
            }
            else
            {
                playerListEntries.Add(player.ActorNumber, playerName);
            }
        }
    }



    public void ReturnToLobby()
    {
        // The backBtnClicked flag guards double clicks. A click at 0 s schedules LeaveScene at
        // 0.04 s and clears the flag at 0.12 s. A second call within that window repeats the
        // earlier steps but schedules nothing.
        AudioListener.volume = 0f;

        RCC_Customization.SetOptionsMenuMode(false);

        rcc_CustomizerExample.ExitCustomizationMode();
        OnResetCarFromCustomizationMode?.Invoke();

        GameManager.RenderMirrorTex_Visible = false;     //for the 3rd car showroom map scene only

        if (!backBtnClicked)
        {
            backBtnClicked = true;
            Invoke("LeaveScene", 0.04f);
            Invoke("ResetBackBtnClicked", 0.12f);
        }
    }
    void LeaveScene()
    {
        // Inside a room, leaving triggers OnLeftRoom, which loads the lobby. Otherwise the lobby
        // loads directly.
        if (PhotonNetwork.InRoom)
        {
            PhotonNetwork.LeaveRoom();           
        }
        else
        {
            SceneManager.LoadScene(GameProperties.Lobby_Scene_Name);
        }
    }

    public void Call_LoadLevel_CarShowroom()
    {
        AudioListener.volume = 0f;

        RCC_Customization.SetOptionsMenuMode(false);

        rcc_CustomizerExample.ExitCustomizationMode();
        OnResetCarFromCustomizationMode?.Invoke();

        GameManager.RenderMirrorTex_Visible = false;     //for the 3rd car showroom map scene only

        if (!backBtnClicked)
        {
            // Shares the flag with ReturnToLobby, so either button blocks the other for 0.12 s.
            backBtnClicked = true;
            Invoke("LoadLevel_CarShowroom", 0.04f);
            Invoke("ResetBackBtnClicked", 0.12f);
        }
    }
    void LoadLevel_CarShowroom()
    {
        SceneManager.LoadScene(GameProperties.CarShowroom_Scene_Name);
    }

    void ResetBackBtnClicked()
    {
        backBtnClicked = false;
    }



    #region Photon
    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
        UpdatePlayerListEntries();
    }
    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        // The entry is removed first because UpdatePlayerListEntries only adds and updates.
        playerListEntries.Remove(otherPlayer.ActorNumber);
        UpdatePlayerListEntries();
    }


    public override void OnLeftRoom()
    {
        base.OnLeftRoom();

        SceneManager.LoadScene(GameProperties.Lobby_Scene_Name);
    }

    public override void OnDisconnected(DisconnectCause cause)
    {
        base.OnDisconnected(cause);

        // A disconnect that follows a JoinRoom call sets a flag on NetworkMenu before the lobby
        // scene loads.
        if (networkingClient.LastJoinType == JoinType.JoinRoom)
        {
            NetworkMenu.JoinRoomException = true;
        }

        SceneManager.LoadScene(GameProperties.Lobby_Scene_Name);
    }



    /// <summary>
    /// Checks only root objects that carry a VehicleControl. When one actor owns more than one car,
    /// every such car this client owns is destroyed, but for the active PlayerCar.
    /// </summary>
    void CarsInRoom()
    {
        if (!PhotonNetwork.IsConnectedAndReady)
            return;

        if (PhotonNetwork.InRoom)
        {        
            List<GameObject> rootGameObjects = GameManager.RootGameObjectsList();
            var playerVehicles = new List<VehicleControl>();

            var viewList = new List<PhotonView>();
            var viewOwnerActorNrs = new List<int>();

            foreach (var rootGameObject in rootGameObjects)
            {
                if (rootGameObject.TryGetComponent(out VehicleControl vhctrl))
                {
                    playerVehicles.Add(vhctrl);
                }
            }
            foreach (var vhc in playerVehicles)
            {
                if (vhc.TryGetComponent(out PhotonView photonView))
                {
                    viewList.Add(photonView);
                    viewOwnerActorNrs.Add(photonView.OwnerActorNr);
                }
            }            
            // With owner actor numbers [1,2,2,3], duplicates is [2]. Only cars that belong to
            // actor 2 and are owned by this client are considered for destruction.
            var duplicates = viewOwnerActorNrs.GroupBy(x => x).Where(g => g.Count() > 1).Select(y => y.Key).ToList();            
            if (duplicates.Count() > 0)
            {                
                foreach (var duplicateActorNr in duplicates)
                {
                    foreach (var view in viewList)
                    {                        
                        if (view.OwnerActorNr == duplicateActorNr)
                        {
                            // Only this client's own extra cars are destroyed, and the active
                            // PlayerCar is kept.
                            if (view.IsMine && view.gameObject != PlayerCar)
                            {
                                PhotonNetwork.Destroy(view);
                            }
                        }
                    }
                }
            }            
        }
    }    
    #endregion
}
