using UnityEngine;

/// <summary>
/// The player's avatar body. UpdateTransform puts it at the head and turns it with the head's
/// yaw only, so the body stays upright.
/// </summary>
public class Character : MonoBehaviour
{
    [SerializeField]
    private Transform m_Head;

    public void UpdateTransform()
    {
        transform.position = m_Head.position;
        transform.rotation = Quaternion.Euler(0, m_Head.eulerAngles.y, 0);
    }
}
