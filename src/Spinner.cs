/*
 * Spins the object about its local up axis while Spin is set, and otherwise eases it back to its
 * Awake rotation.
 */
using UnityEngine;

public class Spinner : MonoBehaviour
{
    public bool Spin = false;

    public float Speed = 90.0f;
    private float m_ReturnDamp = 0.25f;

    private Quaternion m_StartRot;

    void Awake()
    {
        m_StartRot = transform.rotation;
    }

    void Update()
    {
        if (Spin)
        {
            transform.Rotate(Vector3.up * Speed * Time.deltaTime);
        }
        else
        {
            // The per-frame factor is Speed times deltaTime times 0.25, about 0.37 at 90 and 60
            // fps, so the return slows near the start.
            transform.rotation = Quaternion.Lerp(transform.rotation, m_StartRot, Speed * Time.deltaTime * m_ReturnDamp);
        }
    }
}
