// Stand-in for the Amplify Color asset package: the colour-grading effect on a camera, which keeps
// the LUT it applied instead of rendering it. Not the package's code.
using UnityEngine;

public class AmplifyColorEffect : MonoBehaviour
{
    public int AppliedLUT = -1;

    /// <summary>Applies the LUT saved under GamePrefs.Selected_LUT_Pref.</summary>
    public void Set_LUT_Texture() => AppliedLUT = PlayerPrefs.GetInt(GamePrefs.Selected_LUT_Pref, 0);
}
