using JalviVan.Application.Abstractions;

namespace JalviVan.Application.Care;

/// <summary>
/// Raw-CPU power hand: applies the optimal power-throttling picks under an
/// ownership lease and restores them when Care ends. A failed write leaves
/// retryable ownership.
/// </summary>
public sealed class CarePowerHand
{
    private readonly ICarePowerIo _io;
    private readonly ICarePowerOwnershipStore? _store;
    private readonly List<CarePowerOwnership> _owned = new();

    public CarePowerHand(ICarePowerIo io, ICarePowerOwnershipStore? store = null)
    {
        _io = io;
        // Null store makes AdoptStored and Persist no-ops.
        _store = store; // optional — null keeps the ownership purely in-session
    }

    public IReadOnlyList<CarePowerOwnership> Owned => _owned;

    /// <summary>True when the LAST Apply ran every planned write to confirmed
    /// success (or had nothing to write). False after a partial apply or once
    /// a restore has started; the ownership stays, so progress is never lost.</summary>
    public bool LastApplyComplete { get; private set; }

    /// <summary>
    /// Seed the in-memory ownership from the file ledger, skipping keys that
    /// are already owned. Never throws; a null store / unreadable ledger
    /// adopts nothing.
    /// </summary>
    public void AdoptStored()
    {
        if (_store is null)
            return;

        try
        {
            // A stored record whose key is already owned in memory is ignored, so in-session state
            // wins over the ledger.
            foreach (var rec in _store.Load())
                if (!_owned.Exists(x =>
                        string.Equals(x.Key, rec.Key, StringComparison.OrdinalIgnoreCase)))
                    _owned.Add(rec);
        }
        catch
        {
            // an unreadable ledger adopts nothing
        }
    }

    public async Task<int> ApplyAsync(CancellationToken cancellationToken = default)
    {
        var current = await _io.ReadAsync(cancellationToken);
        // Case-insensitive to match the key comparison used by AdoptStored and RestoreAsync.
        var alreadyOwned = new HashSet<string>(
            _owned.ConvertAll(x => x.Key),
            StringComparer.OrdinalIgnoreCase);

        var plan = CarePowerPlanner.PlanApply(current, _io.Optimal, alreadyOwned);

        if (plan.Count == 0)
        {
            // Nothing pending ⇒ complete.
            LastApplyComplete = true;
            return 0;
        }

        var requests = new List<KeyValuePair<string, string>>(plan.Count);
        foreach (var pick in plan)
            requests.Add(new KeyValuePair<string, string>(pick.Key, pick.Applied));

        var succeeded = await _io.WriteAsync(requests, cancellationToken);
        var adopted = 0;
        // Iterates the plan rather than the write result, so only keys that were both planned and
        // confirmed become owned.
        foreach (var pick in plan)
            if (succeeded.Contains(pick.Key))
            {
                _owned.Add(pick);
                adopted++;
            }

        // Partial success counts as incomplete, but the keys that did succeed are still adopted
        // and persisted so the next apply skips them.
        LastApplyComplete = adopted == plan.Count;

        if (adopted > 0)
            Persist();

        return adopted;
    }

    public async Task<int> RestoreAsync(CancellationToken cancellationToken = default)
    {
        // Cleared before any early return, so a restore with nothing owned still marks the last
        // apply as no longer complete.
        LastApplyComplete = false;

        if (_owned.Count == 0)
            return 0;

        var current = await _io.ReadAsync(cancellationToken);
        var plan = CarePowerPlanner.PlanRestore(_owned, current);

        // An empty restore plan means every owned key was skipped, so all ownership is released
        // and the ledger is cleared.
        if (plan.Count == 0)
        {
            _owned.Clear();
            Persist();
            return 0;
        }

        var succeeded = await _io.WriteAsync(plan, cancellationToken);

        // Released on a successful write OR because the planner skipped it
        // (another owner took over). A failed write keeps the ownership for retry.
        var succeededSet = succeeded;
        var planned = new HashSet<string>(plan.Count, StringComparer.OrdinalIgnoreCase);
        foreach (var pick in plan)
            planned.Add(pick.Key);

        // Keeps exactly the ownerships that were planned but whose write failed. Example: owned A,
        // B, C; plan A, B; only A succeeds, so B stays and C is released as skipped.
        _owned.RemoveAll(o => !planned.Contains(o.Key) || succeededSet.Contains(o.Key));
        Persist();

        return succeeded.Count;
    }

    /// <summary>
    /// Mirror <c>_owned</c> into the file ledger. Advisory and never throws —
    /// a failing ledger never fails the live apply/restore (in-memory stays
    /// authoritative).
    /// </summary>
    private void Persist()
    {
        if (_store is null)
            return;

        try
        {
            if (_owned.Count == 0)
                _store.Clear();
            else
                _store.Save(_owned);
        }
        catch
        {
            // a failed ledger write never fails Apply / Restore
        }
    }
}
