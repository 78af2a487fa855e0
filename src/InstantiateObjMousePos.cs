/*
 * Empty component; ExecuteInEditMode lets its callbacks run in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class InstantiateObjMousePos : MonoBehaviour
{
}
