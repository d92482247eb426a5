/*
 * In Start, makes the named loaded scene the active scene, so newly created objects go into it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneForceSetActive : MonoBehaviour
{
    public string sceneName;

    public void Start()
    {
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
    }
}
