namespace JalviVan.Application.Models.Mailbox;

/// <summary>
/// Server-advertised mail limits: how long a message may be, how big an
/// attachment, how many per message, and the reply poll cadence clamp
/// (seconds). <see cref="Default"/> holds the values used until the server's
/// limits are known.
/// </summary>
public sealed record MailboxLimits(int MaxTextLength, long MaxAttachmentBytes, int MaxAttachmentsPerMessage)
{
    /// <summary>
    /// Defaults are 4000 characters, 10 MiB (10485760 bytes) per attachment and 5 attachments per
    /// message.
    /// </summary>
    public static MailboxLimits Default { get; } = new(4000, 10L * 1024 * 1024, 5);
    public int MinPollSeconds { get; init; } = 3;
    public int MaxPollSeconds { get; init; } = 60;

    /// <summary>False on garbage from a misbehaving server → keep the defaults.</summary>
    public bool IsSane =>
        MaxTextLength is >= 100 and <= 100000 &&
        MaxAttachmentBytes is >= 64L * 1024 and <= 50L * 1024 * 1024 &&
        MaxAttachmentsPerMessage is >= 1 and <= 20 &&
        MinPollSeconds is >= 1 and <= 3600 &&
        MaxPollSeconds is >= 1 and <= 3600 &&
        MinPollSeconds <= MaxPollSeconds;
}
