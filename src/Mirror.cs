using UnityEngine;

/// <summary>
/// Copies the target's world position and rotation each frame after Update.
/// </summary>
public class Mirror : MonoBehaviour
{
    public Transform Target;

    // LateUpdate is a bad time to try mirror using velocity, because BallMover.cs Net.Serialise transmitted from Update() will have 1-frame lag
    void LateUpdate()
    {
        if (Target != null)
        {
            transform.position = Target.position;
            transform.rotation = Target.rotation;
        }
    }
}
