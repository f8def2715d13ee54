using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Meant to be hooked to UI button events; the scene name must be in the build settings.
/// </summary>
public class Cd_SceneSwitcher : MonoBehaviour
{
    //loadScene, but in public for button use only
    public void GoToScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
