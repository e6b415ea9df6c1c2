/*
 * Exposes the serialized paddle reference through a read-only property.
 */
using UnityEngine;

public class PongController : MonoBehaviour
{
	[SerializeField] private PongPaddle m_Paddle;

    public PongPaddle Paddle
    {
        get { return m_Paddle; }
    }
}
