namespace JalviVan.Application.Models.Monitoring;

/// <summary>單顆顯示卡負載快照。</summary>
public sealed record GpuLoadReading(
    string Id,
    string Name,
    double LoadPercent,
    double VramUsedMB,
    double VramTotalMB);
