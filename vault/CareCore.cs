/*
 * Pure Care logic behind numbered calls. Snapshot sorts raw process samples into tiers and
 * exemption flags, and Gates turns pool and P-core load into two gates. Each Engine is created and
 * found by handle, and it turns successive snapshots into apply and restore commands. The host
 * carries out each apply and reports back through ApplyResult, which moves it from pending to
 * held; dwell and hold times come from snapshot times, so snapshots must arrive in time order.
 * SuppressionTarget and RestorePlan compute the process state to write and to undo, and
 * PowerApply, PowerRestore and Unseen do the same bookkeeping for power settings and designated
 * names.
 */
using JalviVan.Application;
using JalviVan.Application.Care;
using JalviVan.Application.Models.Care;
using JalviVan.Domain.Enums;

namespace JalviVan.OwlVault;

/// <summary>Methods 22–27 and 29–33: the Care snapshot, gates, engine, process targets and power plans.</summary>
internal static class CareCore
{
    /// <summary>A gate opens when the session is active and its load is at least this, in percent.</summary>
    private const double GateLoadPercent = 85;

    /// <summary>Care engines created by method 25, by handle.</summary>
    private static readonly HandleTable<Engine> Engines = new("care engine");

    /// <summary>
    /// Names are matched after CareDisplayNames.For, ignoring case. A match makes the process
    /// Protected in Snapshot, and the engine then issues neither applies nor restores for it.
    /// </summary>
    private static readonly HashSet<string> ShellCritical = new(StringComparer.OrdinalIgnoreCase)
    {
        "explorer", "dwm", "csrss", "winlogon", "wininit", "services", "lsass", "smss", "sihost", "ShellExperienceHost",
        "StartMenuExperienceHost", "SearchHost", "ctfmon", "fontdrvhost", "audiodg", "TextInputHost", "LogonUI", "System", "Registry",
    };

    // -- 22–24: snapshot and gates -------------------------------------------------------------

    public static bool IsShellCritical(string? name) => name is not null && ShellCritical.Contains(CareDisplayNames.For(name));

    /// <summary>
    /// Tier precedence is an exact important path, then an exact lesser path, then an important
    /// file name, then a lesser file name, and finally foreground as Critical. Anything else is
    /// left out. So a foreground process whose path is listed as lesser becomes Lesser, not
    /// Critical.
    /// </summary>
    public static CareSnapshot Snapshot(WireCareSnapshotReq req)
    {
        // Null lists become empty sets, and all matching ignores case.
        HashSet<string> Set(List<string>? items) => new(items ?? [], StringComparer.OrdinalIgnoreCase);
        var (importantPaths, importantNames, lessPaths, lessNames, exempt) =
            (Set(req.ImportantPaths), Set(req.ImportantNames), Set(req.LessPaths), Set(req.LessNames), Set(req.ExemptNames));
        var samples = req.Processes ?? [];
        var tiers = new Dictionary<CareProcessSample, CareTier?>();
        foreach (var s in samples)
        {
            // The file name comes from the path when there is one, otherwise from Name. For
            // example, "C:\G\Game.exe" gives "game.exe".
            var matchName = FileName(s.Path.Length > 0 ? s.Path : s.Name).ToLowerInvariant();
            tiers[s] = importantPaths.Contains(s.Path) ? CareTier.Important
                : lessPaths.Contains(s.Path) ? CareTier.Lesser
                : importantNames.Contains(matchName) ? CareTier.Important
                : lessNames.Contains(matchName) ? CareTier.Lesser
                : s.IsForeground ? CareTier.Critical
                : null;
        }
        // Pids of the Important processes. A child whose parent pid is in this set becomes
        // FamilyExempt, and a parent pid of 0 never counts.
        var importantPids = samples.Where(s => tiers[s] == CareTier.Important).Select(s => s.Id.Pid).ToHashSet();
        // AutoExempt compares the raw Name, not the file name used for tiering.
        var processes = samples
            .Where(s => tiers[s] is not null)
            .Select(s => new CareProcess(s.Id, s.Name, tiers[s]!.Value, s.CpuPercent,
                Protected: s.IsSystem || IsShellCritical(s.Name),
                AutoExempt: exempt.Contains(s.Name),
                FamilyExempt: s.ParentPid != 0 && importantPids.Contains(s.ParentPid)))
            .ToList();
        // The time is normalised to UTC, and the engine measures dwell and hold times from it.
        return new CareSnapshot(req.Now.ToUniversalTime(), req.SessionActive, req.PhysicalCoreCount, req.PoolLoadPercent,
            req.PoolCoreCount, processes, req.PCoreLoadPercent, req.PCoreCount);
    }

