/*
 * Groups disk health entries alongside separate caution and danger tallies.
 */
namespace JalviVan.Application.Models.Diagnostics;

public sealed record SmartHealthReport(
    IReadOnlyList<SmartDiskInfo> Disks,
    int CautionCount,
    int DangerCount);
