/*
 * Point-in-time record of session state, pool load, core counts and the process list; P-core
 * figures stay null unless supplied.
 */
namespace JalviVan.Application.Models.Care;

public sealed record CareSnapshot(
    DateTimeOffset TimeUtc,
    bool SessionActive,
    int PhysicalCoreCount,
    double PoolLoadPercent,
    int PoolCoreCount,
    IReadOnlyList<CareProcess> Processes,
    double? PCoreLoadPercent = null,
    int? PCoreCount = null);
