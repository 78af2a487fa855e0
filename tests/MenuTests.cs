/*
 * Checks the in-game menu: stepping through and selecting the saved car, applying the saved LUT,
 * leaving for the lobby or the showroom, and resetting during customization. Car and LUT handlers
 * are called directly on NGUI_Methods_Game. The leave handlers are called on PlayerInGame by
 * reflection. Results are read from PlayerPrefs, the respawned car's name, centered menu items and
 * static flags. Saved car index i spawns GameProperties.PlayerCars[i] with "(Clone)" appended.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    static int SavedCar => PlayerPrefs.GetInt(GamePrefs.Selected_Car_Pref);

    [Fact]
    public void NextAndPreviousCarStepWithWrapAroundAndRespawnTheSavedCar()
    {
        Play.Map("map1");
        var menu = Play.Find<NGUI_Methods_Game>();
        // Next from 0 gives 1, previous gives 0, previous again wraps to 4, and next from 4 wraps
        // to 0. Indices run from 0 to 4.
        foreach (var (click, car) in new (Action, int)[] { (menu.NextCar, 1), (menu.PreviousCar, 0), (menu.PreviousCar, 4), (menu.NextCar, 0) })
        {
            click();
            // 1.2 seconds per click lets each respawn finish before the next change, unlike the
            // cooldown case below.
            Engine.Run(1.2f);
            Assert.Equal(car, SavedCar);
            Assert.Equal(GameProperties.PlayerCars[car] + "(Clone)", Play.Car.name);
        }
    }

    [Fact]
    public void AChangeOfCarInTheCooldownDoesNothing()
    {
        // Only 1.2 seconds after loading, the car is too recently spawned, so NextCar changes
        // neither the saved index nor the car.
        Play.Map("map1", 1.2f);
        var car = Play.Car;
        Play.Find<NGUI_Methods_Game>().NextCar();
        Engine.Run(0.3f);

        Assert.Equal(0, SavedCar);
        Assert.Same(car, Play.Car);
    }

    [Fact]
    public void SelectCarRespawnsTheSavedCarAndCentersItsItem()
    {
        Play.Map("map1");
        // Select_Car reads the saved index, not an argument. Index 3 gives PlayerCar4 and centers
        // Car Item 3.
        PlayerPrefs.SetInt(GamePrefs.Selected_Car_Pref, 3);
        Play.Find<NGUI_Methods_Game>().Select_Car();
        Engine.Run(0.3f);

        Assert.Equal("PlayerCar4(Clone)", Play.Car.name);
        Assert.Equal("Car Item 3", UICenterOnClick.Centered.name);
    }

    [Fact]
    public void SelectLutAppliesTheSavedLutToTheMainAndTheRearViewCamera()
    {
        Play.Map("map1", 0.5f);
        var mainCamera = Play.Find<MainCameraScript>().GetComponent<AmplifyColorEffect>();
        PlayerPrefs.SetInt(GamePrefs.Selected_LUT_Pref, 1);
        Play.Find<NGUI_Methods_Game>().Select_LUT();
        Engine.Run(0.3f);
        Assert.Equal(1, mainCamera.AppliedLUT);

        Engine.Run(2f);
        PlayerPrefs.SetInt(GamePrefs.Selected_LUT_Pref, 2);
        Play.Find<NGUI_Methods_Game>().Select_LUT();
        // Centering happens at once, but the LUT is still 1 after 0.1 seconds and becomes 2 within
        // 0.3 seconds. The rear-view camera gets the same LUT.
        Assert.Equal("LUT Item 2", UICenterOnClickLUT.Centered.name);
        Engine.Run(0.1f);
        Assert.Equal(1, mainCamera.AppliedLUT);
        Engine.Run(0.2f);
        Assert.Equal(2, mainCamera.AppliedLUT);
        Assert.Equal(2, Play.Car.transform.Find("Rear View Camera").GetComponent<AmplifyColorEffect>().AppliedLUT);
    }

    [Theory]
    [InlineData("ReturnToLobby", "Lobby")]
    [InlineData("Call_LoadLevel_CarShowroom", "CarShowroom")]
    public void LeavingMutesExitsCustomizationAndLoadsTheSceneOncePerDoubleClick(string handler, string scene)
    {
        Play.Map("map1");
        (AudioListener.volume, RCC_Customization.InCustomizeMode, GameManager.RenderMirrorTex_Visible) = (1f, true, true);
        RCC_Customization.SetOptionsMenuMode(true);
        int raised = 0, loads = 0;
        Action onReset = () => raised++;
        PlayerInGame.OnResetCarFromCustomizationMode += onReset;
        // The scene builder is wrapped to count loads while still building the scene.
        Engine.SceneBuilder = name => { loads++; MapScene.Build(name); };

        var playerInGame = Play.Find<PlayerInGame>();
        var leave = typeof(PlayerInGame).GetMethod(handler);
        // Two calls act as a double click. The event is raised twice, but the scene is loaded only
        // once.
        leave.Invoke(playerInGame, null);
        leave.Invoke(playerInGame, null);
        Engine.Run(0.3f);
        // The event is static, so the handler is removed before the assertions to keep it out of
        // later tests.
        PlayerInGame.OnResetCarFromCustomizationMode -= onReset;

        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        Assert.Equal(1, loads);
        Assert.Equal(2, raised);
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(RCC_Customization.OptionsMenuMode);
        Assert.False(RCC_Customization.InCustomizeMode);
        Assert.False(GameManager.RenderMirrorTex_Visible);
    }

    [Theory]
    [InlineData(KeyCode.R)]
    [InlineData(KeyCode.Y)]
    public void AResetInCustomizationModeTellsListenersFirstAndKeepsTheNewCarsControlsOff(KeyCode key)
    {
        Play.Map("map1");
        RCC_Customization.InCustomizeMode = true;
        bool carStillThere = false;
        // This records whether the old car still exists when the event fires. It does, so
        // listeners hear before the car is replaced.
        Action onReset = () => carStillThere = PlayerInGame.PlayerCar;
        PlayerInGame.OnResetCarFromCustomizationMode += onReset;
        Play.Key(key);
        PlayerInGame.OnResetCarFromCustomizationMode -= onReset;

        Assert.True(carStillThere);
        // The car spawned by the reset keeps its controls off while customization is on.
        Assert.False(Play.Car.GetComponent<VehicleControl>().ActiveControl);
    }
}
