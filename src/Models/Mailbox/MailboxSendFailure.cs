/*
 * Why a mailbox send failed, with None when it did not.
 */
namespace JalviVan.Application.Models.Mailbox;

public enum MailboxSendFailure
{
    None,
    Network,
    ServerError,
    RateLimited,
    QuotaUnapproved,
    QuotaDaily,
    TooLarge,
    Muted,
    Rejected,
}
