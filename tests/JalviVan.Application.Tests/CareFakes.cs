using JalviVan.Application.Abstractions;
using JalviVan.Application.Care;
using JalviVan.Application.Models.Care;

namespace JalviVan.Application.Tests;

/// <summary>In-memory process states; the app hands in the real priority I/O.</summary>
internal sealed class FakePriorityIo : IProcessPriorityIo
{
    public readonly Dictionary<CareProcessId, CareProcessState> States = new();
    public readonly HashSet<CareProcessId> Refuse = new();

    public CareProcessState? Read(CareProcessId id) => States.TryGetValue(id, out var s) ? s : null;

    public bool Write(CareProcessId id, CareProcessState state)
    {
        if (Refuse.Contains(id) || !States.ContainsKey(id)) return false;
        States[id] = state;
        return true;
    }
}

/// <summary>In-memory ownership ledger.</summary>
internal sealed class FakeOwnershipStore : ICareOwnershipStore
{
    public List<CareOwnershipRecord> Records = new();
    public IReadOnlyList<CareOwnershipRecord> Load() => Records.ToList();
    public void Save(IReadOnlyList<CareOwnershipRecord> records) => Records = records.ToList();
    public void Clear() => Records.Clear();
}

/// <summary>In-memory power axes.</summary>
internal sealed class FakePowerIo(IReadOnlyList<KeyValuePair<string, string>> optimal) : ICarePowerIo
{
    public readonly Dictionary<string, string> Values = new();
    public readonly HashSet<string> Refuse = new();
    public IReadOnlyList<KeyValuePair<string, string>> Optimal => optimal;

    public Task<IReadOnlyDictionary<string, string>> ReadAsync(CancellationToken cancellationToken) =>
        Task.FromResult<IReadOnlyDictionary<string, string>>(new Dictionary<string, string>(Values));

    public Task<IReadOnlySet<string>> WriteAsync(IReadOnlyList<KeyValuePair<string, string>> requests, CancellationToken cancellationToken)
    {
        var done = new HashSet<string>();
        foreach (var (key, value) in requests)
            if (!Refuse.Contains(key)) { Values[key] = value; done.Add(key); }
        return Task.FromResult<IReadOnlySet<string>>(done);
    }
}

/// <summary>In-memory power ownership ledger.</summary>
internal sealed class FakePowerStore : ICarePowerOwnershipStore
{
    public List<CarePowerOwnership> Owned = new();
    public IReadOnlyList<CarePowerOwnership> Load() => Owned.ToList();
    public void Save(IReadOnlyList<CarePowerOwnership> owned) => Owned = owned.ToList();
    public void Clear() => Owned.Clear();
}
