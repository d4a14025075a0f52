namespace VelsaNex.Core.Models;

/// <summary>
/// Represents the priority of a download queue item.
/// </summary>
public enum QueuePriority
{
    /// <summary>Lower priority downloads.</summary>
    Low = 0,

    /// <summary>Normal priority downloads (default).</summary>
    Normal = 1,

    /// <summary>High priority downloads, processed before lower priority ones.</summary>
    High = 2
}
