/*
 * Mutable local state of one chat: its cursor, approval flag, received messages, pending outbox,
 * and last-read and cleared timestamps.
 */
namespace JalviVan.Application.Models.Mailbox;

public sealed class MailboxLocalState
{
    public string?                          Cursor      { get; set; }
    public bool                             Approved    { get; set; }
    public List<MailboxMessage>             Messages    { get; set; } = new();
    public List<MailboxMessage>             Outbox      { get; set; } = new();
    /// <summary>
    /// DateTime.MinValue is earlier than any real timestamp.
    /// </summary>
    public DateTime                         LastReadUtc { get; set; } = DateTime.MinValue;
    public DateTime?                        ClearedAtUtc{ get; set; }
}
