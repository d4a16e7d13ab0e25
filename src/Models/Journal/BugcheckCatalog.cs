namespace JalviVan.Application.Models.Journal;

/// <summary>Localized owl-side meaning of one documented Windows stop code.</summary>
public sealed record BugcheckInfo(string Family, string Sentence, string FamilyEn, string SentenceEn);

/// <summary>
/// Bugcheck code → owl's sentence(s), resolved through OwlBridge (no hardcoded strings here).
/// NOT a quote list — never imply Microsoft said any of this.
/// </summary>
public static class BugcheckCatalog
{
    /// <param name="stopCode">Canonical 0x%08X hex string as recorded on EvidenceGroup.BugcheckCode.</param>
    public static BugcheckInfo? Resolve(string stopCode) =>
        OwlBridge.Current.ResolveBugcheck(stopCode);
}
