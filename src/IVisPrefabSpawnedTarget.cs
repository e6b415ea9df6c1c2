/// <summary>
/// Implemented by any VisController that can be updated based on controller changes
/// </summary>
public interface IVisPrefabSpawnedTarget
{
    /// <summary>
    /// Called when input controller data changes
    /// </summary>
    /// <param name="current">Current value</param>
    /// <param name="previous">Previous value</param>
    /// <param name="difference">Value difference (current - previous)</param>
    /// <param name="adjustedDifference">Value adjusted by ValueMethod</param>
    void OnSpawned(float current, float previous, float difference, float adjustedDifference);
}
