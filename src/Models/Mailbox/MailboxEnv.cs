/*
 * Makes a copy of a client's environment details in which each text field is passed through
 * MailboxText.Sanitize, trimmed and cut to 120 characters; null or blank values become empty
 * strings.
 */
namespace JalviVan.Application.Models.Mailbox;

public sealed record MailboxEnv(string? AppVersion, string? Os, string? Cpu, string? Gpu, bool OwlAwake)
{
    private const int MaxFieldLength = 120;

    /// <summary>
    /// Reserved for further environment fields.
    /// </summary>
    public string Plus { get; init; } = string.Empty;

    /// <summary>
    /// OwlAwake is carried over unchanged by the with expression.
    /// </summary>
    public MailboxEnv Sanitized() => this with
    {
        AppVersion = Clip(AppVersion),
        Os = Clip(Os),
        Cpu = Clip(Cpu),
        Gpu = Clip(Gpu),
        Plus = Clip(Plus)
    };

    private static string Clip(string? value)
    {
        if (string.IsNullOrWhiteSpace(value)) return string.Empty;
        var text = MailboxText.Sanitize(value).Trim();
        // A value that is 150 characters after trimming keeps only its first 120.
        return text.Length > MaxFieldLength ? text[..MaxFieldLength] : text;
    }
}
