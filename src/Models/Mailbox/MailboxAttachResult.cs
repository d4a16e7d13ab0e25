/*
 * Wraps the outcome of one attachment upload in a record, with one shared instance per outcome,
 * and reports whether that outcome is final.
 */
namespace JalviVan.Application.Models.Mailbox;

public sealed record MailboxAttachResult(MailboxAttachOutcome Outcome)
{
    public static MailboxAttachResult Uploaded    { get; } = new(MailboxAttachOutcome.Uploaded);
    public static MailboxAttachResult Skipped     { get; } = new(MailboxAttachOutcome.Skipped);
    public static MailboxAttachResult Retry       { get; } = new(MailboxAttachOutcome.Retry);
    public static MailboxAttachResult RateLimited { get; } = new(MailboxAttachOutcome.RateLimited);
    public static MailboxAttachResult Failed      { get; } = new(MailboxAttachOutcome.Failed);

    public bool IsSettled => IsSettledOutcome(Outcome);

    /// <summary>
    /// Only Retry and RateLimited count as unsettled, so Uploaded, Skipped, Failed and any other
    /// enum value return true.
    /// </summary>
    public static bool IsSettledOutcome(MailboxAttachOutcome outcome) =>
        outcome is not (MailboxAttachOutcome.Retry or MailboxAttachOutcome.RateLimited);
}
