namespace JalviVan.Domain.Hardware;

/// <summary>
/// The cross signal: CPU temperature rose while CPU load did not, so the heat is not explained by load.
/// </summary>
public sealed record LoadCrossResult(bool Crossed, double TempDelta, double LoadDelta);
