/*
 * Exercises the licence path from end to end. LicenseTokenSigner signs a payload with a P-256 key.
 * LicenseTokenVerifier checks the token string against the exported public keys, the expected
 * fingerprint, a major version and a clock, and reports a verdict. PlusAccessEvaluator folds a
 * list of tokens into a PlusAccess that carries a state, a lock reason, an active type and a trial
 * cutoff. The second class covers the helpers around it: device fingerprint folding, SMBIOS UUID
 * screening, picking and tidying a bilingual server message, and the gate policy that reads a
 * PlusAccess.
 */
using System.Security.Cryptography;
using JalviVan.Application.Models.License;

namespace JalviVan.Application.Tests;

public sealed class LicenseTests
{
    /// <summary>
    /// The fingerprint every token is signed for, and the same value every Verify and Evaluate call
    /// expects, so a match is the normal case here.
    /// </summary>
    private const string Fingerprint = "ab12";
    /// <summary>
    /// A fixed clock for the verifier and evaluator, so expiry outcomes do not depend on when the
    /// tests run.
    /// </summary>
    private static readonly DateTimeOffset Now = new(2026, 6, 1, 0, 0, 0, TimeSpan.Zero);
    /// <summary>
    /// A fresh P-256 key for each test class instance. Its private half signs the tokens and its
    /// public half is the only trusted key.
    /// </summary>
    private readonly ECDsa _key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
    /// <summary>
    /// Trusted keys are SubjectPublicKeyInfo bytes. This list holds only the public half of _key,
    /// so a token signed with any other key cannot verify.
    /// </summary>
    private byte[][] Trusted => [_key.ExportSubjectPublicKeyInfo()];

    /// <summary>
    /// A paid payload for major version 2, which matches the version 2 passed to Verify and
    /// Evaluate below.
    /// </summary>
    private static LicenseTokenPayload Paid => new() { Fingerprint = Fingerprint, Type = LicenseTokenPayload.TypePaid, MajorVersion = 2 };

    [Fact]
    public void SignedPaidTokenVerifiesAndUnlocksPlus()
    {
        var token = LicenseTokenSigner.Sign(Paid, _key);

        // The verifier verdict is checked on its own before the evaluator. A failure here
        // therefore points at signing or verification, not at the access rules.
        Assert.Equal(LicenseTokenVerdict.Valid, LicenseTokenVerifier.Verify(token, Trusted, Fingerprint, 2, Now).Verdict);
        var access = PlusAccessEvaluator.Evaluate(Fingerprint, [token], Trusted, 2, Now);
        Assert.True(access.IsUnlocked);
        Assert.Equal(LicenseTokenPayload.TypePaid, access.ActiveType);
    }

    [Fact]
    public void TokenSignedByUntrustedKeyIsTampering()
    {
        // A well-formed token from a key outside Trusted. Verification reports BadSignature, and
        // the evaluator turns that into a tamper lock rather than a missing-licence lock.
        using var other = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        var token = LicenseTokenSigner.Sign(Paid, other);

        Assert.Equal(LicenseTokenVerdict.BadSignature, LicenseTokenVerifier.Verify(token, Trusted, Fingerprint, 2, Now).Verdict);
        var access = PlusAccessEvaluator.Evaluate(Fingerprint, [token], Trusted, 2, Now);
        Assert.Equal((PlusAccessState.Locked, PlusLockReason.TamperingDetected), (access.State, access.LockReason));
    }

    /// <summary>
    /// Every input must stop at framing and none may reach the signature check. The inputs are
    /// null, empty, an unknown version prefix, too few dot-separated parts, too many parts, and a
    /// character outside the encoding alphabet.
    /// </summary>
    [Theory]
    [InlineData(null)]
    [InlineData("")]
    [InlineData("v2.e30.AAAA")]
    [InlineData("v1.e30")]
    [InlineData("v1.e30.AA.AA")]
    [InlineData("v1.e3!0.AAAA")]
    public void BadFramingIsMalformed(string? token) =>
        Assert.Equal(LicenseTokenVerdict.Malformed, LicenseTokenVerifier.Verify(token, Trusted, Fingerprint, 2, Now).Verdict);

