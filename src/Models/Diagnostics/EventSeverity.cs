namespace JalviVan.Application.Models.Diagnostics;

/// <summary>
/// How alarming an error event is.
/// </summary>
public enum EventSeverity
{
    /// <summary>
    /// Ordered from harmless to alarming.
    /// </summary>
    Benign,
    Caution,
    Danger,
}
