/*
 * Thermal trend verdicts: too little data, steady, warming or cooling.
 */
namespace JalviVan.Application.Models.Journal;

public enum ThermalTrendKind
{
    Insufficient,
    Steady,
    Warmer,
    Cooler,
}
