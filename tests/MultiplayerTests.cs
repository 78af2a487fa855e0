/*
 * Checks map play inside a Photon room: the car spawned through the network, the on-screen player
 * list, leaving the room or losing the connection, and removing surplus cars. With a room,
 * Play.Map connects as Driver1 and joins or creates Room1 before loading the scene. PlayerEnters,
 * PlayerLeaves, InstantiateFor and DropConnection simulate other players and the network. The
 * player list is read from GUILayout.Labels.
 */
using System.Linq;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MultiplayerTests
{
    [Fact]
    public void InARoomTheCarIsSpawnedThroughPhotonAndThePlayersAreListed()
    {
        Play.Map("map2", room: JoinType.JoinRoom);

        Assert.True(Play.Car.GetComponent<PhotonView>().IsMine);
        Assert.InRange(Play.Car.transform.position.x, 670f, 770f);
        Assert.Same(Play.Car, Play.Find<VehicleCamera>().PlayerCar);
        // The labels are the room name with two leading spaces, the player count, "You:" before
        // the local name, and other names with one leading space.
        Assert.Equal(new[] { "  Room1", "1 players in scene.", "You: Driver1" }, GUILayout.Labels);

        // With the map camera view active, no list is drawn.
        GameManager.MapCamViewActive = true;
        Engine.Run(0.1f);
        Assert.Empty(GUILayout.Labels);
    }

    [Fact]
    public void ThePlayerListFollowsPlayersEnteringAndLeaving()
    {
        Play.Map("map2", room: JoinType.JoinRoom);
        PhotonNetwork.PlayerEnters("Driver2");
        PhotonNetwork.PlayerEnters("Driver3");
        Engine.Run(0.1f);
        Assert.Equal(new[] { "  Room1", "3 players in scene.", "You: Driver1", " Driver2", " Driver3" }, GUILayout.Labels);

        PhotonNetwork.PlayerLeaves("Driver2");
        Engine.Run(0.1f);
        // The count and the names change after each player enters or leaves.
        Assert.Equal(new[] { "  Room1", "2 players in scene.", "You: Driver1", " Driver3" }, GUILayout.Labels);
    }

    [Fact]
    public void LeavingTheRoomLoadsTheLobby()
    {
        Play.Map("map1", room: JoinType.JoinRoom);
        Play.Find<PlayerInGame>().ReturnToLobby();
        Engine.Run(0.2f);

        Assert.False(PhotonNetwork.InRoom);
        Assert.Equal("Lobby", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData(JoinType.JoinRoom, true)]
    [InlineData(JoinType.CreateRoom, false)]
    public void ALostConnectionLoadsTheLobbyAndFlagsAFailedJoinRoom(JoinType join, bool flagged)
    {
        // JoinRoomException is static, so it is cleared before the connection is dropped.
        NetworkMenu.JoinRoomException = false;
        Play.Map("map1", room: join);
        PhotonNetwork.DropConnection(DisconnectCause.ServerTimeout);
        Engine.Run(0.1f);

        Assert.Equal("Lobby", SceneManager.GetActiveScene().name);
        // Either way the game returns to the lobby, but only a joined room sets the flag.
        Assert.Equal(flagged, NetworkMenu.JoinRoomException);
    }

    [Fact]
    public void CarsInRoomDestroysThisClientsExtraCarsWhenItOwnsMoreThanOne()
    {
        Play.Map("map1", room: JoinType.JoinRoom);
        var first = Play.Car;
        // This creates a second car owned by this client, then two cars for player 2.
        var second = PhotonNetwork.Instantiate("PlayerCar2", new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0)));
        PhotonNetwork.PlayerEnters("Driver2");
        var others = new[] { 0, 1 }.Select(_ => PhotonNetwork.InstantiateFor(2, "PlayerCar3", new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0)))).ToArray();
        Engine.Run(1.5f);

        // After 1.5 seconds the first car remains and the camera still follows it. The extra local
        // car is destroyed and the other player's cars are kept.
        Assert.True(first);
        Assert.Same(first, Play.Find<VehicleCamera>().PlayerCar);
        Assert.False(second);
        Assert.All(others, car => Assert.True(car));
    }

    [Fact]
    public void InMultiplayerModeWithNoConnectionNoCarIsSpawned()
    {
        // Multiplayer mode with no room means no connection, so the scene stays on map1 with no
        // car and no player list.
        Play.Map("map1", mode: GameProperties.MultiPlayer);

        Assert.False(PhotonNetwork.IsConnectedAndReady);
        Assert.Null(Play.Find<VehicleControl>());
        Assert.Empty(GUILayout.Labels);
        Assert.Equal("map1", SceneManager.GetActiveScene().name);
    }
}
