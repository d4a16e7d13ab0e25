using JalviVan.Application.Models.Care;

namespace JalviVan.Application.Care;

/// <summary>
/// The "unknown state = no write" guard; the decision is delegated to
/// <c>OwlBridge.Current</c>.
/// </summary>
public static class CareRestoreGuard
{
    /// <summary>
    /// Plan for the NEXT Care restore write over an adopted ownership.
    /// Returns null = no safe write.
    /// </summary>
    public static CareProcessState? Plan(
        CareProcessState baseline,
        CareProcessState applied,
        CareProcessState currentObserved) =>
        OwlBridge.Current.RestorePlan(baseline, applied, currentObserved);
}
