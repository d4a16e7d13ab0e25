using JalviVan.Application.Abstractions;

namespace JalviVan.Application.Models.Diagnosis;

/// <summary>The outcome of one network speed test.</summary>
public sealed record SpeedTestResult(double PingMs, double DownloadMbps, double UploadMbps);

/// <summary>A progress report during a speed test: the phase running and how far it is, in percent.</summary>
public sealed record SpeedTestProgress(SpeedTestPhase Phase, double Percent);
