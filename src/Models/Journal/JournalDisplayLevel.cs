namespace JalviVan.Application.Models.Journal;

// Four levels of display emphasis. The lowest two stay present but quiet; the
// highest two are the colours the user is meant to stop on.
public enum JournalDisplayLevel
{
    Hidden,
    Weak,
    Caution,
    Danger,
}
