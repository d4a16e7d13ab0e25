using System;
using System.Collections.Generic;
using JalviVan.Application.Models.Care;
using JalviVan.Domain;

namespace JalviVan.Application.Care;

/// <summary>
/// The CARE state machine. Every decision is delegated to the core engine
/// created through the bridge; this type only adapts it.
/// </summary>
public sealed class CareEngine
{
    /// <summary>The CARE core implementation behind this adapter.</summary>
    private readonly ICareEngine _core;

    /// <summary>
    /// Initializes a new instance of the <see cref="CareEngine"/> class.
    /// </summary>
    /// <param name="armDwell">Arm dwell, or null for the core's default.</param>
    /// <param name="restoreDwell">Restore dwell, or null for the core's default.</param>
    /// <param name="minHold">Minimum hold, or null for the core's default.</param>
    public CareEngine(TimeSpan? armDwell = null, TimeSpan? restoreDwell = null, TimeSpan? minHold = null)
    {
        // Each instance gets its own core from the bridge, so state is per CareEngine, while
        // EvaluateGates is static and holds no state. A null dwell or hold leaves the choice of
        // default to the core.
        _core = OwlBridge.Current.CreateCareEngine(armDwell, restoreDwell, minHold);
    }

    /// <summary>
    /// Reports to the core whether a command for the process was applied.
    /// </summary>
    /// <param name="id">The command's process.</param>
    /// <param name="applied">True if the command was applied.</param>
    public void OnApplyResult(CareProcessId id, bool applied)
    {
        _core.OnApplyResult(id, applied);
    }

    /// <summary>
    /// Advances the state with one probe snapshot and returns the commands
    /// for this tick (empty = no change).
    /// </summary>
    /// <param name="snapshot">The cycle's probe snapshot.</param>
    public IReadOnlyList<CareCommand> Evaluate(CareSnapshot snapshot)
    {
        // The returned list comes straight from the core, and an empty list means no command for
        // this tick.
        return _core.Evaluate(snapshot);
    }

    /// <summary>
    /// Full-topology and P-core gate flags for a snapshot.
    /// </summary>
    /// <param name="snapshot">The probe snapshot to judge.</param>
    public static (bool Full, bool PCore) EvaluateGates(CareSnapshot snapshot)
    {
        // Only the two gate flags are taken from the bridge result; the rest of it is dropped.
        var m = OwlBridge.Current.EvaluateCareGates(snapshot);
        return (m.FullGate, m.PCoreGate);
    }
}
