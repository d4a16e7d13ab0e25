/*
 * Keeps a bounded, thread-safe list of session feed lines and forwards a structured CareLogEvent
 * for every call to an optional sink. Each public event method builds that structured event plus,
 * when the event is worth showing, a ScreenEvent holding a localization key and raw arguments, and
 * both go through Emit. SessionLines snapshots the list under the lock and renders each entry only
 * when read, so the text follows the current culture. SessionStarted wipes earlier lines, which
 * makes each session's tail start empty.
 */
using JalviVan.Application.Abstractions;
using JalviVan.Application.Models.Care;
using JalviVan.Domain.Enums;

namespace JalviVan.Application.Care;

/// <summary>
/// The console's in-memory tail of the care log, for the current session. Lines are resolved at READ time through the
/// injected <see cref="ILocalizationService"/>, so a language switch re-renders the lines that are already there. A null
/// localizer (or a key it doesn't know) falls back to the key, so a line never comes out blank.
/// </summary>
public sealed class CareEventLog
{
    /// <summary>
    /// Stores a key and arguments rather than finished text: A is inserted as-is, while BKey is
    /// itself a key that is localized at render time.
    /// </summary>
    private sealed record ScreenEvent(DateTimeOffset Time, string Key, string? A = null, string? BKey = null);

    /// <summary>
    /// Guards _events only; the sink is called outside it.
    /// </summary>
    private readonly object _gate = new();
    private readonly List<ScreenEvent> _events = new();
    private readonly Action<CareLogEvent>? _sink;
    private readonly ILocalizationService? _loc;
    private readonly int _capacity;

    public CareEventLog(Action<CareLogEvent>? sink = null, int screenCapacity = 200, ILocalizationService? loc = null)
    {
        _sink = sink;
        _loc = loc;
        // Clamped so a zero or negative capacity still keeps one line, e.g. 0 becomes 1.
        _capacity = Math.Max(1, screenCapacity);
    }

    /// <summary>Localised, resolved against the current culture now. See the class doc.</summary>
    public IReadOnlyList<string> SessionLines
    {
        get
        {
            List<ScreenEvent> snapshot;
            // Copies under the lock and renders outside it, so localizer calls never hold _gate
            // while Emit waits.
            lock (_gate) snapshot = _events.ToList();
            return snapshot.Select(Render).ToList();
        }
    }

    private string Render(ScreenEvent e)
    {
        string? b = e.BKey is null ? null : L(e.BKey);
        // The localized template receives A as {0} and the localized BKey as {1}, prefixed by the
        // local time as hours and minutes.
        return $"{e.Time.ToLocalTime():HH:mm} " + string.Format(L(e.Key), e.A, b);
    }

    private string L(string key) => _loc?.Get(key) ?? key;

    public void SessionStarted(DateTimeOffset t) => Emit(
        new CareLogEvent(t, CareLogEventKind.SessionStart), new ScreenEvent(t, "care_feed_session_start"),
        clearFirst: true);

    public void SessionEnded(DateTimeOffset t) => Emit(
        new CareLogEvent(t, CareLogEventKind.SessionEnd), new ScreenEvent(t, "care_feed_session_end"));

    /// <summary>
    /// The sink always gets the event, but a screen line appears only when at least one change was
    /// made.
    /// </summary>
    public void PowerAdjusted(bool toFocus, int changed, bool complete, DateTimeOffset t) => Emit(
        new CareLogEvent(t, toFocus ? CareLogEventKind.PowerApplied : CareLogEventKind.PowerRestored, Count: changed, Complete: complete),
        changed > 0 ? new ScreenEvent(t, toFocus ? "care_feed_power_focus_fmt" : "care_feed_power_restore_fmt", changed.ToString()) : null);

    public void Applied(string name, CareTier tier, double cpuPercent, bool fullGate, bool pCoreGate, double poolLoad, double? pCoreLoad, DateTimeOffset t) => Emit(
        new CareLogEvent(t, CareLogEventKind.Applied, name, null, tier, cpuPercent, poolLoad, pCoreLoad, fullGate, pCoreGate),
        new ScreenEvent(t, tier switch { CareTier.Priority => "care_feed_applied_priority_fmt", CareTier.Suppress => "care_feed_applied_suppress_fmt", _ => "care_feed_applied_auto_fmt" }, CareDisplayNames.For(name)));

    public void ApplyFailed(string name, CareTier tier, DateTimeOffset t) => Emit(
        new CareLogEvent(t, CareLogEventKind.HandFailed, name, Tier: tier),
        new ScreenEvent(t, tier == CareTier.Suppress ? "care_feed_fail_suppress_fmt" : "care_feed_fail_priority_fmt", CareDisplayNames.For(name)));

    public void RestoreObserved(string name, CareRestoreReason reason, CareHandOutcome outcome, DateTimeOffset t)
    {
        ScreenEvent? screen = null;
        // Only a real restore for one of these three reasons is shown, so ReasonKey's empty
        // fallback is not reached from here.
        if (outcome == CareHandOutcome.Restored && reason is CareRestoreReason.Calmed or CareRestoreReason.ExemptSignal or CareRestoreReason.TierChanged)
            screen = new ScreenEvent(t, "care_feed_restored_fmt", CareDisplayNames.For(name), ReasonKey(reason));
        Emit(new CareLogEvent(t, CareLogEventKind.Restored, name, null, null, null, null, null, null, null, reason, outcome.ToString()), screen);
    }

    /// <summary>
    /// Gate episodes and orphan sweeps go to the sink only and never add a screen line.
    /// </summary>
    public void GateEpisodeClosed(CareGateEpisode ep) => Emit(
        new CareLogEvent(ep.End, CareLogEventKind.GateEpisode, EpisodeStart: ep.Start,
            FullGate: ep.FullGateSeen, PCoreGate: ep.PCoreGateSeen, PeakPoolPercent: ep.PeakPoolPercent, PeakPCorePercent: ep.PeakPCorePercent), null);

    public void OrphanSwept(int count, string what, DateTimeOffset t) => Emit(
        new CareLogEvent(t, CareLogEventKind.OrphanSwept, null, null, null, null, null, null, null, null, null, what, count), null);

    public void DesignationsUnseen(IReadOnlyList<string> names, DateTimeOffset t)
    {
        // An empty list produces neither a sink event nor a screen line.
        if (names.Count == 0) return;
        string joined = string.Join(", ", names);
        Emit(new CareLogEvent(t, CareLogEventKind.DesignationsUnseen, joined, Count: names.Count),
            new ScreenEvent(t, "care_feed_unseen_fmt", joined));
    }

    private static string ReasonKey(CareRestoreReason reason) => reason switch
    {
        CareRestoreReason.Calmed => "care_reason_calmed",
        CareRestoreReason.ExemptSignal => "care_reason_exempt",
        CareRestoreReason.TierChanged => "care_reason_tier",
        _ => string.Empty,
    };

    private void Emit(CareLogEvent e, ScreenEvent? screen, bool clearFirst = false)
    {
        lock (_gate)
        {
            if (clearFirst) _events.Clear();
            // Appends then trims from the front, so with capacity 200 the 201st line evicts the
            // oldest one.
            if (screen is not null)
            {
                _events.Add(screen);
                while (_events.Count > _capacity) _events.RemoveAt(0);
            }
        }

        // Runs after the lock is released, and any sink exception is swallowed, so the caller's
        // care action is never interrupted by logging.
        try { _sink?.Invoke(e); }
        catch { /* observability is best-effort */ }
    }
}
