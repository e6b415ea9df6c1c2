/*
 * Message names for the start and end of a grab, with the sending Grabbable as payload.
 */
using UnityEngine;

namespace OvrTouch.Hands
{
    public struct GrabbableGrabMsg
    {
        public const string MsgNameGrabBegin = "OnGrabBegin";
        public const string MsgNameGrabEnd = "OnGrabEnd";

        // Parameters
        public Grabbable Sender;
    }
}