    /// <summary>The file name of a Windows or POSIX path.</summary>
    private static string FileName(string path) => path[(path.LastIndexOfAny(['\\', '/']) + 1)..].Trim();

    /// <summary>
    /// Both gates need an active session. A load of exactly 85 opens a gate; 84.9 does not.
    /// </summary>
    public static CareGates Gates(CareSnapshot s) => new(
        s.SessionActive && s.PoolLoadPercent >= GateLoadPercent,
        s.SessionActive && s.PCoreLoadPercent >= GateLoadPercent);

    // -- 25–27: the engine ------------------------------------------------------------------------

    public static long CreateEngine(WireEngineCreateReq req) => Engines.Add(new Engine(
        TimeSpan.FromTicks(req.ArmDwellTicks ?? TimeSpan.FromSeconds(10).Ticks),
        TimeSpan.FromTicks(req.RestoreDwellTicks ?? TimeSpan.FromSeconds(30).Ticks),
        TimeSpan.FromTicks(req.MinHoldTicks ?? TimeSpan.FromSeconds(60).Ticks)));

    public static List<CareCommand> Evaluate(WireEngineEvalReq req) => Engines.Get(req.Engine).Evaluate(req.Snapshot);

    public static bool ApplyResult(WireEngineApplyResultReq req) => Engines.Get(req.Engine).ApplyResult(req.Id, req.Applied);

    /// <summary>One Care state machine: what it holds, what it asked to apply, and how long the gates have been on or off.</summary>
    private sealed class Engine(TimeSpan armDwell, TimeSpan restoreDwell, TimeSpan minHold)
    {
        /// <summary>
        /// Confirmed applies: the tier applied and the snapshot time current when the apply was
        /// confirmed, which the minimum hold is measured from.
        /// </summary>
        private readonly Dictionary<CareProcessId, (CareTier Tier, DateTimeOffset Since)> _held = new();
        /// <summary>
        /// Applies sent out but not yet confirmed or refused. They block a repeat apply until
        /// ApplyResult settles them.
        /// </summary>
        private readonly Dictionary<CareProcessId, CareTier> _pending = new();
        /// <summary>
        /// Evaluate and ApplyResult share the dictionaries and _now, so both run under this lock.
        /// </summary>
        private readonly Lock _gate = new();
        /// <summary>
        /// At most one of these is set: the start of the current on-run or off-run of the gates.
        /// Both are null before the first Evaluate.
        /// </summary>
        private DateTimeOffset? _gateOnSince, _gateOffSince;
        /// <summary>
        /// Time of the last snapshot. ApplyResult stamps new holds with it.
        /// </summary>
        private DateTimeOffset _now;

