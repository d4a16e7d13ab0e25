/*
 * Immutable record of one chat message, holding its direction, send status and attachments.
 * Attachments default to an empty array rather than null.
 */
namespace JalviVan.Application.Models.Mailbox;

public sealed record MailboxMessage(
    string            Id,
    string            ClientMsgId,
    MailboxDirection  Direction,
    string            Text,
    DateTime          SentUtc,
    MailboxSendStatus Status)
{
    public IReadOnlyList<MailboxAttachment> Attachments { get; init; } = Array.Empty<MailboxAttachment>();
}
