using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the scene at the end of the frame; callers may ask every frame until it does.
/// </summary>
public class SceneTransitionManager : Singleton<SceneTransitionManager>
{
    public void LoadScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }
}
