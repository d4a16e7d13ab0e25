/*
 * Three severities for a driver problem, running from Info through Transient to Action.
 */
namespace JalviVan.Application.DriverProblems;

public enum DriverProblemSeverity
{
    Info,

    Transient,

    Action,
}
