namespace JalviVan.Domain.Enums;

/// <summary>
/// Why Care touches a process. <see cref="Priority"/> and <see cref="Suppress"/> are the feed's names for
/// <see cref="Important"/> and <see cref="Lesser"/>.
/// </summary>
public enum CareTier
{
    /// <summary>The foreground app Care raises on its own while the pool is contended.</summary>
    Critical,

    /// <summary>A designated important app, raised.</summary>
    Important,

    /// <summary>A designated less important app, lowered.</summary>
    Lesser,

    Priority = Important,
    Suppress = Lesser,
}
