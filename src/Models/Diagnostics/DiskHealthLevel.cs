namespace JalviVan.Application.Models.Diagnostics;

/// <summary>
/// Verdict for one disk.
/// </summary>
public enum DiskHealthLevel
{
    /// <summary>
    /// Unknown means the disk could not be judged.
    /// </summary>
    Unknown,
    Good,
    Caution,
    Danger,
}
