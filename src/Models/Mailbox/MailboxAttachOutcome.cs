namespace JalviVan.Application.Models.Mailbox;

// What uploading one attachment resolved to.
public enum MailboxAttachOutcome
{
    /// <summary>
    /// Retry and RateLimited may be tried again later; Failed is final.
    /// </summary>
    Uploaded,
    Skipped,
    Retry,
    RateLimited,
    Failed,
}
