namespace JalviVan.Application.Models.Diagnosis;

/// <summary>
/// A render or capture endpoint known to the Windows audio stack.
/// </summary>
public sealed record SoundDeviceDetail(
    string Name,
    string EndpointName,
    string ControllerName,
    string? Type,
    string TypeText,
    string? StateText,
    string? StateGroup,
    bool? EnhancementOff,
    bool? ExclusiveOn,
    string? RegPath,
    string? DeviceId,
    bool HasRegistryRecord,
    bool IsDefault,
    bool IsCommunications,
    int? BitsPerSample = null,
    int? SampleRateHz = null,
    int? VolumePercent = null,
    int? Channels = null);
