namespace JalviVan.Application.Models.Mailbox;

// Device-side point of view.
public enum MailboxDirection
{
    /// <summary>
    /// FromUser is sent from this device; FromCalnevia is a reply from the support side.
    /// </summary>
    FromUser,
    FromCalnevia,
}