        public List<CareCommand> Evaluate(CareSnapshot snapshot)
        {
            lock (_gate)
            {
                _now = snapshot.TimeUtc;
                var gates = Gates(snapshot);
                // Either gate counts as on. ??= keeps the start of an unbroken run, and the other
                // side is cleared so that a flip restarts its dwell.
                if (gates.FullGate || gates.PCoreGate) { _gateOnSince ??= _now; _gateOffSince = null; }
                else { _gateOffSince ??= _now; _gateOnSince = null; }

                var commands = new List<CareCommand>();
                // Emits a restore carrying the tier that was applied and drops the hold, so the
                // apply loop below sees the process as free.
                void Restore(CareProcessId id, CareRestoreReason reason)
                {
                    commands.Add(new CareCommand(CareCommandKind.Restore, id, _held[id].Tier, reason));
                    _held.Remove(id);
                }

                var byId = snapshot.Processes.ToDictionary(p => p.Id);
                // Session end releases every hold and forgets pending applies. Results that arrive
                // later make ApplyResult return false.
                if (!snapshot.SessionActive)
                {
                    foreach (var id in _held.Keys.ToList()) Restore(id, CareRestoreReason.SessionEnd);
                    _pending.Clear();
                    return commands;
                }

                // Walks a copy because Restore edits _held. Calm example with the defaults: gates
                // off since 100 s, hold since 50 s; at 130 s the off time is 30 s and the hold 80
                // s, so a Critical hold is restored. While the gates are on, _gateOffSince is
                // null, the lifted comparison is false, and no calm restore happens.
                foreach (var (id, held) in _held.ToList())
                {
                    // The checks run in this order. A vanished process is restored even if it was
                    // protected, and a protected one stays held with no command. Tiers other than
                    // Critical stay held until a tier change, an exemption or a family link
                    // releases them.
                    if (!byId.TryGetValue(id, out var p)) Restore(id, CareRestoreReason.TargetGone);
                    else if (p.Protected) continue;
                    else if (p.Tier != held.Tier) Restore(id, CareRestoreReason.TierChanged);
                    else if (p.AutoExempt) Restore(id, CareRestoreReason.ExemptSignal);
                    else if (p.FamilyExempt) Restore(id, CareRestoreReason.Family);
                    else if (held.Tier == CareTier.Critical && _now - _gateOffSince >= restoreDwell && _now - held.Since >= minHold)
                        Restore(id, CareRestoreReason.Calmed);
                }

                // This is null while the gates are off, so the comparison is false. With a 10 s
                // dwell and gates on since 0 s, Critical applies start at 10 s; the other tiers do
                // not wait for the gates.
                var armed = _now - _gateOnSince >= armDwell;
                foreach (var p in snapshot.Processes)
                {
                    // Skipped: protected and exempt processes, anything held or pending, anything
                    // already given a command this tick (such as a fresh restore), and Critical
                    // processes before arming.
                    if (p.Protected || p.AutoExempt || p.FamilyExempt || _held.ContainsKey(p.Id) || _pending.ContainsKey(p.Id)
                        || commands.Exists(c => c.Target == p.Id) || (p.Tier == CareTier.Critical && !armed))
                        continue;
                    commands.Add(new CareCommand(CareCommandKind.Apply, p.Id, p.Tier));
                    // Recorded as pending so the next tick does not send the same apply again
                    // before ApplyResult arrives.
                    _pending[p.Id] = p.Tier;
                }
                return commands;
            }
        }

        /// <summary>A confirmed apply starts the hold; a refused one is forgotten so a later tick may try again.</summary>
        public bool ApplyResult(CareProcessId id, bool applied)
        {
            lock (_gate)
            {
                // Returns false for an id that is not pending, such as one cleared at session end
                // or already settled. The hold starts at _now, the last snapshot time, not when
                // the result arrives.
                if (!_pending.Remove(id, out var tier)) return false;
                if (applied) _held[id] = (tier, _now);
                return true;
            }
        }
    }

    // -- 29, 30: process targets ----------------------------------------------------------------------

