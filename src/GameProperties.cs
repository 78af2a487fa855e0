using System.Collections.Generic;

/// <summary>
/// Scene names, game modes and the player car prefabs' names.
/// </summary>
public static class GameProperties
{
    public const string Scene1_Name = "map1";
    public const string Scene2_Name = "map2";
    public const string Scene3_Name = "map3";
    public const string Lobby_Scene_Name = "Lobby";
    public const string CarShowroom_Scene_Name = "CarShowroom";

    public const string SinglePlayer = "SinglePlayer";
    public const string MultiPlayer = "MultiPlayer";

    public static readonly List<string> PlayerCars = new() { "PlayerCar1", "PlayerCar2", "PlayerCar3", "PlayerCar4", "PlayerCar5" };
}
