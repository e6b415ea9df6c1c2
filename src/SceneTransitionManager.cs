using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Fades out, then loads the scene. Calls made while a transition runs are ignored, so callers
/// may ask every frame.
/// </summary>
public class SceneTransitionManager : Singleton<SceneTransitionManager>
{
    private const float FADE_DURATION = 0.5f;

    /// <summary>
    /// Optional renderer in front of the view whose "_Color" alpha goes from 0 to 1.
    /// </summary>
    [SerializeField]
    private Renderer m_Fader;

    private bool m_Loading = false;

    public void LoadScene(string scene)
    {
        if (m_Loading)
        {
            return;
        }

        m_Loading = true;
        StartCoroutine(CoLoadScene(scene));
    }

    private IEnumerator CoLoadScene(string scene)
    {
        float elapsed = 0f;
        while (elapsed < FADE_DURATION)
        {
            elapsed += Time.deltaTime;
            if (m_Fader != null)
            {
                Color c = m_Fader.material.GetColor("_Color");
                c.a = Mathf.Clamp01(elapsed / FADE_DURATION);
                m_Fader.material.SetColor("_Color", c);
            }
            yield return null;
        }

        SceneManager.LoadScene(scene);
    }
}
