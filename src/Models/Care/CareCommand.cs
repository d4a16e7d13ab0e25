using JalviVan.Domain.Enums;

namespace JalviVan.Application.Models.Care;

/// <summary>Something for care to do.</summary>
public sealed record CareCommand(
    CareCommandKind Kind,
    CareProcessId Target,
    JalviVan.Domain.Enums.CareTier Tier,
    CareRestoreReason Reason = CareRestoreReason.None);
