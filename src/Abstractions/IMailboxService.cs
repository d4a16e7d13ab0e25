using JalviVan.Application.Models.Mailbox;

namespace JalviVan.Application.Abstractions;

/// <summary>
/// Contract for the in-app mailbox to the support team. Send first, then attach using the server id
/// the send returned.
/// </summary>
public interface IMailboxService
{
    // Sends one message. The context carries the device's account, firmware
    // version and current identity.
    Task<MailboxSendResult> SendAsync(
        MailboxMessage message,
        MailboxSendContext context,                 CancellationToken cancellationToken = default);

    // Upload one attachment for an already-sent message.
    Task<MailboxAttachResult> AttachAsync(
        string serverMsgId,
        MailboxAttachment attachment,
        MailboxAttachmentKind kind,
        CancellationToken cancellationToken = default);

    // Fetch calnevia's replies since the cursor.
    Task<MailboxFetchResult> FetchAsync(
        string cursor,
        CancellationToken cancellationToken = default);

    // Delete everything the live account wrote on the server.
    Task<DateTime?> ClearAsync(
        CancellationToken cancellationToken = default);

    // The calnevia-owned text limits for subject and body.
    Task<MailboxLimits> FetchLimitsAsync(
        CancellationToken cancellationToken = default);

    // Download an inbound attachment for in-app display.
    Task<byte[]> DownloadAttachmentAsync(
        string attachmentId,
        MailboxAttachmentKind kind,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Raised when a fetch finds replies the device has not seen yet; Start and Stop control the
    /// polling that raises it.
    /// </summary>
    event EventHandler NewMailArrived;
    void Start();
    void Stop();
}
