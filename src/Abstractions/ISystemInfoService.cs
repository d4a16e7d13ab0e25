/*
 * Returns all system information as one snapshot; forceRefresh defaults to false.
 */
using JalviVan.Application.Models.SystemInfo;

namespace JalviVan.Application.Abstractions;

public interface ISystemInfoService
{
    Task<SystemInfoSnapshot> GetAllAsync(
        bool forceRefresh = false,
        CancellationToken cancellationToken = default);
}
