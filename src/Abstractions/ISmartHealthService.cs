using JalviVan.Application.Models.Diagnostics;

namespace JalviVan.Application.Abstractions;

/// <summary>
/// Reads SMART health attributes for every physical disk.
/// </summary>
public interface ISmartHealthService
{
    /// <summary>
    /// One scan covers every physical disk and returns them together in a single report.
    /// </summary>
    Task<SmartHealthReport> ScanAsync(CancellationToken cancellationToken = default);
}
