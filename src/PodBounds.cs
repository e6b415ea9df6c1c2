/*
 * Limits a camera to the Pod and Paddle layers while it is outside a box's bounds, and restores
 * its earlier culling mask when it comes back in.
 */
using UnityEngine;

public class PodBounds : MonoBehaviour
{
    private Camera m_Camera;
    public BoxCollider Bounds;
    private Bounds m_Bounds;
    private bool outBounds;
    private int m_PreviousLayers = 1;

    void Awake()
    {
        m_Camera = GetComponent<Camera>();

        // With no collider assigned, the first BoxCollider on this object or a parent is used. Its
        // bounds are copied once here, so later moves of the collider are ignored.
        if (Bounds == null)
            m_Bounds = GetComponentInParent<BoxCollider>().bounds;
        else
            m_Bounds = Bounds.bounds;

        m_PreviousLayers = m_Camera.cullingMask;
    }

    void Update()
    {
        if (m_Bounds.Contains(transform.position) && outBounds == false)
        {
            // Inside the box the mask is saved every frame, so changes made there are restored
            // after a trip outside.
            m_PreviousLayers = m_Camera.cullingMask;
        }
        else if (m_Bounds.Contains(transform.position) && outBounds == true)
        {
            outBounds = false;

            m_Camera.cullingMask = m_PreviousLayers;
        }
        else
        {
            outBounds = true;

            m_Camera.cullingMask = 1 << LayerMask.NameToLayer("Pod");// Only pod.
            m_Camera.cullingMask |= 1 << LayerMask.NameToLayer("Paddle");// Also include paddles
        }
    }
}
