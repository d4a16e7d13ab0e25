using JalviVan.Application.Abstractions;

namespace JalviVan.Application.Care;

/// <summary>
/// Startup orphan-clean: reclaims the ownership ledger's survivors
/// (crashed / force-killed sessions), land-safely only.
/// </summary>
public static class CareOrphanCleaner
{
    /// <summary>
    /// Sweep the ledger: land-safely only (<see cref="CareRestoreGuard"/> gate — a
    /// process without a safe restore plan is left untouched), then keep the
    /// failed writes and rewrite. Returns the number of processes restored.
    /// An empty ledger never writes.
    /// </summary>
    public static int Sweep(ICareOwnershipStore store, IProcessPriorityIo io)
    {
        var records = store.Load();
        if (records.Count == 0)
            return 0;

        var restored = 0;
        List<CareOwnershipRecord>? survivors = null;

        foreach (var record in records)
        {
            var current = io.Read(record.Id);
            // A process that no longer reads, or has no safe restore plan, is dropped from the
            // ledger rather than kept, so it is never retried.
            if (current is not null
                && CareRestoreGuard.Plan(record.Baseline, record.Applied, current.Value) is { } goalClass)
            {
                if (io.Write(record.Id, goalClass))
                    restored++;
                else
                    (survivors ??= new List<CareOwnershipRecord>()).Add(record);
            }
        }

        // The ledger is always rewritten once it was non-empty, so records without a safe plan
        // disappear here.
        if (survivors is null)
            store.Clear();
        else
            store.Save(survivors);

        return restored;
    }
}
