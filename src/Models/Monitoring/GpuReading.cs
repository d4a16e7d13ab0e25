/*
 * Pairs one GPU temperature reading with one GPU load reading.
 */
namespace JalviVan.Application.Models.Monitoring;

public sealed record GpuReading(GpuTemperatureReading Temperature, GpuLoadReading Load);
