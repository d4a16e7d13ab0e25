namespace JalviVan.Application.Care;

/// <summary>
/// One power ownership record — raw power-throttling state values keyed by
/// process: baseline = the state read before writing, applied = the state
/// written. Persistable.
/// </summary>
public sealed record CarePowerOwnership(string Key, string Baseline, string Applied);
