/*
 * Asset holding two lists of prefabs, one for 2D and one for 3D, created from the asset menu.
 */
using System.Collections.Generic;

using UnityEngine;

[CreateAssetMenu(fileName = "Lod3PeoplePrefabs", menuName = "ScriptableObjects/Lod3 People Prefabs")]
public class Lod3PeoplePrefabsSO : ScriptableObject
{
    public List<Object> people2dPrefabsList;
    public List<Object> people3dPrefabsList;
}
