using System.Collections.Generic;

namespace JalviVan.Application.Models.License;

/// <summary>
/// Coarse lock reason surfaced to UI and telemetry so support can see WHY a locked install is
/// like it is.
/// </summary>
public enum PlusLockReason
{
    None,
    NoTokenAtAll,
    /// <summary>An expired trial token was seen and no valid token exists.</summary>
    TrialExpired,
    MajorVersionTooOld,
    FingerprintMismatch,
    /// <summary>A token was malformed or its signature did not verify.</summary>
    TamperingDetected,
}

public enum PlusAccessState
{
    /// <summary>Still loading stored bundles — distinct from "loaded, no access".</summary>
    Pending,
    Locked,
    Unlocked,
}

/// <summary>
/// Result of folding a bundle of license tokens into one answer. <paramref name="ActiveType"/>
/// tells the UI what to call it ("paid" / "free" / "trial").
/// </summary>
public sealed record PlusAccess(
    PlusAccessState State,
    PlusLockReason LockReason,
    string? ActiveType,
    System.DateTimeOffset? TrialExpiresAt)
{
    /// <summary>True exactly when Plus features are usable.</summary>
    public bool IsUnlocked => State == PlusAccessState.Unlocked;
}

/// <summary>
/// Pure decision: current fingerprint × stored token bundle × embedded trusted keys ×
/// compiled major version × clock → access state.
///
/// Rule: any valid paid token wins, then any valid free token, then any valid trial. With no
/// valid token, the lock reason prefers an expired trial (so the UI can explain the cutoff),
/// then a too-old major version, then a fingerprint mismatch, then a bad token.
/// </summary>
public static class PlusAccessEvaluator
{
    /// <param name="currentFingerprint">SHA-256 hex fingerprint of THIS machine, or null when unreadable.</param>
    /// <param name="storedTokens">Every stored token, any order, any count; empty list = "no tokens to judge".</param>
    /// <param name="trustedPublicKeysSpki">Embedded trusted public keys in SPKI form.</param>
    /// <param name="appMajorVersion">Compiled major version of the app.</param>
    /// <param name="effectiveNow">Clock used for trial expiry.</param>
    public static PlusAccess Evaluate(
        string? currentFingerprint,
        IReadOnlyList<string> storedTokens,
        IReadOnlyList<byte[]> trustedPublicKeysSpki,
        int appMajorVersion,
        System.DateTimeOffset effectiveNow) =>
        Evaluate(currentFingerprints: currentFingerprint == null ? null : [currentFingerprint],
            storedTokens, trustedPublicKeysSpki, appMajorVersion, effectiveNow);

    /// <summary>
    /// Variant taking EVERY trusted fingerprint the machine provides, so a token bound to any
    /// of the machine's fingerprint forms still counts. Unlocks when ANY stored token matches
    /// ANY of those fingerprints.
    /// </summary>
    public static PlusAccess Evaluate(
        IReadOnlyList<string>? currentFingerprints,
        IReadOnlyList<string> storedTokens,
        IReadOnlyList<byte[]> trustedPublicKeysSpki,
        int appMajorVersion,
        System.DateTimeOffset effectiveNow)
    {
        // A null list means the fingerprint is still unknown, which gives Pending rather than
        // Locked. An empty list is not null, so it is evaluated and every token fails the match.
        if (currentFingerprints == null)
            return new PlusAccess(PlusAccessState.Pending, PlusLockReason.None, null, null);

        LicenseTokenPayload? bestPaid = null, bestFree = null, bestTrial = null;
        System.DateTimeOffset? sawTrialAt = null;
        bool sawMajorOld = false, sawFpMismatch = false, sawBad = false;

        // Order does not matter for the outcome kind; among several valid tokens of one type the
        // last one seen is kept.
        foreach (string raw in storedTokens)
        {
            LicenseTokenResult r = LicenseTokenVerifier.Verify(
                raw, trustedPublicKeysSpki, currentFingerprints, appMajorVersion, effectiveNow);
            switch (r.Verdict)
            {
                case LicenseTokenVerdict.Valid:
                    // Payload is non-null for Valid. Anything that is neither paid nor free has
                    // passed the verifier as a trial.
                    if (r.Payload!.Type == LicenseTokenPayload.TypePaid) bestPaid = r.Payload;
                    else if (r.Payload.Type == LicenseTokenPayload.TypeFree) bestFree = r.Payload;
                    else bestTrial = r.Payload;
                    break;
                case LicenseTokenVerdict.Expired:
                    // Last expired trial seen wins. The verifier always sets a payload for
                    // Expired, so this is never null here.
                    sawTrialAt = r.Payload?.ExpiresAt;
                    break;
                case LicenseTokenVerdict.MajorVersionTooOld:
                    sawMajorOld = true;
                    break;
                case LicenseTokenVerdict.FingerprintMismatch:
                    sawFpMismatch = true;
                    break;
                // Catches Malformed and BadSignature, reported below as TamperingDetected.
                default:
                    sawBad = true;
                    break;
            }
        }

        // Precedence paid, then free, then trial, whatever the token order; only the trial path
        // carries an expiry to the UI.
        if (bestPaid != null)
            return new PlusAccess(PlusAccessState.Unlocked, PlusLockReason.None, LicenseTokenPayload.TypePaid, null);
        if (bestFree != null)
            return new PlusAccess(PlusAccessState.Unlocked, PlusLockReason.None, LicenseTokenPayload.TypeFree, null);
        if (bestTrial != null)
            return new PlusAccess(PlusAccessState.Unlocked, PlusLockReason.None, LicenseTokenPayload.TypeTrial, bestTrial.ExpiresAt);

        // With no valid token, the reason follows this fixed priority no matter how many tokens
        // fell into each category. An empty token list gives NoTokenAtAll.
        var reason = sawTrialAt != null ? PlusLockReason.TrialExpired :
                     sawMajorOld        ? PlusLockReason.MajorVersionTooOld :
                     sawFpMismatch      ? PlusLockReason.FingerprintMismatch :
                     sawBad             ? PlusLockReason.TamperingDetected :
                                          PlusLockReason.NoTokenAtAll;
        // TrialExpiresAt is filled on the locked path only when an expired trial was seen, so the
        // UI can show the cutoff.
        return new PlusAccess(PlusAccessState.Locked, reason, null, sawTrialAt);
    }
}
