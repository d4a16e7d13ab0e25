namespace JalviVan.Application.Models.License;

public enum LicenseClientStatus
{
    /// <summary>
    /// Transient statuses can be retried later; definitive ones stay the same on retry.
    /// </summary>
    Ok,                    // license returned and cached
    Network,               // transient
    InvalidKey,            // definitive
    AlreadyActivated,      // definitive: same key activated twice
    DeadlinePassed,        // definitive: key was sent too late
    Rejected,              // definitive: token(s) failed local verify
    DeviceAlreadyLicensed, // the device holds a licence under another key
    NotBound,              // the server has no licence for the fingerprint
    RegistrationClosed,
}
