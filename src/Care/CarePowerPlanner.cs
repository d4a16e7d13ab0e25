/*
 * Adds no logic of its own: both methods pass their arguments through unchanged, so any change in
 * planning behaviour happens in the bridge.
 */
namespace JalviVan.Application.Care;

/// <summary>
/// Raw-power planner; the decisions are delegated to <c>OwlBridge.Current</c>.
/// </summary>
public static class CarePowerPlanner
{
    /// <summary>
    /// Used by ApplyAsync with the live values, the optimal pairs in order, and the keys already
    /// owned.
    /// </summary>
    public static IReadOnlyList<CarePowerOwnership> PlanApply(
        IReadOnlyDictionary<string, string> current,
        IReadOnlyList<KeyValuePair<string, string>> optimalInOrder,
        IReadOnlySet<string> alreadyOwned) =>
        OwlBridge.Current.PlanPowerApply(current, optimalInOrder, alreadyOwned);

    /// <summary>
    /// Used by RestoreAsync; keys left out of the result are released.
    /// </summary>
    public static IReadOnlyList<KeyValuePair<string, string>> PlanRestore(
        IReadOnlyList<CarePowerOwnership> owned,
        IReadOnlyDictionary<string, string> current) =>
        OwlBridge.Current.PlanPowerRestore(owned, current);
}
