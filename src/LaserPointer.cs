using UnityEngine;

/// <summary>
/// Pointer on a controller: raycasts forward every frame, reports when the pointed-at transform
/// changes, and reports a trigger press while something is pointed at. RaycastSelectables hit by
/// the pointer are hovered and selected through it.
/// </summary>
public class LaserPointer : MonoBehaviour
{
    public struct PointerEventArgs
    {
        public Transform target;
    }

    public delegate void PointerEventHandler(object sender, PointerEventArgs e);
    public delegate void TriggerClickedEventHandler(object sender, Transform target);

    public event PointerEventHandler PointerIn;
    public event PointerEventHandler PointerOut;
    public event TriggerClickedEventHandler TriggerClicked;

    private const float MAX_DISTANCE = 100f;

    private SteamVR_TrackedObject m_TrackedObject;
    private Transform m_Target;

    void Awake()
    {
        m_TrackedObject = GetComponentInParent<SteamVR_TrackedObject>();
    }

    void Update()
    {
        Transform target = null;
        RaycastHit hit;
        if (Physics.Raycast(transform.position, transform.forward, out hit, MAX_DISTANCE))
        {
            target = hit.transform;
        }

        if (target != m_Target)
        {
            SetTarget(target);
        }

        if (m_Target != null && m_TrackedObject != null &&
            SteamVR_Controller.Input((int)m_TrackedObject.index).GetPressDown(SteamVR_Controller.ButtonMask.Trigger))
        {
            // A click that hides this pointer clears m_Target, so the clicked target is kept.
            Transform clicked = m_Target;
            if (TriggerClicked != null)
            {
                TriggerClicked(this, clicked);
            }

            RaycastSelectable selectable = clicked.GetComponent<RaycastSelectable>();
            if (selectable)
            {
                selectable.OnSelect();
            }
        }
    }

    /// <summary>
    /// A hidden pointer lets go of its target, so the button it pointed at gets its pointer-out.
    /// </summary>
    void OnDisable()
    {
        SetTarget(null);
    }

    private void SetTarget(Transform target)
    {
        PointerEventArgs args = new PointerEventArgs();

        if (m_Target != null && PointerOut != null)
        {
            args.target = m_Target;
            PointerOut(this, args);
        }

        m_Target = target;

        if (m_Target != null)
        {
            if (PointerIn != null)
            {
                args.target = m_Target;
                PointerIn(this, args);
            }

            RaycastSelectable selectable = m_Target.GetComponent<RaycastSelectable>();
            if (selectable)
            {
                selectable.OnHover();
            }
        }
    }
}
