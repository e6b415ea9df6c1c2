/*
 * Applies a configurable gravity to the physics engine when the scene starts.
 */
namespace OvrTouch.Services
{
    using UnityEngine;

    public class PhysicsSettings : MonoBehaviour
    {
        [SerializeField]
        private Vector3 m_gravity = new Vector3(0f, -6.8f, 0f);

        private void Start()
        {
            Physics.gravity = m_gravity;
            // Default magnitude 6.8 times 0.15 gives 1.02; weaker gravity floors at 1.
            Physics.bounceThreshold = Mathf.Max(1f, m_gravity.magnitude * 0.15f);
        }
    }
}
