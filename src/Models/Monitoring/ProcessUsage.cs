namespace JalviVan.Application.Models.Monitoring;

/// <summary>One process's current CPU + memory usage (an Activity Monitor row).</summary>
public sealed record ProcessUsage(
    int Pid, string Name, double CpuPercent, long WorkingSetBytes, bool IsApp,
    bool IsSystem, string ImagePath, long CreationTimeTicks = 0, int MaxThreadPriority = 0,
    int BasePriority = 0, int ParentPid = 0, bool IsForeground = false,
    int ThreadCount = 0, int HandleCount = 0);
