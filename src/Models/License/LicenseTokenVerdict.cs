namespace JalviVan.Application.Models.License;

public enum LicenseTokenVerdict
{
    /// <summary>
    /// Result of verifying a licence token on the device; anything but Valid is rejected.
    /// </summary>
    Valid,
    Malformed,
    BadSignature,
    FingerprintMismatch,
    Expired,
    MajorVersionTooOld,
}
