/*
 * Checks how the player car is spawned, reset and re-spawned on the map scenes. Each test starts
 * from Play.Map, which loads a fresh scene with saved car 0 and LUT 0 and runs it for a set time.
 * Play.Key releases a key and then keeps the engine running, so the assertions see the state after
 * the game has handled the key. Play.Car reads PlayerInGame.PlayerCar on every access, so a
 * respawned car shows up as a different object.
 */
using UnityEngine;
using Xunit;

public class CarTests
{
    [Theory]
    [InlineData("map1", 35f, 125f, 3.6f, 750f, 915f, 180f, 0, true)]
    [InlineData("map2", 670f, 770f, -0.2f, -305f, -235f, 270f, 2, false)]
    [InlineData("map3", -930f, -720f, -9.2f, -560f, -100f, 90f, 0, true)]
    public void SpawnsTheSavedCarInTheMapsStartArea(string map, float minX, float maxX, float y, float minZ, float maxZ, float heading, int quality, bool rearViewGrading)
    {
        // Play.Map runs the scene for 3 seconds by default. In these rows, quality 0 goes with
        // rear-view grading on and quality 2 with it off.
        Play.Map(map, quality: quality);

        var car = Play.Car;
        Assert.Equal("PlayerCar1(Clone)", car.name);
        Assert.True(car.CompareTag("Player"));
        Assert.InRange(car.transform.position.x, minX, maxX);
        Assert.Equal(y, car.transform.position.y, 3);
        Assert.InRange(car.transform.position.z, minZ, maxZ);
        Assert.Equal(heading, MapScene.Heading(car.transform), 2);
        Assert.Same(car, Play.Find<VehicleCamera>().PlayerCar);
        Assert.Same(car.GetComponent<VehicleControl>(), Play.Find<RCC_CustomizerExample>().vehicleControl);
        Assert.Equal(rearViewGrading, car.transform.Find("Rear View Camera").GetComponent<AmplifyColorEffect>().enabled);
        Assert.Same(car.transform, PlayerCarTransform.PlayerCarTransf);
        // Only the shadow receiver named after the loaded map is active. For example, on map2 only
        // map2_MeshShadowReceiver is on.
        foreach (var n in new[] { "map1", "map2", "map3" })
            Assert.Equal(n == map, car.transform.Find(n + "_MeshShadowReceiver").gameObject.activeSelf);
    }

    [Fact]
    public void ResetInPlaceLiftsAnUprightCarAndRightsOneOnItsRoof()
    {
        Play.Map("map1");
        var before = Play.Car.transform;
        var (position, forward) = (before.position, before.forward);

        // R swaps in a new car 0.4 units higher, at the same x and with the same horizontal
        // facing.
        Play.Key(KeyCode.R);

        var after = Play.Car.transform;
        Assert.NotSame(before, after);
        Assert.Equal(0.4f, after.position.y - position.y, 3);
        Assert.Equal(position.x, after.position.x, 3);
        Assert.Equal(forward.x, after.forward.x, 3);
        Assert.Equal(forward.z, after.forward.z, 3);

        // The car is flipped onto its roof with heading 30. Running one second first lets the
        // spawn cooldown pass, so the second R is not ignored.
        after.rotation = Quaternion.Euler(new Vector3(0, 30f, 180f));
        position = after.position;
        Engine.Run(1f);
        Play.Key(KeyCode.R);

        var righted = Play.Car.transform;
        Assert.Equal(1f, righted.up.y, 3);
        Assert.Equal(30f, MapScene.Heading(righted), 2);
        // The righted car ends 0.5 below the flipped position, keeps heading 30, and stands fully
        // upright.
        Assert.Equal(-0.5f, righted.position.y - position.y, 3);
    }

    [Fact]
    public void ResetToStartSpawnsTheCarAtANewStartPoint()
    {
        Play.Map("map1");
        var before = Play.Car;
        // Moving the car to the origin puts it outside map1's start area, so landing back inside
        // that range can only come from the Y reset.
        before.transform.position = new Vector3(0, 0, 0);

        Play.Key(KeyCode.Y);

        Assert.NotSame(before, Play.Car);
        // A destroyed Unity object converts to false, so this shows the old car was removed.
        Assert.False(before);
        Assert.InRange(Play.Car.transform.position.x, 35f, 125f);
        Assert.InRange(Play.Car.transform.position.z, 750f, 915f);
    }

    [Fact]
    public void ResetIsIgnoredWithNoCarAndInTheCooldownAfterASpawn()
    {
        // After 0.3 seconds no car exists yet, and R does nothing.
        Play.Map("map1", seconds: 0.3f);
        Play.Key(KeyCode.R, 0.3f);
        Assert.False(Play.Car);

        Engine.Run(0.6f);
        var spawned = Play.Car;
        // After the spawn, CanResetCar is still false, so neither Y nor R replaces the car.
        Assert.False(PlayerInGame.CanResetCar);
        Play.Key(KeyCode.Y);
        Play.Key(KeyCode.R);
        Assert.Same(spawned, Play.Car);
    }
}
