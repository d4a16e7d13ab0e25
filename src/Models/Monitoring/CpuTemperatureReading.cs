namespace JalviVan.Application.Models.Monitoring;

/// <summary>CPU 封裝溫度快照（攝氏）。</summary>
public sealed record CpuTemperatureReading(double PackageCelsius);
