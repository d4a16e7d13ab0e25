using System;

namespace JalviVan.Application.Models.Mailbox;

public sealed record MailboxSendContext(DateTime? ClearedAtUtc, MailboxEnv? Env)
{
    /// <summary>Whether the client's environment is shared; true by default.</summary>
    public bool SpecsShared { get; init; } = true;

    /// <summary>
    /// Shared instance with no clear time and no environment; SpecsShared stays true.
    /// </summary>
    public static MailboxSendContext Empty { get; } = new(null, null);
}
