using UnityEngine;

/// <summary>
/// Gives other scripts access to the paddle set in the inspector.
/// </summary>
public class PongController : MonoBehaviour
{
	[SerializeField] private Paddle m_Paddle;

    public Paddle Paddle
    {
        get { return m_Paddle; }
    }
}
