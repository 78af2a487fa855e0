// Stand-in for the NGUI asset package: scroll-view items whose click centers the view on them;
// each view keeps which item it is centered on. Not the package's code.
using UnityEngine;

public class UICenterOnClick : MonoBehaviour
{
    public static UICenterOnClick Centered;

    public void OnClick() => Centered = this;
}

public class UICenterOnClickLUT : MonoBehaviour
{
    public static UICenterOnClickLUT Centered;

    public void OnClick() => Centered = this;
}
