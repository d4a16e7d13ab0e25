using JalviVan.Application.Models.Journal;

namespace JalviVan.Application.Abstractions;

/// <summary>The journal's persistence, handed in by the app.</summary>
public interface IJournalStore
{
    Task AppendAsync(JournalEntry entry);
}

/// <summary>A log line by key with its format arguments.</summary>
public delegate void EasyLog(string key, params object?[] args);
