/*
 * Holds the 30 percent load figure the journal treats as idle.
 */
namespace JalviVan.Application.Models.Journal;

public static class LoadCross
{
    public const double IdleLoadPercent = 30d;
}
