/*
 * Per-module latency in microseconds: maximum, average and total, plus event count.
 */
namespace JalviVan.Application.Models.Diagnostics;

public sealed record ModuleLatencyStat(
    string ModuleName,
    string FriendlyName,
    double MaxMicroseconds,
    double AvgMicroseconds,
    long EventCount,
    double TotalMicroseconds);