    public static CareProcessState? SuppressionTarget(WireSuppressReq req)
    {
        var current = req.Current;
        CareProcessState target;
        // Important and Critical are raised. Priority becomes at least AboveNormal (a higher one
        // is kept), boost is turned on and EcoQoS is forced off; every other tier takes the
        // lowering branch.
        if (req.Tier is CareTier.Important or CareTier.Critical)
        {
            target = current with
            {
                Priority = current.Priority > ProcessPriorityClass.AboveNormal ? current.Priority : ProcessPriorityClass.AboveNormal,
                BoostEnabled = true,
                EcoQos = EcoQosState.ForcedOff,
            };
        }
        else
        {
            // The lowered class is BelowNormal on AC power and Idle on battery. A known current
            // priority that already orders below it is kept.
            var lowered = req.OnAcPower ? ProcessPriorityClass.BelowNormal : ProcessPriorityClass.Idle;
            target = current with
            {
                Priority = current.Priority != ProcessPriorityClass.Unknown && current.Priority < lowered ? current.Priority : lowered,
                EcoQos = EcoQosState.Enabled,
            };
        }
        // No change means null, so the caller writes nothing.
        return target == current ? null : target;
    }

    /// <summary>Unknown state means no write; a field someone else changed since the apply is kept.</summary>
    public static CareProcessState? RestorePlan(WireRestorePlanReq req)
    {
        var (baseline, applied, current) = (req.Baseline, req.Applied, req.CurrentObserved);
        // An Unknown priority or EcoQoS reading, or a process already back at its baseline, means
        // no write. Each field returns to baseline only while it still holds the applied value.
        // For example, applied AboveNormal but now High stays High.
        if (current.Priority == ProcessPriorityClass.Unknown || current.EcoQos == EcoQosState.Unknown || current == baseline)
            return null;
        var plan = new CareProcessState(
            current.Priority == applied.Priority ? baseline.Priority : current.Priority,
            current.BoostEnabled == applied.BoostEnabled ? baseline.BoostEnabled : current.BoostEnabled,
            current.EcoQos == applied.EcoQos ? baseline.EcoQos : current.EcoQos,
            current.MemoryPriority == applied.MemoryPriority ? baseline.MemoryPriority : current.MemoryPriority);
        // Null when the plan would only write what is already there.
        return plan == current ? null : plan;
    }

    // -- 31–33: power plans and unseen designations --------------------------------------------------------

    public static List<CarePowerOwnership> PowerApply(WirePowerApplyReq req)
    {
        // Settings already owned are skipped (ignoring case), as are ones missing from Current and
        // ones already at the optimal value. Each setting kept records its Current value as the
        // baseline, in the order given.
        var owned = new HashSet<string>(req.AlreadyOwned ?? [], StringComparer.OrdinalIgnoreCase);
        return (req.OptimalInOrder ?? [])
            .Where(o => !owned.Contains(o.Key) && req.Current.TryGetValue(o.Key, out var now) && now != o.Value)
            .Select(o => new CarePowerOwnership(o.Key, req.Current[o.Key], o.Value))
            .ToList();
    }

    /// <summary>
    /// Only settings still at the applied value go back to their baseline. A setting changed since
    /// the apply is left as it is.
    /// </summary>
    public static List<KeyValuePair<string, string>> PowerRestore(WirePowerRestoreReq req) => (req.Owned ?? [])
        .Where(o => req.Current.TryGetValue(o.Key, out var now) && now == o.Applied)
        .Select(o => new KeyValuePair<string, string>(o.Key, o.Baseline))
        .ToList();

    /// <summary>
    /// Designated match names that have no applied process with the same display name, ignoring
    /// case. Repeats are removed.
    /// </summary>
    public static List<string> Unseen(WireUnseenReq req)
    {
        var applied = (req.Applied ?? []).Select(a => CareDisplayNames.For(a.Name)).ToHashSet(StringComparer.OrdinalIgnoreCase);
        return (req.Designated ?? [])
            .Select(d => d.EffectiveMatchName)
            .Where(m => !applied.Contains(CareDisplayNames.For(m)))
            .Distinct()
            .ToList();
    }
}
