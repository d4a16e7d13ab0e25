using System.IO;
using JalviVan.Domain.Enums;

namespace JalviVan.Application.Models.Care;

/// <summary>
/// A program Care looks after.
/// </summary>
public sealed record CareAppEntry(string Path, string Name, string? MatchName = null)
{
    /// <summary>
    /// What to look for on a running machine: the configured match name when one is set,
    /// otherwise the file name of the executable path, trimmed and lower-cased.
    /// </summary>
    public string EffectiveMatchName =>
        (string.IsNullOrWhiteSpace(MatchName) ? System.IO.Path.GetFileName(Path) : MatchName)
            .Trim()
            .ToLowerInvariant();
}
