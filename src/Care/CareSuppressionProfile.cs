using JalviVan.Application.Models.Care;
using JalviVan.Domain.Enums;

namespace JalviVan.Application.Care;

/// <summary>
/// The state Care writes for a tier; the decision is delegated to <c>OwlBridge.Current</c>.
/// </summary>
public static class CareSuppressionProfile
{
    /// <summary>The state to write, or null when the process is already there.</summary>
    public static CareProcessState? Target(CareTier tier, CareProcessState baseline, bool onAcPower) =>
        OwlBridge.Current.SuppressionTarget(tier, baseline, onAcPower);
}
