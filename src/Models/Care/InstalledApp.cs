namespace JalviVan.Application.Models.Care;

/// <summary>
/// Represents an app currently installed or discoverable on the machine.
/// </summary>
/// <param name="Name">Display name shown to the user.</param>
/// <param name="ExePath">Full path to the executable.</param>
/// <param name="IsSystem">True when the app ships with the operating system.</param>
/// <param name="MatchName">Optional raw string used for matching the app.</param>
public sealed record InstalledApp(
    string Name,
    string ExePath,
    bool IsSystem,
    string? MatchName = null);
