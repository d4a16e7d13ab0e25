using System;
using System.Text;

namespace JalviVan.Application.Models.Mailbox;

/// <summary>
/// Untrusted text (etiquette, filenames) coming from a peer PC.
/// </summary>
public static class MailboxText
{
    /// <summary>Filenames we accept as attachments, lowercase without the dot.</summary>
    public static readonly string[] AllowedExtensions =
    {
        "png", "jpg", "jpeg", "gif", "webp", "bmp",
        "zip", "7z",
        "txt", "log"
    };

    /// <summary>
    /// Strip control / bidi / zero-width characters so a hostile etiquette string
    /// can't reverse text direction or hide content. Newlines and tabs are kept.
    /// </summary>
    public static string Sanitize(string input, int maxLength = 0)
    {
        // Null and empty input both come back as an empty string, so callers never receive null.
        if (string.IsNullOrEmpty(input)) return string.Empty;
        var sb = new StringBuilder(input.Length);
        foreach (var ch in input)
        {
            // Newline and tab count as control characters, so they must be let through before the
            // IsControl check below drops them.
            if (ch == '\n' || ch == '\t') { sb.Append(ch); continue; }
            // Carriage returns are dropped, so CRLF text comes out as plain LF.
            if (ch == '\r') continue;
            if (char.IsControl(ch)) continue;
            if (IsBidiControl(ch) || IsInvisible(ch)) continue;
            sb.Append(ch);
        }
        var result = sb.ToString();
        // A maxLength of zero or less means no limit. The cut is applied after filtering, so it
        // counts only the characters that were kept.
        return maxLength > 0 && result.Length > maxLength
            ? result[..maxLength]
            : result;
    }

    /// <summary>
    /// Normalise a peer-supplied filename into a safe leaf name: drop any path
    /// component (zip-slip / directory traversal), neutralise characters NTFS
    /// rejects, and never return an empty or dot-only name.
    /// </summary>
    public static string SanitizeFileName(string name)
    {
        if (string.IsNullOrWhiteSpace(name)) return "file";

        // Both separators are mapped to '/' so one search finds the last path component, whichever
        // style the peer used.
        var leaf = name.Replace('\\', '/');
        var slash = leaf.LastIndexOf('/');
        // For example, "..\\..\\evil.exe" becomes "evil.exe".
        if (slash >= 0) leaf = leaf[(slash + 1)..];

        var sb = new StringBuilder(leaf.Length);
        foreach (var ch in leaf)
        {
            if (char.IsControl(ch) || IsBidiControl(ch) || IsInvisible(ch)) continue;
            sb.Append(IsUnsafeForFileName(ch) ? '_' : ch);
        }

        // NTFS cannot save "report." or "  name"; strip trailing dots/spaces.
        var result = sb.ToString().Trim().Trim('.', ' ');
        // A name made only of dots, spaces or stripped characters would otherwise end up empty.
        if (result.Length == 0) return "file";

        // Keep things well under the 260-char MAX_PATH budget even combined with
        // the user's save folder; preserve the extension when we truncate.
        const int maxLength = 120;
        if (result.Length <= maxLength) return result;

        var dot = result.LastIndexOf('.');
        // Only an extension of up to 11 characters, dot included, is kept. For example, a
        // 130-character name ending in ".jpeg" becomes its first 115 characters plus ".jpeg", 120
        // in total.
        if (dot > 0 && result.Length - dot <= 11)
        {
            var ext = result[dot..];
            return result[..(maxLength - ext.Length)] + ext;
        }
        return result[..maxLength];
    }

    /// <summary>True when the file extension is on the accept-list. Judged on the
    /// filename PC B sent, never on content.</summary>
    public static bool IsAllowedFileName(string name)
    {
        if (string.IsNullOrWhiteSpace(name)) return false;
        var dot = name.LastIndexOf('.');
        // A name with no dot, or one ending in a dot such as "archive.", has no extension and is
        // rejected.
        if (dot < 0 || dot == name.Length - 1) return false;
        // Lowercased so that "PNG" and "png" match the lowercase list.
        var ext = name[(dot + 1)..].ToLowerInvariant();
        return Array.IndexOf(AllowedExtensions, ext) >= 0;
    }

    private static bool IsBidiControl(char ch) =>
        ch is '\u200E' or '\u200F' or '\u202A' or '\u202B' or '\u202C' or '\u202D' or '\u202E'
           or '\u2066' or '\u2067' or '\u2068' or '\u2069' or '\u061C';

    private static bool IsInvisible(char ch) =>
        ch is '\u200B' or '\u200C' or '\u200D' or '\uFEFF' or '\u2060';

    private static bool IsUnsafeForFileName(char ch) =>
        ch is '<' or '>' or ':' or '"' or '/' or '\\' or '|' or '?' or '*';
}
