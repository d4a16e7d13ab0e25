/*
 * Reports whether GPU power mode control is supported, and reads or sets the GpuPowerMode
 * asynchronously.
 */
using JalviVan.Application.Models.Diagnosis;

namespace JalviVan.Application.Abstractions;

public interface INvidiaPowerManagementService
{
    bool IsSupported();
    Task<GpuPowerMode> GetModeAsync(CancellationToken cancellationToken = default);
    Task SetModeAsync(GpuPowerMode mode, CancellationToken cancellationToken = default);
}
