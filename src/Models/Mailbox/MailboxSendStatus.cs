/*
 * States of an outgoing message: pending, sent, failed or uploading.
 */
namespace JalviVan.Application.Models.Mailbox;

// Tracked device-side.
public enum MailboxSendStatus
{
    Pending,
    Sent,
    Failed,
    Uploading,
}
