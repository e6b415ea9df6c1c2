// Stand-in for Unity's UNET NetworkStartPosition: a place where the lobby puts game players, handed
// out in turn (the round-robin spawn method), in the scene's order.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkStartPosition : MonoBehaviour
    {
        internal static readonly List<Transform> s_Positions = new List<Transform>();
        static int s_Next;

        void Awake() { s_Positions.Add(transform); }
        void OnDestroy() { s_Positions.Remove(transform); }

        internal static Transform Next()
        {
            s_Positions.RemoveAll(t => t == null);
            if (s_Positions.Count == 0)
                return null;
            s_Next %= s_Positions.Count;
            return s_Positions[s_Next++];
        }

        internal static void Reset() { s_Positions.Clear(); s_Next = 0; }
    }
}
