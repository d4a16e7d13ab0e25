using System.Security.Cryptography;
using JalviVan.Application.Models.License;

namespace JalviVan.Application.Tests;

public sealed class LicenseTests
{
    private const string Fingerprint = "ab12";
    private static readonly DateTimeOffset Now = new(2026, 6, 1, 0, 0, 0, TimeSpan.Zero);
    private readonly ECDsa _key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
    private byte[][] Trusted => [_key.ExportSubjectPublicKeyInfo()];

    private static LicenseTokenPayload Paid => new() { Fingerprint = Fingerprint, Type = LicenseTokenPayload.TypePaid, MajorVersion = 2 };

    [Fact]
    public void SignedPaidTokenVerifiesAndUnlocksPlus()
    {
        var token = LicenseTokenSigner.Sign(Paid, _key);

        Assert.Equal(LicenseTokenVerdict.Valid, LicenseTokenVerifier.Verify(token, Trusted, Fingerprint, 2, Now).Verdict);
        var access = PlusAccessEvaluator.Evaluate(Fingerprint, [token], Trusted, 2, Now);
        Assert.True(access.IsUnlocked);
        Assert.Equal(LicenseTokenPayload.TypePaid, access.ActiveType);
    }

    [Fact]
    public void TokenSignedByUntrustedKeyIsTampering()
    {
        using var other = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        var token = LicenseTokenSigner.Sign(Paid, other);

        Assert.Equal(LicenseTokenVerdict.BadSignature, LicenseTokenVerifier.Verify(token, Trusted, Fingerprint, 2, Now).Verdict);
        var access = PlusAccessEvaluator.Evaluate(Fingerprint, [token], Trusted, 2, Now);
        Assert.Equal((PlusAccessState.Locked, PlusLockReason.TamperingDetected), (access.State, access.LockReason));
    }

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
        var expires = Now.AddDays(-1);
        var token = LicenseTokenSigner.Sign(
            new LicenseTokenPayload { Fingerprint = Fingerprint, Type = LicenseTokenPayload.TypeTrial, ExpiresAt = expires }, _key);

        var access = PlusAccessEvaluator.Evaluate(Fingerprint, [token], Trusted, 2, Now);

        Assert.Equal((PlusAccessState.Locked, PlusLockReason.TrialExpired), (access.State, access.LockReason));
        Assert.Equal(expires, access.TrialExpiresAt);
    }
}
