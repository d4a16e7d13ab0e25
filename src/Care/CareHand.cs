using JalviVan.Application.Abstractions;
using JalviVan.Application.Models.Care;
using JalviVan.Domain.Enums;

namespace JalviVan.Application.Care;

public enum CareHandOutcome
{
    /// <summary>Nothing done: not owned, or no change is planned for this tier.</summary>
    NoOp,
    Applied, AppliedPartially, Restored, Preserved, TargetGone,
    /// <summary>Write refused and nothing changed. On restore, ownership is kept.</summary>
    Failed,
}

/// <summary>The single writer of the feed's priority and affinity. Per instance, never static.</summary>
public sealed class CareHand
{
    private readonly IProcessPriorityIo _io;
    private readonly ICareOwnershipStore? _store;
    private readonly Dictionary<CareProcessId, (CareProcessState Baseline, CareProcessState Applied)> _owned = new();

    public CareHand(IProcessPriorityIo io, ICareOwnershipStore? store = null) { _io = io; _store = store; }

    public bool HoldsAnything => _owned.Count > 0;

    public IReadOnlyList<CareProcessId> OwnedIds => _owned.Keys.ToList();

    /// <summary>
    /// Mirrors the in-memory table to the store after every change to it (apply, restore, target-gone cleanup), so the set
    /// survives a hard crash. No-ops when there is no store.
    /// </summary>
    private void Persist()
    {
        if (_store is null) return;
        try
        {
            var records = new List<CareOwnershipRecord>(_owned.Count);
            foreach (KeyValuePair<CareProcessId, (CareProcessState Baseline, CareProcessState Applied)> kv in _owned)
                records.Add(new CareOwnershipRecord(kv.Key, kv.Value.Baseline, kv.Value.Applied));
            _store.Save(records);
        }
        catch (Exception) { /* persistence is best-effort: the hand keeps working even if the store fails */ }
    }

    public CareHandOutcome Apply(CareProcessId id, CareTier tier, bool onAcPower = true)
    {
        // An id that is already owned is never reapplied, so its stored baseline is always the
        // state from before the first change.
        if (_owned.ContainsKey(id)) return CareHandOutcome.NoOp;
        CareProcessState? baseline = _io.Read(id);
        // A null read means the process can no longer be read, reported as TargetGone.
        if (baseline is null) return CareHandOutcome.TargetGone;
        CareProcessState? target = CareSuppressionProfile.Target(tier, baseline.Value, onAcPower);
        if (target is null) return CareHandOutcome.NoOp;
        // A refused write can still have partly landed, so the outcome is decided by rereading the
        // process.
        if (!_io.Write(id, target.Value)) return AfterFailedWrite(id, baseline.Value);
        _owned[id] = (baseline.Value, target.Value);
        Persist();
        return CareHandOutcome.Applied;
    }

    /// <summary>
    /// A failed write is only recorded as such when the process still reads as its baseline. When part of it landed
    /// despite the error, the baseline is written back once; whatever still differs afterwards is owned, so a later
    /// restore can undo it.
    /// </summary>
    private CareHandOutcome AfterFailedWrite(CareProcessId id, CareProcessState baseline)
    {
        CareProcessState? landed = _io.Read(id);
        if (landed is null) return CareHandOutcome.TargetGone;
        // Nothing landed, so nothing is owned and there is nothing to restore.
        if (landed == baseline) return CareHandOutcome.Failed;
        // The baseline is written back once, whether or not that write reports success; the state
        // read afterwards decides the outcome.
        if (_io.Write(id, baseline))
        {
            landed = _io.Read(id);
            if (landed is null) return CareHandOutcome.TargetGone;
            if (landed == baseline) return CareHandOutcome.Failed;
        }
        else
        {
            landed = _io.Read(id);
            if (landed is null) return CareHandOutcome.TargetGone;
            if (landed == baseline) return CareHandOutcome.Failed;
        }

        // Ownership records what actually landed, so a later Restore compares against the real
        // state.
        _owned[id] = (baseline, landed.Value);
        Persist();
        return CareHandOutcome.AppliedPartially;
    }

    public CareHandOutcome Restore(CareProcessId id)
    {
        if (!_owned.TryGetValue(id, out var owned)) return CareHandOutcome.NoOp;
        CareProcessState? current = _io.Read(id);
        // The process is gone, so its entry is dropped rather than kept for a restore that can
        // never run.
        if (current is null)
        {
            _owned.Remove(id);
            Persist();
            return CareHandOutcome.TargetGone;
        }
        CareProcessState? restore = CareRestoreGuard.Plan(owned.Baseline, owned.Applied, current.Value);
        // A null plan means the guard chose not to write, so ownership is released and nothing is
        // restored.
        if (restore is null)
        {
            _owned.Remove(id);
            Persist();
            return CareHandOutcome.Preserved;
        }
        // On a refused restore the entry stays owned, so a later call can try again.
        if (!_io.Write(id, restore.Value)) return CareHandOutcome.Failed;
        _owned.Remove(id);
        Persist();
        return CareHandOutcome.Restored;
    }
}
