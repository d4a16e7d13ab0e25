/*
 * Holds one temperature value in Celsius with its sensor identifier and name.
 */
namespace JalviVan.Application.Models.Monitoring;

public sealed record GpuTemperatureReading(string Id, string Name, double Celsius);
