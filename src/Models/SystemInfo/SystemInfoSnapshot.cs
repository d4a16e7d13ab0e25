namespace JalviVan.Application.Models.SystemInfo;

/// <summary>系統資訊彙總內容。</summary>
public sealed record SystemInfoSnapshot(
    string Overview,
    string Cpu,
    string Board,
    string Memory,
    string Gpu,
    string Drivers,
    string Storage);
