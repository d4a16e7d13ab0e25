/*
 * Records serialized as JSON request bodies for the native owl_call operations.
 */
using System.Text.Json.Serialization;
using JalviVan.Application.Models.Journal;

namespace JalviVan.Application;

public sealed record WireEntriesLoadReq(List<JournalEntry> Entries);

public sealed record WireHandleReq(long Handle);
