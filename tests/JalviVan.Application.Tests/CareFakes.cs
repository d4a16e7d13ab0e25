/*
 * In-memory versions of the process-priority, ownership-ledger and power interfaces that Care
 * tests drive instead of the system. Each fake keeps its state in public collections that a test
 * fills and inspects directly. The Refuse sets let a test make single writes fail. The power fake
 * answers only the Care-axis members, and every other member throws NotSupportedException, so a
 * test that reaches one fails loudly.
 */
using JalviVan.Application.Abstractions;
using JalviVan.Application.Care;
using JalviVan.Application.Models.Care;
using JalviVan.Application.Models.Diagnosis;

namespace JalviVan.Application.Tests;

/// <summary>In-memory process states; the app hands in the real priority I/O.</summary>
internal sealed class FakePriorityIo : IProcessPriorityIo
{
    /// <summary>
    /// Current state per process. A process missing here reads as null and cannot be written.
    /// </summary>
    public readonly Dictionary<CareProcessId, CareProcessState> States = new();
    /// <summary>
    /// Writes to these ids are refused: they return false and leave States untouched.
    /// </summary>
    public readonly HashSet<CareProcessId> Refuse = new();

    public CareProcessState? Read(CareProcessId id) => States.TryGetValue(id, out var s) ? s : null;

    public bool Write(CareProcessId id, CareProcessState state)
    {
        // Refusal is checked first. A write never adds a new id, so a test must seed States before
        // any write can succeed.
        if (Refuse.Contains(id) || !States.ContainsKey(id)) return false;
        States[id] = state;
        return true;
    }
}

/// <summary>In-memory ownership ledger.</summary>
internal sealed class FakeOwnershipStore : ICareOwnershipStore
{
    /// <summary>
    /// Public and reassignable. Save replaces the list rather than editing it, so a test holding
    /// the old reference won't see the saved records.
    /// </summary>
    public List<CareOwnershipRecord> Records = new();
    /// <summary>
    /// Load returns a new list, so a caller that changes the result leaves Records unchanged.
    /// </summary>
    public IReadOnlyList<CareOwnershipRecord> Load() => Records.ToList();
    public void Save(IReadOnlyList<CareOwnershipRecord> records) => Records = records.ToList();
    public void Clear() => Records.Clear();
}

/// <summary>In-memory power service: only the Care axes; the app hands in the real one.</summary>
internal sealed class FakePowerService(IReadOnlyList<KeyValuePair<string, string>> optimal) : IPowerService
{
    /// <summary>
    /// Current axis values keyed by setting name. ReadCareAxesAsync hands back a copy of this map.
    /// </summary>
    public readonly Dictionary<string, string> Values = new();
    /// <summary>
    /// Writes to these keys report false and leave Values unchanged.
    /// </summary>
    public readonly HashSet<string> Refuse = new();
    /// <summary>
    /// Returns the list given to the constructor as it is.
    /// </summary>
    public IReadOnlyList<KeyValuePair<string, string>> CareOptimalAxes => optimal;

    public Task<IReadOnlyDictionary<string, string>> ReadCareAxesAsync(CancellationToken cancellationToken = default) =>
        Task.FromResult<IReadOnlyDictionary<string, string>>(new Dictionary<string, string>(Values));

    public Task<bool> WriteCareAxisAsync(string key, string value, CancellationToken cancellationToken = default)
    {
        // Unlike the priority fake, a write to a key not yet in Values succeeds and adds it.
        if (Refuse.Contains(key)) return Task.FromResult(false);
        Values[key] = value;
        return Task.FromResult(true);
    }

    /// <summary>
    /// These plan and setting members lie outside the Care axes and throw if a test reaches them.
    /// </summary>
    public Task<CategoryDiagnosisResult> GetPowerPlanStatusAsync(CancellationToken cancellationToken = default) => throw new NotSupportedException();
    public Task<CategoryDiagnosisResult> GetPowerSettingsStatusAsync(CancellationToken cancellationToken = default) => throw new NotSupportedException();
    public Task<IReadOnlyList<PowerSettingDetail>> GetPowerSettingDetailsAsync(CancellationToken cancellationToken = default) => throw new NotSupportedException();
    public Task ApplyPowerPlanAsync(CancellationToken cancellationToken = default) => throw new NotSupportedException();
    public Task RevertPowerPlanAsync(CancellationToken cancellationToken = default) => throw new NotSupportedException();
    public Task ApplyPowerSettingsAsync(CancellationToken cancellationToken = default) => throw new NotSupportedException();
    public Task RevertPowerSettingsAsync(CancellationToken cancellationToken = default) => throw new NotSupportedException();
    public Task ApplyPowerSettingAsync(string key, CancellationToken cancellationToken = default) => throw new NotSupportedException();
    public Task RevertPowerSettingAsync(string key, CancellationToken cancellationToken = default) => throw new NotSupportedException();
}

/// <summary>In-memory power ownership ledger.</summary>
internal sealed class FakePowerStore : ICarePowerOwnershipStore
{
    /// <summary>
    /// Same pattern as FakeOwnershipStore: Load returns a copy and Save replaces the list.
    /// </summary>
    public List<CarePowerOwnership> Owned = new();
    public IReadOnlyList<CarePowerOwnership> Load() => Owned.ToList();
    public void Save(IReadOnlyList<CarePowerOwnership> owned) => Owned = owned.ToList();
    public void Clear() => Owned.Clear();
}
