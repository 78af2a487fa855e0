// The map scene as the Unity scene and the Inspector would set it up, and the blank placeholder
// car prefabs (art). The example and the tests load it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Photon.Pun;

public static class MapScene
{
    /// <summary>The spectators of the last map loaded, near and LOD3 ones, and the one that only idles.</summary>
    public static readonly List<GameObject> Spectators = new(), Lod3Spectators = new();
    public static GameObject IdleSpectator;

    /// <summary>Builds a map scene; the Lobby and the CarShowroom hold none of these scripts.</summary>
    public static void Build(string sceneName)
    {
        if (!new[] { GameProperties.Scene1_Name, GameProperties.Scene2_Name, GameProperties.Scene3_Name }.Contains(sceneName))
            return;
        foreach (var carName in GameProperties.PlayerCars)
            Resources.Add(carName, Car(carName));

        var mainCamera = new GameObject("Main Camera");
        var vehicleCamera = mainCamera.AddComponent<VehicleCamera>();
        mainCamera.AddComponent<PlayerCarCamera>();
        mainCamera.AddComponent<MainCameraScript>();
        mainCamera.AddComponent<AmplifyColorEffect>();

        var player = new GameObject("PlayerInGame");
        var playerInGame = player.AddComponent<PlayerInGame>();
        Set(playerInGame, "vehicleCamera", vehicleCamera);
        Set(playerInGame, "rcc_CustomizerExample", player.AddComponent<RCC_CustomizerExample>());

        var menu = new GameObject("NGUI Menu").AddComponent<NGUI_Methods_Game>();
        Set(menu, "_playerInGame", playerInGame);
        Set(menu, "mainCam", mainCamera);
        Set(menu, "scrollViewItems", Items<UICenterOnClick>(menu.gameObject, "Car Item ", GameProperties.PlayerCars.Count));
        Set(menu, "scrollViewItemsLUT", Items<UICenterOnClickLUT>(menu.gameObject, "LUT Item ", 4));

        new GameObject("PlayerCarTransform").AddComponent<PlayerCarTransform>();
        Crowd(sceneName, mainCamera.transform);
    }

    /// <summary>
    /// One spectator group on the map's start area, spread 50 units apart so that one stands within
    /// 40 units of any spawn point, and four LOD3 spectators 150 units out.
    /// </summary>
    static void Crowd(string map, Transform mainCamera)
    {
        var (x0, x1, y, z0, z1) = map == GameProperties.Scene1_Name ? (35f, 125f, 3.6f, 750f, 915f)
            : map == GameProperties.Scene2_Name ? (670f, 770f, -0.2f, -305f, -235f) : (-930f, -720f, -9.2f, -560f, -100f);
        var group = new GameObject("Spectators").AddComponent<GroupDistanceToPlayerCar>();
        group.transform.position = new Vector3((x0 + x1) / 2, y, (z0 + z1) / 2);
        Spectators.Clear();
        Lod3Spectators.Clear();
        for (var x = x0 + 25; x - 25 < x1; x += 50)
            for (var z = z0 + 25; z - 25 < z1; z += 50)
            {
                var spectator = Child(group.gameObject, "Spectator", new Vector3(x, y, z));
                Set(spectator.AddComponent<AudienceLookAtCar>(), "groupDistToCar", group);
                spectator.AddComponent<DistanceToPlayerCar>();
                spectator.AddComponent<AnimatorsAnimationState>().animator = spectator.AddComponent<Animator>();
                Spectators.Add(spectator);
            }
        IdleSpectator = Child(group.gameObject, "Idle Spectator", group.transform.position);
        IdleSpectator.AddComponent<Animator>();
        IdleSpectator.AddComponent<DisableAnimator>();
        foreach (var (dx, dz) in new[] { (150f, 0f), (-150f, 0f), (0f, 150f), (0f, -150f) })
        {
            var lod3 = Child(group.gameObject, "LOD3 Spectator", group.transform.position + new Vector3(dx, 0, dz));
            Set(lod3.AddComponent<Lod3AudienceLookAtCar>(), "groupDistToCar", group);
            lod3.AddComponent<Lod3DistanceToPlayerCar>().playerCarCamera = mainCamera;
            Lod3Spectators.Add(lod3);
        }
    }

    /// <summary>The heading in degrees, 0 along +z and 90 along +x.</summary>
    public static float Heading(Transform t) => (MathF.Atan2(t.forward.x, t.forward.z) * 180 / MathF.PI + 360) % 360;

    /// <summary>Whether the object is turned toward the point with no tilt.</summary>
    public static bool Faces(Transform who, Vector3 point)
    {
        var to = point - who.position;
        var forward = who.forward;
        return MathF.Abs(forward.y) < 1e-3f && (forward.x * to.x + forward.z * to.z) / MathF.Sqrt(to.x * to.x + to.z * to.z) > 0.999f;
    }

    static GameObject Car(string carName)
    {
        var car = new GameObject(carName);
        car.AddComponent<VehicleControl>();
        car.AddComponent<PhotonView>();
        var receivers = car.AddComponent<CarMeshShadReceiverManager>();
        receivers.map1_MeshShadowReceiver = Child(car, "map1_MeshShadowReceiver");
        receivers.map2_MeshShadowReceiver = Child(car, "map2_MeshShadowReceiver");
        receivers.map3_MeshShadowReceiver = Child(car, "map3_MeshShadowReceiver");
        Child(car, "Rear View Camera").AddComponent<AmplifyColorEffect>();
        return car;
    }

    static GameObject Child(GameObject parent, string name, Vector3 position = default)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.position = position;
        return child;
    }

    static T[] Items<T>(GameObject scrollView, string name, int count) where T : Component, new() =>
        Enumerable.Range(0, count).Select(i => Child(scrollView, name + i).AddComponent<T>()).ToArray();

    /// <summary>Sets a serialized field as the Inspector does.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
}
