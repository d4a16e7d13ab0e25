using JalviVan.Application.Models.Journal;

namespace JalviVan.Application.Models.Gear;

public static class GearGuardPlanner
{
    public static readonly TimeSpan Cooldown = TimeSpan.FromMinutes(5);
    public const string RelockKind = "gear_relock";

    /// <summary>Which journal events make a re-audit worthwhile: the event must
    /// name a marked device (VID+PID match), and each unit re-audits at most
    /// once per cooldown — the cleanup churn of one plug must not retrigger.</summary>
    public static IReadOnlyList<GearEntry> Plan(DeviceLogicalEvent ev, IReadOnlyList<GearEntry> marked, IReadOnlyDictionary<string, DateTimeOffset> lastRun, DateTimeOffset now)
    {
        var due = new List<GearEntry>();
        // Only attach events qualify; removals and other kinds never trigger a re-audit.
        if (ev.Kind != DeviceEventKind.Attach)
            return due;
        foreach (var g in marked)
        {
            // Matching is by VID and PID alone, so one plug of a model makes every marked unit of
            // that model due.
            if (!string.Equals(g.Vid, ev.Vid, StringComparison.OrdinalIgnoreCase) || !string.Equals(g.Pid, ev.Pid, StringComparison.OrdinalIgnoreCase))
                continue;
            // A unit with no recorded run is due at once; otherwise it must be at least five
            // minutes past its last run.
            if (lastRun.TryGetValue(g.UnitKey, out var at) && now - at < Cooldown)
                continue;
            due.Add(g);
        }
        return due;
    }
}

public sealed record GearRecapRow(string DisplayName, string Title, string Hover, int Count, int SpreadDays, DateTimeOffset LastSeen);

/// <summary>Journal recap rows for marked devices.</summary>
public static class GearJournalRecap
{
    public static IReadOnlyList<GearRecapRow> Build(IReadOnlyList<JalviVan.Application.Models.Journal.JournalEntry> recent, IReadOnlyList<GearEntry> gear, IReadOnlyDictionary<string, int>? hubDepths = null, bool korean = true)
        => OwlBridge.Current.GearRecap(recent, gear, hubDepths, korean);
}
