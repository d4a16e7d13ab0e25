/*
 * Selects whether a mailbox attachment call uses the original or its thumbnail.
 */
namespace JalviVan.Application.Models.Mailbox;

public enum MailboxAttachmentKind
{
    Original,
    Thumbnail,
}
