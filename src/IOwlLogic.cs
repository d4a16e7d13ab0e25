/*
 * Declares the surface through which the library's journal, diagnostics, gear and Care analyses
 * reach the owl logic, so the installed implementation decides their results. Journal methods take
 * the entry list plus a "now". Care methods build a snapshot, judge its gates, create an engine,
 * and plan process and power changes together with their restores.
 */
using JalviVan.Application.Care;
using JalviVan.Application.Models.Care;
using JalviVan.Application.Models.Diagnostics;
using JalviVan.Application.Models.Gear;
using JalviVan.Application.Models.Journal;
using JalviVan.Domain.Enums;

namespace JalviVan.Application;

/// <summary>
/// The owl logic behind every analysis of the library; <see cref="NativeOwlLogic"/> forwards it to the native core.
/// The app installs one with <see cref="OwlBridge.Install"/> at start-up.
/// </summary>
public interface IOwlLogic
{
    JournalAssessment ComputeAssessment(IReadOnlyList<JournalEntry> entries, DateTimeOffset now, double cpuHighFloor);

    Verdict EvaluateVerdict(IReadOnlyList<JournalEntry> entries, DateTimeOffset now, double? cpuHighFloor, bool korean);

    /// <summary>
    /// Takes an assessment of the kind ComputeAssessment returns, so a caller that already holds
    /// one need not have it computed again; the other overload takes only an optional CPU floor.
    /// </summary>
    Verdict EvaluateVerdict(IReadOnlyList<JournalEntry> entries, DateTimeOffset now, JournalAssessment assessment, bool korean);

    IReadOnlyList<JournalEntry> CollapseRebootCluster(IReadOnlyList<JournalEntry> entries);

    IReadOnlyList<JournalSummaryItem> Summarize(IReadOnlyList<JournalEntry> entries);

    TimeSpan Observed(IReadOnlyList<JournalEntry> entries, DateTimeOffset now, TimeSpan window);

    LatencyWatchVerdict EvaluateLatency(IReadOnlyList<JournalEntry> entries, DateTimeOffset now);

    JournalKindInfo ResolveKind(string kind);

    JournalDisplayLevel EvaluateDisplay(EventSeverity catalogSeverity, string target, int spreadDays, int count);

    bool IsSystemHostTarget(string target);

    BugcheckInfo ResolveBugcheck(string stopCode);

    string CrashModuleLine(string appName, IReadOnlyList<string> notes, bool korean);

    string WheaSourceLine(IReadOnlyList<string> notes, bool korean);

    string GpuTdrLine(IReadOnlyList<string> notes, IReadOnlyList<string> discreteGpuNames, bool korean);

    bool IsUnknownAppName(string appName);

    string ClueFromNote(string note, string prefix);

    string BuildBriefing(IReadOnlyList<JournalEntry> entries, DateTimeOffset installedAt, DateTimeOffset now, bool korean);

    StartupCheckResult CompareStartup(OwlProbe saved, OwlProbe current);

    IReadOnlyList<GearRecapRow> GearRecap(
        IReadOnlyList<JournalEntry> recent, IReadOnlyList<GearEntry> gear, IReadOnlyDictionary<string, int>? hubDepths, bool korean);

    CareSnapshot BuildCareSnapshot(
        DateTimeOffset now, bool sessionActive, int physicalCoreCount,
        double poolLoadPercent, int poolCoreCount, IReadOnlyList<CareProcessSample> processes,
        CareDesignations designations, IReadOnlySet<string>? exemptNames, double? pCoreLoadPercent, int? pCoreCount);

    bool IsShellCritical(string name);

    CareGates EvaluateCareGates(CareSnapshot snapshot);

    ICareEngine CreateCareEngine(TimeSpan? armDwell, TimeSpan? restoreDwell, TimeSpan? minHold);

    /// <summary>
    /// CareSuppressionProfile.Target forwards here; e.g. the tests expect Lesser on a Normal
    /// process to give BelowNormal with EcoQoS enabled on AC power, Idle off it, and null when
    /// nothing would change.
    /// </summary>
    CareProcessState? SuppressionTarget(CareTier tier, CareProcessState current, bool onAcPower);

    CareProcessState? RestorePlan(CareProcessState baseline, CareProcessState applied, CareProcessState currentObserved);

    /// <summary>
    /// Given the current values, the optimal values in apply order and the keys already owned,
    /// returns the ownership records for the changes to make.
    /// </summary>
    IReadOnlyList<CarePowerOwnership> PlanPowerApply(
        IReadOnlyDictionary<string, string> current,
        IReadOnlyList<KeyValuePair<string, string>> optimalInOrder,
        IReadOnlySet<string> alreadyOwned);

    /// <summary>
    /// The reverse: from the owned records and the current values, the key/value writes that undo
    /// them.
    /// </summary>
    IReadOnlyList<KeyValuePair<string, string>> PlanPowerRestore(
        IReadOnlyList<CarePowerOwnership> owned,
        IReadOnlyDictionary<string, string> current);

    IReadOnlyList<string> CareUnseenNames(IReadOnlyList<CareAppEntry> designated, IReadOnlyList<CareSessionEntry> applied);
}
