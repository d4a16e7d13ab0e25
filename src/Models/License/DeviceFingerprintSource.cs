namespace JalviVan.Application.Models.License;

public enum DeviceFingerprintSource
{
    /// <summary>
    /// Tried in order; a later source is used only when the earlier ones are unavailable.
    /// </summary>
    SmbiosUuid,       // primary
    SystemDiskSerial, // fallback
    PersistedGuid,    // last resort
}
