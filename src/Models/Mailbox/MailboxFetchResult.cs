namespace JalviVan.Application.Models.Mailbox;

public sealed record MailboxFetchResult(
    IReadOnlyList<MailboxMessage> Messages,
    bool                          Approved)
{
    /// <summary>
    /// Empty sets ServerAnswered to false, so callers can tell it apart from a real empty chat.
    /// </summary>
    public static MailboxFetchResult Empty { get; } = new(Array.Empty<MailboxMessage>(), false) { ServerAnswered = false };

    public bool                     Muted { get; init; }
    /// <summary>
    /// Cursor has no default, so on Empty and other results built without it, it is null despite
    /// the non-nullable type.
    /// </summary>
    public string                   Cursor { get; init; }
    public bool                     HasMore { get; init; }
    public IReadOnlyList<string>    DeletedIds { get; init; } = Array.Empty<string>();

    // Не отличим «пустой чат» от «сервер не ответил» по Count == 0, значит
    // сторожу нужен явный флаг.
    public bool                     ServerAnswered { get; init; } = true;
}
