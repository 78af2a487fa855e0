// The start: plays the engine's part. Loads the map scene named on the command line, runs its
// frames and reads commands from standard input, one a line, printing the state after each.
using System;
using System.Globalization;
using System.Linq;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;

// Makes float.Parse and the printed numbers use a dot on any machine, since both follow the
// current culture.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
if (args.Length == 0)
{
    Console.Error.WriteLine("usage: map1|map2|map3 [multi NICK ROOM], then commands on standard input: wait SECONDS, key R|Y, click NAME, pref KEY VALUE, join NAME, leave NAME, drop");
    return 2;
}
// Any other argument list keeps the mode pref unset, so GameManager.SingleMultiPref reads
// SinglePlayer.
if (args.Length == 4 && args[1] == "multi")
{
    // The lobby's part: multiplayer mode, a nickname, the connection and the room.
    PlayerPrefs.SetString(GamePrefs.Single_Multi_Pref, GameProperties.MultiPlayer);
    PhotonNetwork.NickName = args[2];
    // Must come before JoinRoom: the stub's JoinRoom enters no room while not connected.
    PhotonNetwork.ConnectUsingSettings();
    PhotonNetwork.JoinRoom(args[3]);
}
// LoadScene only records the name; the single frame run next loads the scene, builds and wakes it,
// and gives its scripts Start and one Update before any command is read.
Engine.SceneBuilder = MapScene.Build;
SceneManager.LoadScene(args[0]);
Engine.Run(Engine.FrameTime);

for (string line; (line = Console.ReadLine()) != null;)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    switch (words[0])
    {
        // Whole frames only: wait 1 runs round(1 / 0.02) = 50 of them, while wait 0.005 rounds to
        // none.
        case "wait": Engine.Run(float.Parse(words[1])); break;
        // The key reads as released only in the next frame that runs, so its effect shows after a
        // later wait, not in the state printed now.
        case "key": Engine.ReleaseKey(Enum.Parse<KeyCode>(words[1])); break;
        case "click": Click(words[1]); break;
        case "pref":
            // Numbers are stored as ints for PlayerPrefs.GetInt and other words as strings, as in
            // pref Single_Multi_Pref MultiPlayer.
            if (int.TryParse(words[2], out var value)) PlayerPrefs.SetInt(words[1], value);
            else PlayerPrefs.SetString(words[1], words[2]);
            break;
        case "join": PhotonNetwork.PlayerEnters(words[1]); break;
        case "leave": PhotonNetwork.PlayerLeaves(words[1]); break;
        case "drop": PhotonNetwork.DropConnection(DisconnectCause.ServerTimeout); break;
        // Skips the state line, so an unknown command prints only the error.
        default: Console.Error.WriteLine("unknown command: " + line); continue;
    }
    Console.WriteLine(State());
}
return 0;

// A UI button's call of a public handler of PlayerInGame or NGUI_Methods_Game.
static void Click(string handler)
{
    // PlayerInGame is tried first, so it wins a name that both classes define; a type with no
    // active instance gives null and is passed over.
    foreach (MonoBehaviour target in new MonoBehaviour[] { UnityEngine.Object.FindObjectOfType<PlayerInGame>(), UnityEngine.Object.FindObjectOfType<NGUI_Methods_Game>() })
        if (target?.GetType().GetMethod(handler, Type.EmptyTypes) is { } method)
        {
            method.Invoke(target, null);
            return;
        }
    Console.Error.WriteLine("no handler: " + handler);
}

static string State()
{
    var car = PlayerInGame.PlayerCar;
    var camera = UnityEngine.Object.FindObjectOfType<VehicleCamera>();
    var state = $"t={Engine.time:F2} scene={SceneManager.GetActiveScene().name} CanResetCar={PlayerInGame.CanResetCar}";
    if (car)
    {
        var shadow = new[] { "map1", "map2", "map3" }.Where(map => car.transform.Find(map + "_MeshShadowReceiver").gameObject.activeSelf);
        state += $" car={car.name} pos={car.transform.position} heading={MapScene.Heading(car.transform):F0} shadow={string.Join(",", shadow)}";
    }
    if (camera)
        state += $" camera={(camera.PlayerCar ? camera.PlayerCar.name : "none")} LUT main={camera.GetComponent<AmplifyColorEffect>().AppliedLUT}";
    if (car)
        state += $" rear={car.transform.Find("Rear View Camera").GetComponent<AmplifyColorEffect>().AppliedLUT}";
    // Drops spectators that have been destroyed, since those compare false.
    var crowd = MapScene.Spectators.Where(spectator => spectator).ToList();
    if (car && crowd.Count > 0)
    {
        var facingCar = crowd.Count(spectator => MapScene.Faces(spectator.transform, car.transform.position));
        var facingCamera = MapScene.Lod3Spectators.Count(spectator => MapScene.Faces(spectator.transform, camera.transform.position));
        // Counts only enabled animators by the state they last played; for example, three in one
        // state print as that name:3.
        var playing = crowd.Select(spectator => spectator.GetComponent<Animator>()).Where(animator => animator.enabled)
            .GroupBy(animator => animator.state).Select(states => $"{states.Key}:{states.Count()}");
        state += $" crowd: facing car {facingCar}/{crowd.Count}, LOD3 facing camera {facingCamera}/{MapScene.Lod3Spectators.Count}, playing [{string.Join(",", playing)}]";
    }
    // The labels drawn by the last frame's OnGUI pass.
    if (GUILayout.Labels.Count > 0)
        state += $" list=[{string.Join("|", GUILayout.Labels)}]";
    return state;
}
