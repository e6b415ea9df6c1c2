// Stand-in for the Oculus Touch sample's Grabbable component (a message field type only).
using UnityEngine;

namespace OvrTouch.Hands
{
    public class Grabbable : MonoBehaviour
    {
    }
}
