/*
 * Serializable set of UI object references, assigned in the Inspector, that bundles a canvas with
 * its navigation buttons, panels and settings buttons so a single field can expose them all
 * together.
 */
using UnityEngine;

[System.Serializable]
public class UiCanvasFields
{
    public GameObject UiCanvas;

    public GameObject BackToCarSelect;

    public GameObject ReturnToLobby;

    public GameObject OptionsButtons;


    public GameObject CustomizationPanel;

    public GameObject OptionsPanel;

    public GameObject DashboardPanel;


    public GameObject SettingsButtons;

    public GameObject SlowMotionButton;



    public GameObject ChangeCameraButton;

    public GameObject RearMirrorButton;

    public GameObject GearSettingsButton;

    public GameObject EngineSoundsButton;
}