    [Fact]
    public void ExpiredTrialLocksWithItsCutoff()
    {
        // A trial that ended one day before Now. The evaluator must report TrialExpired and pass
        // the cutoff through unchanged as TrialExpiresAt.
        var expires = Now.AddDays(-1);
        var token = LicenseTokenSigner.Sign(
            new LicenseTokenPayload { Fingerprint = Fingerprint, Type = LicenseTokenPayload.TypeTrial, ExpiresAt = expires }, _key);

        var access = PlusAccessEvaluator.Evaluate(Fingerprint, [token], Trusted, 2, Now);

        Assert.Equal((PlusAccessState.Locked, PlusLockReason.TrialExpired), (access.State, access.LockReason));
        Assert.Equal(expires, access.TrialExpiresAt);
    }
}

public sealed class LicenseSupportTests
{
    [Fact]
    public void FingerprintFoldsStablyAndRejectsPlaceholderUuids()
    {
        // Compute is deterministic, gives different results for different inputs, and always
        // yields 64 lowercase hex characters.
        Assert.Equal(DeviceFingerprint.Compute("uuid-1"), DeviceFingerprint.Compute("uuid-1"));
        Assert.NotEqual(DeviceFingerprint.Compute("uuid-1"), DeviceFingerprint.Compute("uuid-2"));
        Assert.Matches("^[0-9a-f]{64}$", DeviceFingerprint.Compute("uuid-1"));
        Assert.Equal("disk", DeviceFingerprint.SourceTag(DeviceFingerprintSource.SystemDiskSerial));
        // Surrounding spaces are tolerated. The rejected inputs are an all-F UUID in mixed case, a
        // placeholder pattern, filler text and a UUID containing a non-hex character.
        Assert.True(DeviceFingerprint.IsUsableSmbiosUuid(" 4C4C4544-0042-3510-8052-B4C04F565631 "));
        Assert.False(DeviceFingerprint.IsUsableSmbiosUuid("FFFFFFFF-ffff-FFFF-FFFF-FFFFFFFFFFFF"));
        Assert.False(DeviceFingerprint.IsUsableSmbiosUuid("03000200-0400-0500-0006-000700080009"));
        Assert.False(DeviceFingerprint.IsUsableSmbiosUuid("To be filled by O.E.M."));
        Assert.False(DeviceFingerprint.IsUsableSmbiosUuid("4C4C4544-0042-3510-8052-B4C04F56563G"));
    }

    [Fact]
    public void ServerMessagePicksTheLanguageAndTidiesIt()
    {
        var message = new LicenseServerMessage(" 키가\n 만료됐어요 ", "Key expired");

        // The language tag is matched ignoring case. ko-KR and null both take the Korean text,
        // whose line break and padding collapse to a single space with the ends trimmed.
        Assert.Equal("Key expired", message.For("EN-us"));
        Assert.Equal("키가 만료됐어요", message.For("ko-KR"));
        Assert.Equal("키가 만료됐어요", message.For(null));
        // When the chosen text is null, empty or blank, the other language is used. Null comes
        // back only when neither text has content.
        Assert.Equal("only", new LicenseServerMessage(null, "only").For("ko"));
        Assert.Equal("기기 한도에 도달했습니다", new LicenseServerMessage("기기 한도에 도달했습니다", "").For("en-US"));
        Assert.Equal("only", new LicenseServerMessage(" ", "only").For("ko"));
        Assert.Null(new LicenseServerMessage(" ", null).For("ko"));
        // A 400-character text comes back 301 characters long, so long messages are clipped.
        Assert.Equal(301, new LicenseServerMessage(new string('가', 400), null).For("ko")!.Length);
    }

    [Fact]
    public void PlusGateNeedsAnUnlockedLicence()
    {
        var unlocked = new PlusAccess(PlusAccessState.Unlocked, PlusLockReason.None, LicenseTokenPayload.TypePaid, null);
        var locked = new PlusAccess(PlusAccessState.Locked, PlusLockReason.NoTokenAtAll, null, null);

        // Journal collection needs both the owl switch and an unlocked licence. A care session
        // needs only the unlocked licence.
        Assert.True(PlusGatePolicy.MayCollectJournal(owlEnabled: true, unlocked));
        Assert.False(PlusGatePolicy.MayCollectJournal(owlEnabled: false, unlocked));
        Assert.False(PlusGatePolicy.MayCollectJournal(owlEnabled: true, locked));
        Assert.True(PlusGatePolicy.MayStartCareSession(unlocked));
        Assert.False(PlusGatePolicy.MayStartCareSession(locked));
    }
}
