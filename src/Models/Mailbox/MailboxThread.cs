using System;
using System.Collections.Generic;
using System.Linq;

namespace JalviVan.Application.Models.Mailbox;

/// <summary>
/// Pure read-model helpers over a thread of messages. Kept free of storage and
/// DI so the merge/unread logic works on plain data.
/// </summary>
public static class MailboxThread
{
    /// <summary>
    /// Merge the persisted confirmed copy with the remote outbox.
    ///
    /// An entry can exist in both the confirmed list and the outbox. A naive
    /// concat would render the same message twice, so any confirmed copy wins
    /// and the duplicate outbox entry is dropped.
    /// </summary>
    public static IReadOnlyList<MailboxMessage> Merge(
        IReadOnlyList<MailboxMessage> confirmed,
        IReadOnlyList<MailboxMessage> outbox)
    {
        // Messages with a null or empty ClientMsgId never enter this set, so such outbox entries
        // are always kept.
        var acknowledged = confirmed
            .Where(m => !string.IsNullOrEmpty(m.ClientMsgId))
            .Select(m => m.ClientMsgId!)
            .ToHashSet(StringComparer.Ordinal);

        // The extra tie-breaks give a fixed order when timestamps are equal, so the rendered
        // thread does not reshuffle between merges.
        return confirmed
            .Concat(outbox.Where(m => !acknowledged.Contains(m.ClientMsgId)))
            .OrderBy(m => m.SentUtc)
            .ThenBy(m => m.Id, StringComparer.Ordinal)
            .ThenBy(m => m.ClientMsgId, StringComparer.Ordinal)
            .ToList();
    }

    /// <summary>
    /// Unread = messages FROM PC B that were sent after the local read marker.
    /// Note <see cref="MailboxMessage.SentUtc"/> is the *peer's* clock on an
    /// incoming message, so this is only as good as PC A's clock relative to PC
    /// B's.
    /// </summary>
    public static int CountUnread(
        IReadOnlyList<MailboxMessage> messages,
        DateTime lastReadUtc) =>
        messages.Count(m =>
            m.Direction == MailboxDirection.FromCalnevia &&
            m.SentUtc > lastReadUtc);
}
