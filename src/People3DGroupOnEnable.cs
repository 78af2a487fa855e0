/*
 * Component whose OnEnable callback has an empty body, so enabling it does nothing.
 */
using UnityEngine;

public class People3DGroupOnEnable : MonoBehaviour
{
    private void OnEnable()
    {
    }
}
