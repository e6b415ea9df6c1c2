/*
 * Makes an object act as a button for laser pointers or the mouse. Update subscribes its three
 * handlers to the LaserPointer events it finds, and OnDestroy removes them. Each handler acts only
 * while the object is active and the event targets this transform. It then plays the matching
 * animation, raises the C# event, plays a sound on hover or click, and invokes the UnityEvent.
 * Mouse enter, exit and down reuse the same handlers with this transform as target.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class VRButton : MonoBehaviour
{

    /// <summary>
    /// Serializable UnityEvent types, so listeners can be wired in the Inspector. Each passes this
    /// button as its argument.
    /// </summary>
    [Serializable]
    public class TriggerClickedEvent : UnityEvent<object> { }
    [Serializable]
    public class PointerInEvent : UnityEvent<object> { }
    [Serializable]
    public class PointerOutEvent : UnityEvent<object> { }

    public delegate void VRTriggerClickedEventHandler(object sender);
    public delegate void VRPointerInEventHandler(object sender);
    public delegate void VRPointerOutEventHandler(object sender);

    public event VRPointerInEventHandler VRPointerIn;
    public event VRPointerInEventHandler VRPointerOut;
    public event VRTriggerClickedEventHandler VRTriggerClicked;

    public string ClickAnimation;
    public string PointerInAnimation;
    public string PointerOutAnimation;

    private Animation m_Animation;

    [SerializeField]
    private AudioClip m_OnHoverSFX;
    [SerializeField]
    private AudioClip m_OnClickSFX;

    /// <summary>
    /// Starts empty so the first Update subscribes. An empty array also means subscribing again on
    /// the next frame.
    /// </summary>
    private LaserPointer[] m_LaserPointers = new LaserPointer[0];

    public PointerInEvent UnityPointerIn = new PointerInEvent();
    public PointerOutEvent UnityPointerOut = new PointerOutEvent();
    public TriggerClickedEvent UnityTriggerClicked = new TriggerClickedEvent();

    // Use this for initialization
    void Start()
    {
        m_Animation = GetComponent<Animation>();
    }

    // Update is called once per frame
    void Update()
    {
        // With no pointers found, the search repeats every frame until at least one appears.
        if (m_LaserPointers.Length == 0)
        {
            m_LaserPointers = FindObjectsOfType<LaserPointer>();
            foreach (LaserPointer lp in m_LaserPointers)
            {
                lp.PointerIn += PointerInHandler;
                lp.PointerOut += PointerOutHandler;
                lp.TriggerClicked += TriggerClickedHandler;
            }
        }
        else if (m_LaserPointers.Length == 1)
        {
            // If one pointer was found and a second now exists, all subscriptions are dropped so
            // the next frame subscribes to both together. If two or more were found at first, no
            // further search happens.
            LaserPointer[] lps = FindObjectsOfType<LaserPointer>();
            if (lps.Length == 2)
            {
                //another controller has entered, unsubscribe and reset to initial state
                foreach (LaserPointer lp in m_LaserPointers)
                {
                    lp.PointerIn -= PointerInHandler;
                    lp.PointerOut -= PointerOutHandler;
                    lp.TriggerClicked -= TriggerClickedHandler;
                }
                m_LaserPointers = new LaserPointer[0];
            }
        }
    }

    void OnDestroy()
    {
        // Unsubscribing here stops live pointers from calling handlers on a destroyed button.
        foreach (LaserPointer lp in m_LaserPointers)
        {
            lp.PointerIn -= PointerInHandler;
            lp.PointerOut -= PointerOutHandler;
            lp.TriggerClicked -= TriggerClickedHandler;
        }
    }

    private void TriggerClickedHandler(object sender, Transform target)
    {
        // Every subscribed button receives every pointer event, so the active check and target
        // comparison pick out the button actually hit.
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        if (target == this.transform)
        {
            // Animations play only when a name is set, so a button without animation names never
            // touches m_Animation.
            if (!string.IsNullOrEmpty(ClickAnimation))
            {
                m_Animation.Play(ClickAnimation);
            }
            if (VRTriggerClicked != null)
            {
                VRTriggerClicked(this);
            }

            if (m_OnClickSFX)
            {
                Singleton<AudioManager>.I.PlaySFX(m_OnClickSFX);
            }

            UnityTriggerClicked.Invoke(this);
        }
    }

    private void PointerInHandler(object sender, LaserPointer.PointerEventArgs e)
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        if (e.target == this.transform)
        {
            if (!string.IsNullOrEmpty(PointerInAnimation))
            {
                m_Animation.Play(PointerInAnimation);
            }
            if (VRPointerIn != null)
            {
                VRPointerIn(this);
            }

            if (m_OnHoverSFX)
            {
                Singleton<AudioManager>.I.PlaySFX(m_OnHoverSFX);
            }

            UnityPointerIn.Invoke(this);
        }
    }

    /// <summary>
    /// Pointer out plays no sound, unlike pointer in and click.
    /// </summary>
    private void PointerOutHandler(object sender, LaserPointer.PointerEventArgs e)
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        if (e.target == this.transform)
        {
            if (!string.IsNullOrEmpty(PointerOutAnimation))
            {
                m_Animation.Play(PointerOutAnimation);
            }
            if (VRPointerOut != null)
            {
                VRPointerOut(this);
            }

            UnityPointerOut.Invoke(this);
        }
    }

    private void OnMouseDown()
    {
        TriggerClickedHandler(this, this.transform);
    }

    private void OnMouseEnter()
    {
        // A new args object targeting this transform passes the target check in PointerInHandler.
        LaserPointer.PointerEventArgs args = new LaserPointer.PointerEventArgs();
        args.target = this.transform;
        PointerInHandler(this, args);
    }

    private void OnMouseExit()
    {
        LaserPointer.PointerEventArgs args = new LaserPointer.PointerEventArgs();
        args.target = this.transform;
        PointerOutHandler(this, args);
    }
}
