/*
 * Sets DisableInput on any PaddleVelocityNet while its collider is inside this trigger, and clears
 * it on exit.
 */
using UnityEngine;

public class DisablePaddleZone : MonoBehaviour
{
    private void OnTriggerEnter(Collider col)
    {
        PaddleVelocityNet v = col.GetComponent<PaddleVelocityNet>();
        if (v != null)
        {
            v.DisableInput = true;
        }
    }

    private void OnTriggerExit(Collider col)
    {
        PaddleVelocityNet v = col.GetComponent<PaddleVelocityNet>();
        if (v != null)
        {
            v.DisableInput = false;
        }
    }
}
