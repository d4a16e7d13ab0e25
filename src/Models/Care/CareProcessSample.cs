namespace JalviVan.Application.Models.Care;

/// <summary>Live telemetry for one process at one sampling tick.</summary>
public sealed record CareProcessSample(
    CareProcessId Id,
    string Name,
    string Path,
    double CpuPercent,
    bool IsSystem,
    int MaxThreadPriority = 0,
    int BasePriority = 0,
    bool IsForeground = false,
    bool HasWindow = false,
    int ParentPid = 0);
