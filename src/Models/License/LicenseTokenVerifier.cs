using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text.Json;

namespace JalviVan.Application.Models.License;

/// <summary>
/// Outcome of verifying a single license token. Every verdict except <see cref="Valid"/> means
/// the token must be regarded as invalid — the separate values exist so the UI can tell the
/// user what happened.
/// </summary>
public enum LicenseTokenVerdict
{
    Valid,
    Expired,
    MajorVersionTooOld,
    FingerprintMismatch,
    BadSignature,
    Malformed,
}

/// <summary>Result of verifying one license token; <see cref="Payload"/> is null when the token could not be parsed or its signature did not verify.</summary>
public sealed record LicenseTokenResult(LicenseTokenVerdict Verdict, LicenseTokenPayload? Payload);

/// <summary>
/// Verifies a license token: format → ECDSA signature against any of the trusted public keys in
/// SPKI form → the shared fingerprint predicate → expiry/version checks. Signature is checked
/// before the payload is trusted at all.
/// </summary>
public static class LicenseTokenVerifier
{
    /// <summary>
    /// Single-fingerprint form. A null fingerprint becomes a one-element list holding null, which
    /// the matcher skips, so the result is FingerprintMismatch rather than an exception.
    /// </summary>
    public static LicenseTokenResult Verify(
        string? token,
        IReadOnlyList<byte[]> trustedPublicKeysSpki,
        string? currentFingerprint,
        int appMajorVersion,
        DateTimeOffset effectiveNow) =>
        Verify(token, trustedPublicKeysSpki,
            currentFingerprints: [currentFingerprint!],
            appMajorVersion, effectiveNow);

    public static LicenseTokenResult Verify(
        string? token,
        IReadOnlyList<byte[]> trustedPublicKeysSpki,
        IReadOnlyList<string> currentFingerprints,
        int appMajorVersion,
        DateTimeOffset effectiveNow)
    {
        // A null, empty or badly framed token stops here with no payload, so nothing unsigned is
        // ever deserialised.
        if (!LicenseTokenCodec.TryParse(token, out var payloadBytes, out var signature))
        {
            return new LicenseTokenResult(LicenseTokenVerdict.Malformed, null);
        }

        // The signature is checked over the raw payload bytes before any JSON is read. A failure
        // returns no payload, so callers never see claims from an unverified token.
        if (!IsSignedByAnyTrustedKey(payloadBytes!, signature!, trustedPublicKeysSpki))
            return new LicenseTokenResult(LicenseTokenVerdict.BadSignature, null);

        LicenseTokenPayload? payload;
        try
        {
            payload = JsonSerializer.Deserialize<LicenseTokenPayload>(payloadBytes);
        }
        catch (JsonException)
        {
            return new LicenseTokenResult(LicenseTokenVerdict.Malformed, null);
        }
        // JSON "null" deserialises to a null payload; an empty fingerprint could otherwise pair
        // with an empty current fingerprint, so both count as Malformed.
        if (payload == null || string.IsNullOrEmpty(payload.Fingerprint))
            return new LicenseTokenResult(LicenseTokenVerdict.Malformed, payload);

        bool isTrial = payload.Type == LicenseTokenPayload.TypeTrial;
        // "free" follows the paid rules and so needs major_version, while "trial" needs expires_at
        // instead.
        bool isPaid = payload.Type == LicenseTokenPayload.TypePaid || payload.Type == LicenseTokenPayload.TypeFree;
        if ((!isTrial && !isPaid) ||
            (isTrial && payload.ExpiresAt == null) ||
            (isPaid && payload.MajorVersion == null))
        {
            return new LicenseTokenResult(LicenseTokenVerdict.Malformed, payload);
        }

        // Binding is checked before expiry and version, so a token for another machine reports
        // FingerprintMismatch even if it has also expired.
        if (!MatchesAnyFingerprint(payload, currentFingerprints))
            return new LicenseTokenResult(LicenseTokenVerdict.FingerprintMismatch, payload);

        // Strictly after: at exactly ExpiresAt the trial is still valid.
        if (isTrial && effectiveNow > payload.ExpiresAt!.Value)
            return new LicenseTokenResult(LicenseTokenVerdict.Expired, payload);

        // A token with major_version 3 is valid for app versions 1 to 3 and too old from 4 on.
        if (isPaid && appMajorVersion > payload.MajorVersion!.Value)
            return new LicenseTokenResult(LicenseTokenVerdict.MajorVersionTooOld, payload);

        return new LicenseTokenResult(LicenseTokenVerdict.Valid, payload);
    }

    /// <summary>
    /// Settings-transfer allow-list match: the token's primary <c>fingerprint</c>, or any
    /// entry of its optional <c>fp_list</c>. Tokens without <c>fp_list</c> behave exactly as
    /// before — single machine.
    /// </summary>
    private static bool MatchesAnyFingerprint(LicenseTokenPayload payload, IReadOnlyList<string> currentFingerprints)
    {
        foreach (string current in currentFingerprints)
        {
            // Null or empty machine fingerprints never match, not even an empty fp_list entry.
            if (string.IsNullOrEmpty(current)) continue;
            // Ordinal, so hex case must agree between signer and machine; "AB" and "ab" do not
            // match.
            if (string.Equals(payload.Fingerprint, current, StringComparison.Ordinal)) return true;
            if (payload.FingerprintList != null)
            {
                foreach (string fp in payload.FingerprintList)
                    if (string.Equals(fp, current, StringComparison.Ordinal)) return true;
            }
        }
        return false;
    }

    private static bool IsSignedByAnyTrustedKey(byte[] payloadBytes, byte[] signature, IReadOnlyList<byte[]> trustedPublicKeysSpki)
    {
        foreach (byte[] spki in trustedPublicKeysSpki)
        {
            try
            {
                // A fresh instance per key, because importing replaces the key held by the
                // instance.
                using var ecdsa = ECDsa.Create();
                ecdsa.ImportSubjectPublicKeyInfo(spki, out _);
                if (ecdsa.VerifyData(payloadBytes, signature, HashAlgorithmName.SHA256))
                    return true;
            }
            catch (CryptographicException)
            {
                // Malformed key bytes — not trusted, try the next one.
            }
        }
        // Also reached with an empty key list, so with no trusted keys every token is
        // BadSignature.
        return false;
    }
}
