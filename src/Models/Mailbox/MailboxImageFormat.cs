using System;

namespace JalviVan.Application.Models.Mailbox;

/// <summary>
/// Magic-byte check for mail image attachments — PNG, JPEG, GIF, WebP, BMP.
/// Anything that doesn't match is not treated as an image.
/// </summary>
public static class MailboxImageFormat
{
    public static bool LooksLikeImage(ReadOnlySpan<byte> bytes)
    {
        // Twelve bytes is the longest signature checked (WebP reads up to index 11), so every
        // index below stays in range.
        if (bytes.Length < 12) return false;

        // PNG
        if (bytes[0] == 0x89 && bytes[1] == 0x50 && bytes[2] == 0x4E && bytes[3] == 0x47
            && bytes[4] == 0x0D && bytes[5] == 0x0A && bytes[6] == 0x1A && bytes[7] == 0x0A) return true;

        // JPEG
        if (bytes[0] == 0xFF && bytes[1] == 0xD8 && bytes[2] == 0xFF) return true;

        // GIF87a / GIF89a
        if (bytes[0] == 'G' && bytes[1] == 'I' && bytes[2] == 'F' && bytes[3] == '8'
            && (bytes[4] == '7' || bytes[4] == '9') && bytes[5] == 'a') return true;

        // WebP: RIFF....WEBP
        if (bytes[0] == 'R' && bytes[1] == 'I' && bytes[2] == 'F' && bytes[3] == 'F'
            && bytes[8] == 'W' && bytes[9] == 'E' && bytes[10] == 'B' && bytes[11] == 'P') return true;

        // BMP
        if (bytes[0] == 'B' && bytes[1] == 'M') return true;

        return false;
    }

    /// <summary>
    /// A null array is not an image rather than an error.
    /// </summary>
    public static bool LooksLikeImage(byte[]? bytes) => bytes is not null && LooksLikeImage(bytes.AsSpan());
}
