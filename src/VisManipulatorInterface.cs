/// <summary>
/// Implemented by any VisController that can be updated based on controller changes
/// </summary>
public interface IVisModifierTarget
{
    /// <summary>
    /// Called when input controller data changes
    /// </summary>
    /// <param name="current">Current value</param>
    /// <param name="previous">Previous value</param>
    /// <param name="difference">Value difference (current - previous)</param>
    /// <param name="adjustedDifference">Value adjusted by ValueMethod</param>
    void OnValueUpdated(float current, float previous, float difference, float adjustedDifference);
}

/// <summary>
/// Handles value update events for implementors of the IVisModifierTarget interface
/// </summary>
/// <param name="current">Current value</param>
/// <param name="previous">Previous value</param>
/// <param name="difference">Value difference (current - previous)</param>
/// <param name="adjustedDifference">Value adjusted by ValueMethod</param>
public delegate void ValueUpdatedDelegate(float current, float previous, float difference, float adjustedDifference);
