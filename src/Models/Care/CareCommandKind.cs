/*
 * Care commands either apply or restore; CareRestoreReason lists why a restore happened, or None.
 */
namespace JalviVan.Application.Models.Care;

public enum CareCommandKind
{
    Apply,

    Restore,
}

public enum CareRestoreReason
{
    None,
    Calmed,
    ExemptSignal,
    TierChanged,
    SessionEnd,
    TargetGone,
    Family,
}
