using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class LoadPlayerCars
{
    /// <summary>
    /// The prefabs named by GameProperties.PlayerCars, as PhotonNetwork.Instantiate loads them.
    /// </summary>
    public static List<GameObject> PlayerCars => GameProperties.PlayerCars.Select(Resources.Load<GameObject>).ToList();
}
