/*
 * Finds the player car and the MainCameraScript among the active scene's root objects and exposes
 * both as static properties. The camera is looked up once in Awake, falling back to a scene-wide
 * search. The car is retried every 0.12 seconds until a root object tagged Player is found.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerCarTransform : MonoBehaviour
{
    public static Transform PlayerCarTransf { get; private set; }

    public static MainCameraScript MainCameraScript { get; private set; }

    private void Awake()
    {
       Get_MainCameraScript();
        InvokeRepeating("CheckIfPlayerCarIsNull", 0.08f, 0.12f);
    }

    private void CheckIfPlayerCarIsNull()
    {
        if (!PlayerCarTransf)
        {
            SearchForPlayerCar();
        }
    }

    private void SearchForPlayerCar()
    {
        // Only root objects are checked, so a tagged child is not found; with several matches, the
        // last one wins.
        foreach (GameObject obj in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            if (obj.CompareTag("Player"))
            {
                PlayerCarTransf = obj.transform;
                CancelInvoke("SearchForPlayerCar");
            }
        }
    }

    private void Get_MainCameraScript()
    {
        foreach (GameObject obj in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            if (obj.TryGetComponent(out MainCameraScript camScript)) 
            {
                MainCameraScript = camScript;
            }
        }

        if (MainCameraScript == null)
        {
            MainCameraScript = FindObjectOfType<MainCameraScript>();
        }
    }
}
