/*
 * Reads the current process scheduling mode and applies either Programs or BackgroundServices;
 * Custom can be read back but has no apply method.
 */
namespace JalviVan.Application.Abstractions;

public enum ProcessSchedulingMode
{
    Custom,
    Programs,
    BackgroundServices,
}

public interface IProcessSchedulingService
{
    Task<ProcessSchedulingMode> GetModeAsync(CancellationToken cancellationToken = default);

    Task ApplyProgramsAsync(CancellationToken cancellationToken = default);
    Task ApplyBackgroundServicesAsync(CancellationToken cancellationToken = default);
}
