using UnityEngine;

/// <summary>
/// Marks the root of the out-of-game (lobby and menu) objects; GameManager keeps a reference to it
/// and nothing calls into it.
/// </summary>
public class OutGame : MonoBehaviour
{
}
