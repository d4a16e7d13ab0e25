/*
 * Which kind of power control a device offers, and whether it is open or locked.
 */
namespace JalviVan.Application.Models.Gear;

public enum PowerKnobKind
{
    None,
    Standard,
    NicRegistry,
}

public enum PowerKnobState
{
    None,

    Open,

    Locked,
}
