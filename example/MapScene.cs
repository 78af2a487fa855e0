// The map scene as the Unity scene and the Inspector would set it up, and the blank placeholder
// car prefabs (art). The example and the tests load it.
using System.Linq;
using System.Reflection;
using UnityEngine;
using Photon.Pun;

public static class MapScene
{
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

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    static T[] Items<T>(GameObject scrollView, string name, int count) where T : Component, new() =>
        Enumerable.Range(0, count).Select(i => Child(scrollView, name + i).AddComponent<T>()).ToArray();

    /// <summary>Sets a serialized field as the Inspector does.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
}
