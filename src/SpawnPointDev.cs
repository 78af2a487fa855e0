/*
 * An empty MonoBehaviour set to run in edit mode as well, with no fields or methods.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpawnPointDev : MonoBehaviour
{
}
