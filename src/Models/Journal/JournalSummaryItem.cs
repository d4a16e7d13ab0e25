/*
 * Immutable record bundling a kind, target, count, spread days and last-seen time.
 */
namespace JalviVan.Application.Models.Journal;

public sealed record JournalSummaryItem(
    string Kind,
    string Target,
    int Count,
    int SpreadDays,
    DateTimeOffset LastSeen);
