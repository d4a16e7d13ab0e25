using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace JalviVan.Application.Models.License;

/// <summary>
/// The JSON claims carried inside a license token. Field names are the on-the-wire contract
/// with the marketing-site signer — do not rename any of them.
/// </summary>
public sealed record LicenseTokenPayload
{
    /// <summary>
    /// Wire values of the "type" claim, matched exactly and case-sensitively by the verifier; any
    /// other value makes the token Malformed.
    /// </summary>
    public const string TypeTrial = "trial";
    public const string TypePaid = "paid";
    public const string TypeFree = "free";

    /// <summary>Machine fingerprint this token is bound to (SHA-256 hex).</summary>
    [JsonPropertyName("fingerprint")]
    public string Fingerprint { get; init; }

    /// <summary>
    /// Machines this token can move to, beyond its own <see cref="Fingerprint"/> — the
    /// settings-transfer allow-list. Optional: absent/null means single machine, exactly as
    /// before, so tokens signed before transfer support keep verifying unchanged.
    /// </summary>
    [JsonPropertyName("fp_list")]
    public IReadOnlyList<string>? FingerprintList { get; init; }

    /// <summary>"paid" | "trial" | "free".</summary>
    [JsonPropertyName("type")]
    public string Type { get; init; }

    /// <summary>Major versions this paid token stays valid for. Absent for trials.</summary>
    [JsonPropertyName("major_version")]
    public int? MajorVersion { get; init; }

    /// <summary>UTC expiry. Present only on trial tokens.</summary>
    [JsonPropertyName("expires_at")]
    public DateTimeOffset? ExpiresAt { get; init; }

    /// <summary>UTC issue time. Informational only.</summary>
    [JsonPropertyName("issued_at")]
    public DateTimeOffset? IssuedAt { get; init; }

    /// <summary>Signing-key identifier. Informational.</summary>
    [JsonPropertyName("key_id")]
    public string? KeyId { get; init; }
}

/// <summary>
/// Signing direction — mirrors the marketing-site signer byte-for-byte.
/// </summary>
public static class LicenseTokenSigner
{
    /// <summary>
    /// Signs a payload into the "v1.&lt;payload&gt;.&lt;signature&gt;" wire form. The payload is
    /// serialised with default serializer options, so the property names come from the
    /// JsonPropertyName attributes on the payload.
    /// </summary>
    public static string Sign(LicenseTokenPayload payload, ECDsa privateKey)
    {
        // These exact bytes are what gets signed, and the verifier checks the signature over the
        // bytes it receives rather than a re-serialisation, so the encoded payload must be these
        // same bytes.
        byte[] payloadBytes = JsonSerializer.SerializeToUtf8Bytes(payload);
        // ECDSA over SHA-256; the verifier uses the same hash name, so changing either side alone
        // makes every token fail with BadSignature.
        byte[] signature = privateKey.SignData(payloadBytes, HashAlgorithmName.SHA256);
        // The codec owns the "v1.<payload>.<signature>" framing; TryParse on the verifier side
        // must accept exactly what this produces.
        return LicenseTokenCodec.Encode(payloadBytes, signature);
    }
}
