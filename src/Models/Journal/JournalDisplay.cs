using JalviVan.Application.Models.Diagnostics;

namespace JalviVan.Application.Models.Journal;

/// <summary>
/// Decides whether a journal event gets a normal log line or the louder "continuous session" line.
/// </summary>
public static class JournalDisplay
{
    /// <summary>
    /// Passes the target string straight to OwlBridge.Current; this wrapper does no checks of its
    /// own.
    /// </summary>
    public static bool IsSystemHostTarget(string target)
        => OwlBridge.Current.IsSystemHostTarget(target);

    /// <summary>
    /// The display level an entry deserves, derived from its catalog severity and the spread of
    /// days its target has appeared on.
    /// </summary>
    public static JournalDisplayLevel Evaluate(EventSeverity catalogSeverity, string target, int spreadDays, int count = 1)
        => OwlBridge.Current.EvaluateDisplay(catalogSeverity, target, spreadDays, count);
}
