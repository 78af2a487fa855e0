/*
 * Each time the component is enabled, it reads the active scene's name and switches on only the
 * shadow-receiver object for that scene, switching off the other two. A scene matching none of the
 * three names leaves all three objects as they were.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CarMeshShadReceiverManager : MonoBehaviour
{
    public GameObject map1_MeshShadowReceiver;
    public GameObject map2_MeshShadowReceiver;
    public GameObject map3_MeshShadowReceiver;

    string sceneName;

    void OnEnable()
    {
        sceneName = SceneManager.GetActiveScene().name;

        // The checks are independent ifs, not else-ifs, so every name is compared.
        if (sceneName == GameProperties.Scene1_Name)
        {
            map1_MeshShadowReceiver.SetActive(true);
            map2_MeshShadowReceiver.SetActive(false);
            map3_MeshShadowReceiver.SetActive(false);
        }
        if (sceneName == GameProperties.Scene2_Name)
        {
            map1_MeshShadowReceiver.SetActive(false);
            map2_MeshShadowReceiver.SetActive(true);
            map3_MeshShadowReceiver.SetActive(false);
        }
        if (sceneName == GameProperties.Scene3_Name)
        {
            map1_MeshShadowReceiver.SetActive(false);
            map2_MeshShadowReceiver.SetActive(false);
            map3_MeshShadowReceiver.SetActive(true);
        }       
    }
}
