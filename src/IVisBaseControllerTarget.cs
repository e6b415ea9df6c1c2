/// <summary>
/// Allows visualization components to track and reference a VisBaseController
/// </summary>
public interface IVisBaseControllerTarget
{
    /// <summary>
    /// The controller linked with this visualization component
    /// </summary>
    VisBaseController Controller { get; set; }

    /// <summary>
    /// The name of the controller as it was last known to the visualization component
    /// (can be used after the controller has been destroyed)
    /// </summary>
    string LastControllerName { get; }
}
