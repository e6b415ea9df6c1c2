using UnityEngine;

/// <summary>
/// Spawns the prefab at attachPoint on trigger touch and holds it with a FixedJoint. On release, it
/// throws it with the controller's velocity.
/// </summary>
[RequireComponent(typeof(SteamVR_TrackedObject))]
public class SteamVR_TestThrow : MonoBehaviour
{
    public GameObject prefab;
    public Rigidbody attachPoint;

    SteamVR_TrackedObject trackedObj;
    FixedJoint joint;

    void Awake()
    {
        trackedObj = GetComponent<SteamVR_TrackedObject>();
    }

    void FixedUpdate()
    {
        var device = SteamVR_Controller.Input((int)trackedObj.index);

        // Only one object is held at a time: a new one spawns only when no joint exists.
        if (joint == null && device.GetTouchDown(SteamVR_Controller.ButtonMask.Trigger))
        {
            var go = GameObject.Instantiate(prefab);
            go.transform.position = attachPoint.transform.position;

            // FixedJoint brings in a Rigidbody if the prefab lacks one, and the release code reads
            // that Rigidbody.
            joint = go.AddComponent<FixedJoint>();
            joint.connectedBody = attachPoint;
        }
        else if (joint != null && device.GetTouchUp(SteamVR_Controller.ButtonMask.Trigger))
        {
            var go = joint.gameObject;
            var rigidbody = go.GetComponent<Rigidbody>();
            // The joint is removed right away so the velocities set below act on a free body.
            // Thrown objects are destroyed 15 s later.
            Object.DestroyImmediate(joint);
            joint = null;
            Destroy(go, 15.0f);

            // We should probably apply the offset between trackedObj.transform.position
            // and device.transform.pos to insert into the physics sim at the correct
            // location, however, we would then want to predict ahead the visual representation
            // by the same amount we are predicting our render poses.

            var origin = trackedObj.origin ? trackedObj.origin : trackedObj.transform.parent;
            // Device velocities are in tracking space. Transforming them by the origin puts them
            // into world space.
            if (origin != null)
            {
                rigidbody.velocity = origin.TransformVector(device.velocity);
                rigidbody.angularVelocity = origin.TransformVector(device.angularVelocity);
            }
            else
            {
                rigidbody.velocity = device.velocity;
                rigidbody.angularVelocity = device.angularVelocity;
            }

            // Sets the spin limit to the release spin, so the throw keeps that spin rather than
            // the default limit.
            rigidbody.maxAngularVelocity = rigidbody.angularVelocity.magnitude;
        }
    }
}
