/*
 * Holds one sample of CPU, memory and network figures; MaxCoreUsagePercent is NaN when the caller
 * does not supply it.
 */
namespace JalviVan.Application.Models.Monitoring;

public sealed record PerformanceSnapshot(
    double CpuUsagePercent,
    double MemoryUsedPercent,
    double MemoryTotalMB,
    double MemoryAvailableMB,
    double NetworkDownMbps,
    double NetworkUpMbps,
    double MaxCoreUsagePercent = double.NaN);
