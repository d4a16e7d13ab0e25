/*
 * Event kinds for the Care log, grouped into session, power, apply and restore, and other entries.
 */
namespace JalviVan.Application.Models.Care;

public enum CareLogEventKind
{
    SessionStart,
    SessionEnd,

    PowerApplied,
    PowerRestored,

    Applied,
    Restored,

    HandFailed,

    GateEpisode,

    OrphanSwept,

    DesignationsUnseen,
}
