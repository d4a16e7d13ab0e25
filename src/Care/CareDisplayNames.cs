using System;
using JalviVan.Application.Models.Care;
using JalviVan.Domain;

namespace JalviVan.Application.Care;

/// <summary>
/// Display-only presentation of a session program's executable name.
/// </summary>
public static class CareDisplayNames
{
    /// <summary>
    /// Display-only: trims the name and strips a trailing ".exe"
    /// (case-insensitive), so a row reads "Sample" rather than "Sample.exe".
    /// A null or blank name yields an empty string.
    /// </summary>
    /// <param name="rawName">The observable name, or null when unavailable.</param>
    public static string For(string? rawName)
    {
        // Blank input, including whitespace-only, gives an empty string, never null.
        if (string.IsNullOrWhiteSpace(rawName))
        {
            return string.Empty;
        }
        var name = rawName.Trim();
        // Only one trailing ".exe" is removed after trimming; "a.exe.exe" becomes "a.exe", and a
        // name of just ".exe" becomes empty.
        return name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)
            ? name[..^4]
            : name;
    }
}
