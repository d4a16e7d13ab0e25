using JalviVan.Application.Models.Care;
using JalviVan.Domain.Enums;

namespace JalviVan.Application.Care;

/// <summary>
/// One deduplicated affected process: name, the tier WE applied it at, how
/// many incarnations went through while Care ran, and when the first one did.
/// </summary>
public sealed record CareSessionEntry(
    string Name,
    CareTier Tier,
    int Count,
    DateTimeOffset FirstAt);

/// <summary>
/// The "Care session finished" summary: it names exactly the processes WE
/// moved while the mode ran, deduplicated by name, grouped by tier, plus the
/// wall-clock duration.
/// </summary>
public sealed class CareSessionLog
{
    private readonly Dictionary<string, CareSessionEntry> _byName =
        new(StringComparer.OrdinalIgnoreCase);

    private readonly HashSet<CareProcessId> _counted = new();

    private DateTimeOffset _startedAt;
    private TimeSpan? _finalElapsed;

    public bool IsActive { get; private set; }

    /// <summary>The deduplicated list: grouped Critical → Important → Lesser,
    /// first-seen order within each group (kept stable by count increments).</summary>
    public IReadOnlyList<CareSessionEntry> Entries => _byName.Values
        .OrderBy(e => TierOrder(e.Tier))
        .ThenBy(e => e.FirstAt)
        .ToList();

    /// <summary>The deduplicated process names observed at <paramref name="tier"/>.</summary>
    public IReadOnlyList<string> NamesOf(CareTier tier) => Entries
        .Where(e => e.Tier == tier)
        .Select(e => e.Name)
        .ToList();

    public void Start(DateTimeOffset now)
    {
        // Start resets everything, so a new run never carries entries or counted ids from an
        // earlier run.
        _byName.Clear();
        _counted.Clear();
        _startedAt = now;
        _finalElapsed = null;
        IsActive = true;
    }

    public void Stop(DateTimeOffset now)
    {
        // A second Stop is ignored so the first recorded duration is kept.
        if (!IsActive)
            return;

        _finalElapsed = now - _startedAt;
        IsActive = false;
    }

    /// <summary>
    /// Care's WORK duration: the final elapsed once stopped, a LIVE elapsed
    /// while active, zero if never started.
    /// </summary>
    public TimeSpan Elapsed(DateTimeOffset now) =>
        _finalElapsed ?? (IsActive ? now - _startedAt : TimeSpan.Zero);

    /// <summary>
    /// Record a process that WE moved while Care ran. Idempotent per
    /// incarnation id (counted once per id). Ignored outside a Care run.
    /// </summary>
    public void RecordApplied(CareProcessId id, string name, CareTier tier, DateTimeOffset now)
    {
        if (!IsActive)
            return;

        // The id gate runs before the name lookup, so a repeated id never increments Count twice,
        // while a new id with a known name does.
        if (!_counted.Add(id))
            return;

        if (_byName.TryGetValue(name, out var existing))
        {
            // An existing entry keeps its first tier and FirstAt; a later incarnation at another
            // tier only raises Count.
            _byName[name] = existing with { Count = existing.Count + 1 };
            return;
        }

        _byName[name] = new CareSessionEntry(name, tier, 1, now);
    }

    /// <summary>
    /// Any tier other than Critical or Important sorts last together with Lesser.
    /// </summary>
    private static int TierOrder(CareTier tier) => tier switch
    {
        CareTier.Critical => 0,
        CareTier.Important => 1,
        _ => 2
    };
}
