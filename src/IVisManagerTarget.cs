/// <summary>
/// Allows visualization components to track and reference a VisManager
/// </summary>
public interface IVisManagerTarget
{
    /// <summary>
    /// The manager linked with this visualization component
    /// </summary>
    VisManager Manager { get; set; }

    /// <summary>
    /// The name of the manager as it was last known to the visualization component
    /// (can be used after the manager has been destroyed)
    /// </summary>
    string LastManagerName { get; }
}
