/*
 * Identifies the left or right hand, backed by int, with Left as 0.
 */
using UnityEngine;

namespace OvrTouch.Controllers
{
    public enum HandednessId : int
    {
        Left,
        Right
    }

}
