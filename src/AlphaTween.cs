/*
 * Fades the renderer's material alpha up and down continuously.
 */
using UnityEngine;

public class AlphaTween : MonoBehaviour {

    Renderer m_Renderer;

    public float Speed = 10;

    void Awake()
    {
        m_Renderer = GetComponent<Renderer>();
    }
 
    void Update()
    {
        Color c = m_Renderer.material.GetColor("_Color");
        // With Speed 10 the alpha climbs from 0 to 1 in 0.1 seconds, then falls back.
        c.a = Mathf.PingPong(Speed * Time.time, 1);
        m_Renderer.material.SetColor("_Color", c);
    }
}
