/*
 * Holds a public list of GameObject prefabs assigned in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class PeoplePrefabsReference : MonoBehaviour
{
    public List<GameObject> People_Map_Prefabs;
}
