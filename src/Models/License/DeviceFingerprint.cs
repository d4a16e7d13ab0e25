using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace JalviVan.Application.Models.License;

/// <summary>
/// A computed per-machine fingerprint. The string is treated as an opaque
/// identifier; only its stability matters for the license server to
/// recognise this device.
/// </summary>
public sealed record DeviceFingerprintResult(
    string Fingerprint,
    DeviceFingerprintSource Source);

/// <summary>A single fingerprint together with the source it was derived from.</summary>
public sealed record DeviceFingerprintMaterial(
    DeviceFingerprintSource Source,
    string Fingerprint);

/// <summary>
/// The primary fingerprint of this device plus every material that was collected.
/// </summary>
public sealed record DeviceFingerprintSet(
    string Fingerprint,
    DeviceFingerprintSource Source,
    IReadOnlyList<DeviceFingerprintMaterial> Materials)
{
    /// <summary>
    /// A new result object is built on every read.
    /// </summary>
    public DeviceFingerprintResult Primary => new DeviceFingerprintResult(Fingerprint, Source);

    public IReadOnlyList<string> Fingerprints
    {
        get
        {
            // Copies the fingerprints into a new list on every read, so changing it never touches
            // Materials.
            var list = new List<string>(Materials.Count);
            foreach (var material in Materials) list.Add(material.Fingerprint);
            return list;
        }
    }
}

/// <summary>
/// Device fingerprint helpers. <see cref="Compute"/> is the stable folding step
/// that turns a raw hardware source into an opaque hash.
/// </summary>
public static class DeviceFingerprint
{
    /// <summary>
    /// Fold a normalised raw source (e.g. SMBIOS UUID string or a disk serial)
    /// into a stable fingerprint. The output is opaque to clients — only stability
    /// across calls matters.
    /// </summary>
    public static string Compute(string rawSource)
        => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(
            "jalvivan-license-fp-v1|" + rawSource)))
            .ToLowerInvariant();

    /// <summary>
    /// Maps a fingerprint source to its lowercase wire value.
    /// </summary>
    public static string SourceTag(DeviceFingerprintSource source) => source switch
    {
        DeviceFingerprintSource.SmbiosUuid => "smbios",
        DeviceFingerprintSource.SystemDiskSerial => "disk",
        DeviceFingerprintSource.PersistedGuid => "guid",
        _ => "unknown"
    };

    /// <summary>
    /// False for empty, placeholder or otherwise non-unique SMBIOS UUIDs that
    /// firmware vendors commonly ship.
    /// </summary>
    public static bool IsUsableSmbiosUuid(string uuid)
    {
        // Whitespace-only input is treated like null or empty and rejected.
        if (string.IsNullOrWhiteSpace(uuid)) return false;
        // Surrounding whitespace is ignored before the placeholder and length checks.
        var trimmed = uuid.Trim();
        if (trimmed.Equals("Default string", StringComparison.OrdinalIgnoreCase) ||
            trimmed.Equals("To be filled by O.E.M.", StringComparison.OrdinalIgnoreCase))
            return false;

        // Dashed and undashed forms are accepted alike. A valid UUID has exactly 32 hex digits.
        var hex = trimmed.Replace("-", "");
        if (hex.Length != 32) return false;

        foreach (var ch in hex)
        {
            // Only ASCII hex digits are accepted. Other Unicode digits or letters fail here.
            var isHex = ch is (>= '0' and <= '9') or (>= 'a' and <= 'f') or (>= 'A' and <= 'F');
            if (!isHex) return false;
        }

        // All-same UUIDs (e.g. all zeros or all F) identify nothing.
        var allSame = true;
        // Compares every digit with the first one, ignoring case. For example, "FFFF…" and "ffff…"
        // are both rejected.
        for (var i = 1; i < hex.Length && allSame; i++)
            allSame = char.ToLowerInvariant(hex[i]) == char.ToLowerInvariant(hex[0]);
        if (allSame) return false;

        return !hex.Equals("03000200040005000006000700080009", StringComparison.OrdinalIgnoreCase);
    }
}
