namespace JalviVan.Application.Models.Journal;

/// <summary>
/// IssueKeys may be null, so readers must not assume a list is present even when IssueCount is
/// above zero.
/// </summary>
public sealed record Verdict(
    VerdictLevel Level,
    string Headline,
    string Topic,
    int IssueCount,
    IReadOnlyList<string>? IssueKeys = null);

/// <summary>
/// Evaluation is delegated to OwlBridge.Current, so the verdict depends on whichever bridge is
/// current at call time.
/// </summary>
public static class VerdictEvaluator
{
    /// <summary>CPU load at or above this counts as "high".</summary>
    public const double CpuHighFloor = 75;

    /// <summary>On a portable machine, where CPU load is also how a chassis sheds heat,
    /// the presumption of fault is correspondingly higher.</summary>
    public const double CpuHighFloorMobile = 85;

    /// <summary>Working memory is "tight" at or above this usage.</summary>
    public const double RamTightPercent = 90;

    /// <summary>How long a recent memory hard-fault says the machine is still recovering.</summary>
    public const double RecoveryDays = 3;

    /// <summary>The verdict looks back here when nothing is actively wrong.</summary>
    public static readonly TimeSpan ObserveLookback = TimeSpan.FromDays(30);

    /// <summary>
    /// The verdict shown in the Deck and the macOS modal.
    /// Every "what is lowering my boost" and "why is the OS slow" question lands here.
    /// </summary>
    public static Verdict Evaluate(IReadOnlyList<JournalEntry> entries, DateTimeOffset now,
                                   double? cpuHighFloor = null, bool korean = true)
        => OwlBridge.Current.EvaluateVerdict(entries, now, cpuHighFloor, korean);

    /// <summary>
    /// Same verdict over a pre-assessed journal — for callers that also need the raw
    /// findings, so the journal is read and assessed exactly once.
    /// </summary>
    public static Verdict Evaluate(IReadOnlyList<JournalEntry> entries, DateTimeOffset now,
                                   JournalAssessment assessment, bool korean = true)
        => OwlBridge.Current.EvaluateVerdict(entries, now, assessment, korean);
}
