/*
 * Checks for updates against the caller-supplied current version, and opens a download page.
 */
using JalviVan.Application.Models.SystemInfo;

namespace JalviVan.Application.Abstractions;

public interface IUpdateService
{
    Task<UpdateCheckResult> CheckForUpdatesAsync(
        string currentVersion,
        CancellationToken cancellationToken = default);

    Task OpenDownloadPageAsync(CancellationToken cancellationToken = default);
}
