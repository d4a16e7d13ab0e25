using JalviVan.Application.Models.Diagnosis;

namespace JalviVan.Application.Abstractions;

/// <summary>
/// Network adapter tuning. Status and details are read-only; Apply, Revert and the per-adapter
/// setters write.
/// </summary>
public interface INetworkService
{
    // Reads applied state across network adapters.
    Task<CategoryDiagnosisResult> GetStatusAsync(CancellationToken cancellationToken = default);

    // One row per physical adapter, with the live reading beside it.
    Task<NetworkDetails> GetDetailsAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Apply and Revert act on every adapter at once, unlike the per-adapter setters below.
    /// </summary>
    Task ApplyAsync(CancellationToken cancellationToken = default);
    Task RevertAsync(CancellationToken cancellationToken = default);

    // One adapter's Energy-Efficient Ethernet, written under its registry keyword.
    Task SetEeeAsync(
        string adapterName,
        string registryKeyword,
        bool enable,
        CancellationToken cancellationToken = default);

    // One adapter's power management.
    Task SetNicPowerManagementAsync(
        string instanceName,
        bool enable,
        CancellationToken cancellationToken = default);
}
