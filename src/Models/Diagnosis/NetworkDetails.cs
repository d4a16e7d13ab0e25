namespace JalviVan.Application.Models.Diagnosis;

/// <summary>
/// EEE (Energy-Efficient Ethernet) status for a single network adapter.
/// </summary>
public sealed record NetworkEeeDetail(
    string AdapterName,
    string RegistryKeyword,
    bool IsOptimal,
    bool IsSupported,
    string DisplayValue);

/// <summary>
/// NIC power management status for a single network hardware device.
/// </summary>
public sealed record NetworkNicPowerDetail(
    string Name,
    string DeviceId,
    string Instance,
    bool? Enabled,
    bool IsOptimal,
    bool IsSupported);

/// <summary>
/// All network-related settings.
/// </summary>
public sealed record NetworkDetails(
    IReadOnlyList<NetworkEeeDetail> Eee,
    IReadOnlyList<NetworkNicPowerDetail> Nic);
