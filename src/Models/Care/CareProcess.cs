/*
 * Immutable per-process record of care tier and CPU percent, with three flags that default to
 * false.
 */
using JalviVan.Domain.Enums;

namespace JalviVan.Application.Models.Care;

public sealed record CareProcess(
    CareProcessId Id,
    string Name,
    CareTier Tier,
    double CpuPercent,
    bool Protected = false,
    bool AutoExempt = false,
    bool FamilyExempt = false);
