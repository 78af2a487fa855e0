/*
 * An empty component that MapScene adds to the main camera.
 */
using UnityEngine;

public class MainCameraScript : MonoBehaviour
{
}
