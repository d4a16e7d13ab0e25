/*
 * Result of one send attempt: Ok holds the confirmed message and no failure, while Fail holds a
 * failure reason and a null message.
 */
namespace JalviVan.Application.Models.Mailbox;

public sealed record MailboxSendResult(
    bool              Success,
    MailboxMessage?   Confirmed,
    MailboxSendFailure Failure)
{
    public static MailboxSendResult Ok(MailboxMessage confirmed) =>
        new(true, confirmed, MailboxSendFailure.None);

    public static MailboxSendResult Fail(MailboxSendFailure failure) =>
        new(false, null, failure);
}
