namespace JalviVan.Application.Models.Diagnosis;

/// <summary>
/// A USB controller or hub.
/// </summary>
public sealed record UsbDeviceDetail(
    string Name,
    string DeviceId,
    string Instance,
    bool? Enabled,
    bool IsOptimal,
    bool IsSupported);
