/*
 * One disk's health readings; wear, temperature and power-on hours are nullable, and IsExternal
 * defaults to false.
 */
namespace JalviVan.Application.Models.Diagnostics;

public sealed record SmartDiskInfo(
    string Name,
    string MediaType,
    int SizeGB,
    DiskHealthLevel Level,
    string StatusText,
    int? WearPercent,
    int? TemperatureC,
    string Hover,
    bool IsExternal = false,
    long? PowerOnHours = null);
