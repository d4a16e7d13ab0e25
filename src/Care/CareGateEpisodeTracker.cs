namespace JalviVan.Application.Care;

/// <summary>
/// One consecutive run of contended ticks, closed by the first tick without contention, with its span and peaks.
/// </summary>
public sealed record CareGateEpisode(DateTimeOffset Start, DateTimeOffset End, bool FullGateSeen, bool PCoreGateSeen, double PeakPoolPercent, double? PeakPCorePercent);

/// <summary>
/// Turns the per tick gate booleans into episodes: a run of contended ticks becomes one episode, reported when the run
/// ends, so the record is one per contention episode, not one per tick. Per instance.
/// </summary>
public sealed class CareGateEpisodeTracker
{
    private bool _open;
    private DateTimeOffset _start, _lastOpen;
    private bool _fullSeen, _pSeen;
    private double _peakPool;
    private double? _peakP;

    /// <returns>The completed episode when this tick ends one, otherwise null.</returns>
    public CareGateEpisode? Observe(DateTimeOffset now, bool fullGate, bool pCoreGate, double poolLoad, double? pCoreLoad)
    {
        if (fullGate || pCoreGate)
        {
            // Peaks and flags are reset only when a run opens, so they cover this episode alone.
            if (!_open) { _open = true; _start = now; _fullSeen = false; _pSeen = false; _peakPool = 0; _peakP = null; }
            // The episode end is the last contended tick, not the quiet tick that closes it.
            _lastOpen = now;
            _fullSeen |= fullGate;
            _pSeen |= pCoreGate;
            if (poolLoad > _peakPool) _peakPool = poolLoad;
            // A tick with no P-core reading leaves the peak unchanged; the peak stays null if no
            // tick in the run had one.
            if (pCoreLoad is double v && (_peakP is null || v > _peakP)) _peakP = v;
            return null;
        }
        if (!_open) return null;
        return Close();
    }

    /// <summary>Closes an episode that is still open rather than waiting for a quiet tick.</summary>
    public CareGateEpisode? Flush(DateTimeOffset now) => _open ? Close() : null;

    private CareGateEpisode Close()
    {
        _open = false;
        return new CareGateEpisode(_start, _lastOpen, _fullSeen, _pSeen, _peakPool, _peakP);
    }
}
