/*
 * Describes one file attached to a mailbox message and tracks its upload progress through
 * init-only flags, so each change produces a new record.
 */
namespace JalviVan.Application.Models.Mailbox;

public sealed record MailboxAttachment(
    string FileName,
    long   SizeBytes,
    string LocalPath)
{
    public string ClientAttachId { get; init; } = string.Empty;
    public string ServerId       { get; init; } = string.Empty;
    public bool   HasThumbnail   { get; init; }
    public bool   OriginalDone      { get; init; }
    public bool   ThumbnailDone     { get; init; }
    public bool   OriginalFailed    { get; init; }
    /// <summary>
    /// ThumbnailDone must be true even when HasThumbnail is false, otherwise the upload never
    /// counts as complete.
    /// </summary>
    public bool   IsUploadComplete  => OriginalDone && ThumbnailDone;
    /// <summary>
    /// Judges by file extension alone, case-insensitively: "photo.JPG" counts as an image,
    /// "photo.gif" does not.
    /// </summary>
    public bool   IsImage =>
        FileName.EndsWith(".png",  StringComparison.OrdinalIgnoreCase) ||
        FileName.EndsWith(".jpg",  StringComparison.OrdinalIgnoreCase) ||
        FileName.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase);
}
