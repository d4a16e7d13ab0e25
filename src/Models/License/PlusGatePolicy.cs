namespace JalviVan.Application.Models.License;

/// <summary>
/// The single sanctioned place where owl-OFF vs owl-ON interacts with license state (DEC-349d).
/// No other class in the app compares the two.
///
/// Plus locked means NO semantic job at all (knowledge and journal both) while owl-ON.
/// </summary>
public static class PlusGatePolicy
{
    /// <summary>
    /// May the app handoff a crashed session's evidence group / write journal prose?
    /// False while locked, even with owl-ON.
    /// </summary>
    public static bool MayCollectJournal(bool owlEnabled, PlusAccess access) =>
        owlEnabled && access.IsUnlocked;

    /// <summary>
    /// May a care SESSION start or stay open?
    /// </summary>
    public static bool MayStartCareSession(PlusAccess access) =>
        access.IsUnlocked;
}
