/// <summary>
/// Allows visualization components to track and reference a VisDataGroup
/// </summary>
public interface IVisDataGroupTarget
{
    /// <summary>
    /// The data grouping to be used as an input for this object
    /// </summary>
    VisDataGroup DataGroup { get; set; }

    /// <summary>
    /// The name of the data grouping as it was last known to the visualization component
    /// (can be used after the data grouping has been destroyed)
    /// </summary>
    string LastDataGroupName { get; }
}
