using UnityEngine;

/// <summary>
/// Marks the root of the in-game objects; GameManager keeps a reference to it and nothing calls
/// into it.
/// </summary>
public class InGame : MonoBehaviour
{
}
