namespace JalviVan.Application.Care;

/// <summary>
/// Result of one Care action on a process; TargetGone means the process ended first.
/// </summary>
public enum CareHandOutcome
{
    Applied,
    AppliedPartially,
    Restored,
    Preserved,
    TargetGone,
    Failed,
    NoOp,
}
