namespace JalviVan.Application.Models.Journal;

// How much of the latency watch is standing.
public enum LatencyWatchState
{
    Full,
    HpfShed,
    Stopped,
}
