using JalviVan.Application.Models.Diagnostics;

namespace JalviVan.Application.Models.Journal;

/// <summary>Ko/En labels, severity and hover lines for one event kind key.</summary>
public sealed record JournalKindInfo(
    string Ko,
    string En,
    EventSeverity Severity,
    string? HoverKo = null,
    string? HoverEn = null);

/// <summary>
/// The catalog authority — single Ko source: five layers resolve through the key here.
/// </summary>
public static class JournalKindCatalog
{
    /// <summary>Resolve a kind key; an unknown key falls back to Ko + key tail (kr-coverage guard).</summary>
    public static JournalKindInfo Resolve(string kind) => OwlBridge.Current.ResolveKind(kind);
}
