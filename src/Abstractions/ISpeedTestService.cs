/*
 * Runs one speed test, optionally reporting progress, and names its three phases: ping, download
 * and upload.
 */
using JalviVan.Application.Models.Diagnosis;

namespace JalviVan.Application.Abstractions;

public interface ISpeedTestService
{
    Task<SpeedTestResult> RunAsync(IProgress<SpeedTestProgress>? progress = null, CancellationToken ct = default);
}

public enum SpeedTestPhase
{
    Ping,
    Download,
    Upload,
}
