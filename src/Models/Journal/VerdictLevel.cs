/*
 * Journal verdict levels, running from a cold start through good, watch and concern.
 */
namespace JalviVan.Application.Models.Journal;

public enum VerdictLevel
{
    ColdStart,
    Good,
    Watch,
    Concern,
}
