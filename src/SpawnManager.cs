using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawn points of the loaded stage, set by Stage on load.
/// </summary>
[Serializable]
public class SpawnManager
{
    public List<Transform> SpawnPoints = new List<Transform>();
}
