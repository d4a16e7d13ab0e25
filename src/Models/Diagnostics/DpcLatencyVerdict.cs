namespace JalviVan.Application.Models.Diagnostics;

/// <summary>
/// The app's own four-level judgment. Microsoft publishes no official scale for
/// DPC latency; this must be described to the user as the app's own, never as
/// an OS verdict.
/// </summary>
public enum DpcLatencyVerdict
{
    /// <summary>
    /// Ordered from lowest to highest latency.
    /// </summary>
    Safe,
    Caution,
    Danger,
    Critical,
}
