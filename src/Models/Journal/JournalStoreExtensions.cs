using System;
using System.Threading.Tasks;
using JalviVan.Application.Abstractions;

namespace JalviVan.Application.Models.Journal;

/// <summary>
/// Convenience for persistence triggers: a background task that awaits
/// <see cref="IJournalStore.AppendAsync"/> and logs + swallows failures, so a journal IO error can
/// never interrupt the triggering path.
/// </summary>
public static class JournalStoreExtensions
{
    /// <summary>
    /// The discard drops the task, so the caller returns before the write finishes and never sees
    /// its outcome.
    /// </summary>
    public static void AppendFireAndForget(this IJournalStore store, JournalEntry entry, EasyLog? log = null)
        => _ = AppendSafeAsync(store, entry, log);

    private static async Task AppendSafeAsync(IJournalStore store, JournalEntry entry, EasyLog? log)
    {
        try
        {
            // ConfigureAwait(false) keeps the continuation off the caller's context.
            await store.AppendAsync(entry).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            // Any failure is logged with the kind and message, then swallowed. With no log given,
            // the failure is silent.
            log?.Invoke("log_journal_write_fail_fmt", entry.Kind, e.Message);
        }
    }
}
