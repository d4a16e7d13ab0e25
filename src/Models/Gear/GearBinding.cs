namespace JalviVan.Application.Models.Gear;

/// <summary>
/// Raw device identity as reported by the platform, before normalisation.
///
/// Precedence for identity matching is
/// USB&lt;VID&gt;&lt;PID&gt;&lt;SerialNumber&gt; &gt; platform instance ID &gt; localized display name &gt; Windows alias.
/// Launcher, capture, and TTS must all resolve stereo to the same instance.
/// </summary>
public sealed record GearDeviceRaw(
    string InstanceId,
    string WindowsName,
    string BusReportedName,
    string DeviceClass,
    string UnitId);

/// <summary>
/// One resolved device family independent of a unit. A family binds by VID/PID,
/// and a unit additionally by its serial when one is known.
/// </summary>
public sealed record GearCandidate(
    string Vid,
    string Pid,
    string? Serial,
    string DisplayName,
    string WindowsAlias,
    string PrimaryClass)
{
    /// <summary>
    /// Vid and Pid are inserted as given, so matching depends on callers supplying them in one
    /// consistent form.
    /// </summary>
    public string Key => $"VID_{Vid}&PID_{Pid}";
    /// <summary>
    /// Without a serial, UnitKey equals Key, so two units of the same family cannot be told apart;
    /// with serial "A1" it becomes "VID_x&amp;PID_y\A1".
    /// </summary>
    public string UnitKey => Serial is null ? Key : $"{Key}\\{Serial}";
}
