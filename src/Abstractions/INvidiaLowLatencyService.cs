/*
 * Defines three low-latency modes and a service that reports support, reads the current mode and
 * sets one.
 */
namespace JalviVan.Application.Abstractions;

public enum LowLatencyMode
{
    Off,
    On,
    Ultra,
}

public interface INvidiaLowLatencyService
{
    bool IsSupported();
    Task<LowLatencyMode> GetModeAsync(CancellationToken cancellationToken = default);
    Task SetModeAsync(LowLatencyMode mode, CancellationToken cancellationToken = default);
}
