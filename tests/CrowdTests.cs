/*
 * Checks how spectator groups and single spectators react to the player car. It covers group
 * closeness, turning toward the car, switching the look-at components on and off, and animator
 * states. MoveCar teleports the car, and each test then runs the engine long enough for the
 * periodic checks to notice. closeToCarValue is set as a squared distance, for example 200f * 200f
 * for a 200-unit limit.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CrowdTests
{
    /// <summary>
    /// These are the animator states a spectator near the car cross-fades among.
    /// </summary>
    static readonly string[] Cheering = { "Applause2", "Celebration", "Celebration2", "Celebration3" };

    /// <summary>
    /// This sets the transform directly, so the car moves with no driving or physics.
    /// </summary>
    static void MoveCar(Vector3 position) => Play.Car.transform.position = position;

    [Fact]
    public void TheGroupKnowsWhenTheCarIsWithinItsCloseValue()
    {
        Play.Map("map1");
        var group = Play.Find<GroupDistanceToPlayerCar>();
        // With the default value, a car 250 units away counts as close.
        MoveCar(group.transform.position + new Vector3(0, 0, 250f));
        Engine.Run(1.5f);
        Assert.True(group.CarIsClose);

        // 250² = 62500 is more than 40000, so the same car is no longer close.
        group.closeToCarValue = 200f * 200f;
        Engine.Run(1.5f);
        Assert.False(group.CarIsClose);
    }

    [Fact]
    public void SpectatorsTurnYawOnlyTowardTheCarOnOnPlayerCarUpdateAndWhileTheGroupIsClose()
    {
        Play.Map("map1", 0.1f);
        var group = Play.Find<GroupDistanceToPlayerCar>();
        // No squared distance is below -1, so the group is never close here. The first turn toward
        // the car can only come from the player-car update.
        group.closeToCarValue = -1f;
        var spectator = MapScene.Spectators[0].transform;
        Engine.Run(2f);
        Assert.True(MapScene.Faces(spectator, Play.Car.transform.position));

        // The target is the car's position mirrored across the spectator and raised 8 units.
        // Facing it needs a new turn.
        var target = spectator.position * 2 - Play.Car.transform.position + new Vector3(0, 8f, 0);
        MoveCar(target);
        Engine.Run(1.5f);
        Assert.False(MapScene.Faces(spectator, target));

        // 90000 is 300², which brings the mirrored target within range, so the spectator turns
        // toward it.
        group.closeToCarValue = 90_000f;
        Engine.Run(1.5f);
        Assert.True(MapScene.Faces(spectator, target));
    }

    [Fact]
    public void TheLookAtIsSwitchedOnWithin200UnitsAndOffBeyond()
    {
        Play.Map("map1");
        var spectator = MapScene.Spectators[0];
        var lookAt = spectator.GetComponent<AudienceLookAtCar>();
        // On at 150, off at 250, and on again at 150, which shows the switch works both ways.
        foreach (var (distance, on) in new[] { (150f, true), (250f, false), (150f, true) })
        {
            MoveCar(spectator.transform.position + new Vector3(distance, 0, 0));
            Engine.Run(1.5f);
            Assert.Equal(on, lookAt.enabled);
        }

        // Switched off, the spectator turns no more, though its group still has the car close.
        MoveCar(spectator.transform.position + new Vector3(250f, 0, 0));
        Engine.Run(1.5f);
        var target = spectator.transform.position + new Vector3(-250f, 0, 0);
        MoveCar(target);
        Engine.Run(1.5f);
        Assert.False(lookAt.enabled);
        Assert.False(MapScene.Faces(spectator.transform, target));
    }

    [Fact]
    public void Lod3SpectatorsFaceTheCameraWithinAbout224Units()
    {
        Play.Map("map1");
        var spectator = MapScene.Lod3Spectators[0];
        var lookAt = spectator.GetComponent<Lod3AudienceLookAtCar>();
        var camera = Play.Find<MainCameraScript>().transform;

        // Four-second runs give the slower LOD3 check time to act. At 20 units its look-at is on
        // and faces the camera, not the car.
        MoveCar(spectator.transform.position + new Vector3(20f, 0, 0));
        Engine.Run(4f);
        Assert.True(lookAt.enabled);
        Assert.True(MapScene.Faces(spectator.transform, camera.position));

        MoveCar(spectator.transform.position + new Vector3(300f, 0, 0));
        Engine.Run(4f);
        Assert.False(lookAt.enabled);

        // Even after the car comes back to 250 units on the other side, the look-at stays off and
        // the spectator does not turn to the camera.
        MoveCar(spectator.transform.position + new Vector3(-250f, 0, 0));
        Engine.Run(4f);
        Assert.False(lookAt.enabled);
        Assert.False(MapScene.Faces(spectator.transform, camera.position));
    }

    [Fact]
    public void SpectatorsIdleBrieflyOnEnableThenStopAndCull()
    {
        // Running a single frame catches every animator in its first Idle state.
        Play.Map("map1", Engine.FrameTime);
        var animators = MapScene.Spectators.Select(spectator => spectator.GetComponent<Animator>()).ToList();
        Assert.All(animators, animator => Assert.True(animator.enabled && animator.playback && animator.state == "Base Layer.Idle"));

        // Within 0.84 seconds every animator has stopped, and each is set to cull completely.
        Engine.Run(0.84f);
        Assert.All(animators, animator => Assert.False(animator.enabled || animator.playback));
        Assert.All(animators, animator => Assert.Equal(AnimatorCullingMode.CullCompletely, animator.cullingMode));
    }

    [Fact]
    public void SpectatorsNearTheCarCrossFadeAmongTheCheeringStatesUntilTheCarIsFarOrTheyAreDisabled()
    {
        Play.Map("map1");
        var spectator = MapScene.Spectators[0];
        var animator = spectator.GetComponent<Animator>();
        var near = spectator.transform.position + new Vector3(5f, 0, 0);
        MoveCar(near);
        // Fifteen seconds near the car is enough time to cross-fade into one of the cheering
        // states.
        Engine.Run(15f);
        Assert.True(animator.enabled);
        Assert.Contains(animator.state, Cheering);

        MoveCar(near + new Vector3(1000f, 0, 0));
        Engine.Run(2f);
        // The state is read 2 seconds after the car leaves. After 8 more seconds the animator is
        // off and the state has not changed.
        var state = animator.state;
        Engine.Run(8f);
        Assert.False(animator.enabled);
        Assert.Equal(state, animator.state);

        MoveCar(near);
        Engine.Run(15f);
        // Deactivating the spectator also freezes its state and stops playback.
        spectator.SetActive(false);
        state = animator.state;
        Engine.Run(8f);
        Assert.Equal(state, animator.state);
        Assert.False(animator.playback);
    }

    [Fact]
    public void DisableAnimatorSwitchesTheAnimatorAndItselfOffAfterAWhile()
    {
        // At 1.1 seconds both components are still on. Two seconds later both have switched off.
        Play.Map("map1", 1.1f);
        var animator = MapScene.IdleSpectator.GetComponent<Animator>();
        var disable = MapScene.IdleSpectator.GetComponent<DisableAnimator>();
        Assert.True(animator.enabled && disable.enabled);

        Engine.Run(2f);
        Assert.False(animator.enabled || disable.enabled);
    }
}
