/*
 * Drives the Care pieces against in-memory fakes. A snapshot builder classifies sampled processes,
 * CareEngine turns snapshots into apply and restore commands, and CareHand performs them on a fake
 * priority store. Separate facts cover gates, suppression targets, restore guarding, orphan
 * sweeping, the power hand and designation coverage. Time moves only through Tick's offset from
 * Now, so dwells are tested without waiting.
 */
using JalviVan.Application.Care;
using JalviVan.Application.Models.Care;
using JalviVan.Domain.Enums;
using static JalviVan.Application.Tests.TestJournal;

namespace JalviVan.Application.Tests;

public sealed class CareCoreTests
{
    private static readonly CareProcessId Game = new(100, 1), Updater = new(200, 2), Browser = new(300, 3), Child = new(400, 4);
    private static readonly CareProcessState Normal = new(ProcessPriorityClass.Normal, false, EcoQosState.SystemManaged);
    /// <summary>
    /// Game is designated in the first list and Updater in the second; the first test shows these
    /// map to Important and Lesser.
    /// </summary>
    private static readonly CareDesignations Designations = CareDesignations.From(
        [new CareAppEntry("/games/game.exe", "Game")], [new CareAppEntry("/apps/updater.exe", "Updater")]);

    public CareCoreTests() => InstallCore();

    private static CareProcessSample Sample(CareProcessId id, string path, bool foreground = false, int parent = 0, bool system = false) =>
        new(id, Path.GetFileName(path), path, 10, system, IsForeground: foreground, ParentPid: parent);

    /// <summary>
    /// Every tick reports 8 physical cores and a 16-core pool at 50 % load unless overridden,
    /// stamped Now plus the given seconds.
    /// </summary>
    private static CareSnapshot Tick(int seconds, bool active = true, double pool = 50, IReadOnlySet<string>? exempt = null,
        params CareProcessSample[] samples) =>
        CareSnapshotBuilder.Build(Now.AddSeconds(seconds), active, 8, pool, 16, samples, Designations, exempt);

    /// <summary>Runs one tick the way the app does: the engine's commands go through the hand, results back to the engine.</summary>
    private static List<CareCommand> Run(CareEngine engine, CareHand hand, CareSnapshot snapshot)
    {
        var commands = engine.Evaluate(snapshot).ToList();
        foreach (var c in commands)
        {
            // Only applies report back: a failed apply must reach the engine so a later tick can
            // retry it, while restores are left to the hand alone.
            if (c.Kind == CareCommandKind.Apply)
                engine.OnApplyResult(c.Target, hand.Apply(c.Target, c.Tier) == CareHandOutcome.Applied);
            else
                hand.Restore(c.Target);
        }
        return commands;
    }

    private static (CareEngine Engine, CareHand Hand, FakePriorityIo Io) Session(params CareProcessId[] ids)
    {
        var io = new FakePriorityIo();
        foreach (var id in ids) io.States[id] = Normal;
        return (new CareEngine(), new CareHand(io), io);
    }

    [Fact]
    public void CareSessionAppliesDesignatedAppsAndRestoresThemAtTheEnd()
    {
        var (engine, hand, io) = Session(Game, Updater, Browser);
        CareProcessSample[] running = [Sample(Game, "/games/game.exe"), Sample(Updater, "/apps/updater.exe"), Sample(Browser, "/apps/browser.exe")];

        // Tick 0 applies both designations, and Browser, neither designated nor foreground, is
        // untouched. Tick 5 is quiet because both are already held. The inactive tick 10 restores
        // both with SessionEnd and leaves the store at Normal.
        var first = Run(engine, hand, Tick(0, samples: running));
        var second = Run(engine, hand, Tick(5, samples: running));
        var end = Run(engine, hand, Tick(10, active: false, samples: running));

        Assert.Equal([(CareCommandKind.Apply, Game, CareTier.Important), (CareCommandKind.Apply, Updater, CareTier.Lesser)],
            first.Select(c => (c.Kind, c.Target, c.Tier)));
        Assert.Empty(second);
        Assert.All(end, c => Assert.Equal((CareCommandKind.Restore, CareRestoreReason.SessionEnd), (c.Kind, c.Reason)));
        Assert.Equal(2, end.Count);
        Assert.All(io.States.Values, s => Assert.Equal(Normal, s));
        Assert.False(hand.HoldsAnything);
    }

    [Fact]
    public void SnapshotSetsTiersAndFlags()
    {
        // The upper-case exempt name still marks updater.exe, so exempt names match regardless of
        // case; idle.exe, neither designated nor foreground, is left out of the snapshot.
        var snapshot = Tick(0, exempt: new HashSet<string> { "UPDATER.EXE" }, samples:
        [
            Sample(Game, "/games/game.exe"), Sample(Updater, "/apps/updater.exe"),
            Sample(Child, "/games/helper.exe", foreground: true, parent: Game.Pid), Sample(Browser, "/windows/explorer.exe", foreground: true),
            Sample(new(600, 6), "/apps/idle.exe"),
        ]);

        Assert.Equal(TimeSpan.Zero, snapshot.TimeUtc.Offset);
        // Foreground helper.exe is Critical but family-exempt because its parent is Game;
        // foreground explorer.exe is Critical but protected.
        Assert.Equal(
            [("game.exe", CareTier.Important, false, false, false), ("updater.exe", CareTier.Lesser, false, true, false),
             ("helper.exe", CareTier.Critical, false, false, true), ("explorer.exe", CareTier.Critical, true, false, false)],
            snapshot.Processes.Select(p => (p.Name, p.Tier, p.Protected, p.AutoExempt, p.FamilyExempt)));
        Assert.True(CareSnapshotBuilder.IsShellCritical("DWM.exe"));
        Assert.False(CareSnapshotBuilder.IsShellCritical("game.exe"));
    }

    [Fact]
    public void ForegroundAppWaitsForTheArmDwellAndIsHeldForTheMinimumHold()
    {
        var (engine, hand, _) = Session(Browser);
        var browser = Sample(Browser, "/apps/browser.exe", foreground: true);
        List<CareCommand> At(int seconds, double pool) => Run(engine, hand, Tick(seconds, pool: pool, samples: [browser]));

        // At load 90 the foreground app is applied only at 10. After the load falls to 50 at 20,
        // it is still held at 60 and is restored as Calmed only at 70, 60 s after the apply.
        Assert.Empty(At(0, pool: 90));
        Assert.Empty(At(5, pool: 90));
        Assert.Equal(CareCommandKind.Apply, Assert.Single(At(10, pool: 90)).Kind);
        Assert.Empty(At(20, pool: 50));
        Assert.Empty(At(60, pool: 50));
        var calmed = Assert.Single(At(70, pool: 50));
        Assert.Equal((CareCommandKind.Restore, CareRestoreReason.Calmed, CareTier.Critical), (calmed.Kind, calmed.Reason, calmed.Tier));
    }

    [Fact]
    public void HeldProcessesAreRestoredForEachReason()
    {
        var (engine, hand, _) = Session(Game, Updater, Browser, Child);
        var browser = Sample(Browser, "/apps/browser.exe", foreground: true);
        var child = Sample(Child, "/games/helper.exe", foreground: true, parent: Game.Pid);
        // Updater is applied at 0 as a designation; the foreground Browser and Child are applied
        // at 10 once the dwell passes, giving three owned ids.
        Run(engine, hand, Tick(0, pool: 90, samples: [Sample(Updater, "/apps/updater.exe"), browser, child]));
        Run(engine, hand, Tick(10, pool: 90, samples: [Sample(Updater, "/apps/updater.exe"), browser, child]));
        Assert.Equal(3, hand.OwnedIds.Count);

        // This snapshot gets two path sets, browser and game in the first and nothing in the
        // second. Updater is restored as gone, Browser for its tier change and Child for family
        // now that Game runs, while Game gets a command with reason None.
        var commands = engine.Evaluate(CareSnapshotBuilder.Build(Now.AddSeconds(20), true, 8, 90, 16,
            [Sample(Game, "/games/game.exe"), browser, child], new HashSet<string> { "/apps/browser.exe", "/games/game.exe" },
            new HashSet<string>()));
        // Game's apply is reported directly, so the engine holds it, and the exempt game.exe on
        // the next tick restores it with ExemptSignal.
        engine.OnApplyResult(Game, true);
        var exempt = engine.Evaluate(Tick(30, pool: 90, exempt: new HashSet<string> { "game.exe" }, samples: [Sample(Game, "/games/game.exe")]));

        Assert.Equal(
            [(Updater, CareRestoreReason.TargetGone), (Browser, CareRestoreReason.TierChanged), (Child, CareRestoreReason.Family),
             (Game, CareRestoreReason.None)],
            commands.Select(c => (c.Target, c.Reason)));
        Assert.Equal((Game, CareRestoreReason.ExemptSignal), exempt.Select(c => (c.Target, c.Reason)).Single());
    }

    [Fact]
    public void ProtectedAndExemptProcessesAreNeverTouched()
    {
        var (engine, hand, _) = Session(Browser, Updater);
        CareProcessSample[] running = [Sample(Browser, "/windows/explorer.exe", foreground: true), Sample(Updater, "/apps/updater.exe", system: false)];
        var exempt = new HashSet<string> { "updater.exe" };

        // Even at 95 % load and past the dwell, the protected explorer.exe, the exempt updater.exe
        // and a game.exe flagged as a system process get no command.
        Assert.Empty(Run(engine, hand, Tick(0, pool: 95, exempt: exempt, samples: running)));
        Assert.Empty(Run(engine, hand, Tick(30, pool: 95, exempt: exempt, samples: running)));
        Assert.Empty(Run(engine, hand, Tick(30, pool: 95, samples: [Sample(Game, "/games/game.exe", system: true)])));
    }

    [Fact]
    public void RefusedApplyIsTriedAgainOnALaterTick()
    {
        var (engine, hand, io) = Session(Game);
        io.Refuse.Add(Game);
        var game = Sample(Game, "/games/game.exe");

        // The refused apply still emits its command but nothing is held; once the refusal lifts,
        // the next tick emits it again, the game reaches AboveNormal, and later ticks stay quiet.
        Assert.Single(Run(engine, hand, Tick(0, samples: [game])));
        Assert.False(hand.HoldsAnything);
        io.Refuse.Clear();
        Assert.Single(Run(engine, hand, Tick(5, samples: [game])));
        Assert.Equal(ProcessPriorityClass.AboveNormal, io.States[Game].Priority);
        Assert.Empty(Run(engine, hand, Tick(10, samples: [game])));
    }

    [Fact]
    public void GatesOpenAtHighLoadDuringASessionOnly()
    {
        // Pool load 85 in a session opens the first gate only, and an ended session keeps both
        // closed even at 99. Pool 40 with four P-cores at 90 opens the second gate only.
        Assert.Equal((true, false), CareEngine.EvaluateGates(Tick(0, pool: 85)));
        Assert.Equal((false, false), CareEngine.EvaluateGates(Tick(0, active: false, pool: 99)));
        var pCore = CareSnapshotBuilder.Build(Now, true, 8, 40, 16, [], Designations, null, pCoreLoadPercent: 90, pCoreCount: 4);
        Assert.Equal((false, true), CareEngine.EvaluateGates(pCore));
    }

    [Fact]
    public void SuppressionTargetRaisesOrLowersWithoutCrossingAnotherClass()
    {
        var high = Normal with { Priority = ProcessPriorityClass.High };
        var idle = Normal with { Priority = ProcessPriorityClass.Idle };

        // Important on Normal raises to AboveNormal with the flag set and EcoQoS forced off;
        // Critical on a High process keeps High rather than lowering it.
        Assert.Equal(new CareProcessState(ProcessPriorityClass.AboveNormal, true, EcoQosState.ForcedOff),
            CareSuppressionProfile.Target(CareTier.Important, Normal, onAcPower: true));
        Assert.Equal(ProcessPriorityClass.High, CareSuppressionProfile.Target(CareTier.Critical, high, true)!.Value.Priority);
        // Lesser lowers to BelowNormal with EcoQoS enabled on AC and to Idle off it. An Idle
        // process stays Idle, and one already Idle with EcoQoS enabled needs nothing, hence null.
        Assert.Equal(new CareProcessState(ProcessPriorityClass.BelowNormal, false, EcoQosState.Enabled),
            CareSuppressionProfile.Target(CareTier.Lesser, Normal, onAcPower: true));
        Assert.Equal(ProcessPriorityClass.Idle, CareSuppressionProfile.Target(CareTier.Lesser, Normal, onAcPower: false)!.Value.Priority);
        Assert.Equal(ProcessPriorityClass.Idle, CareSuppressionProfile.Target(CareTier.Lesser, idle, true)!.Value.Priority);
        Assert.Null(CareSuppressionProfile.Target(CareTier.Lesser, idle with { EcoQos = EcoQosState.Enabled }, true));
    }

    [Fact]
    public void RestorePlanKeepsAnotherWritersChangeAndRefusesUnknownState()
    {
        var applied = new CareProcessState(ProcessPriorityClass.AboveNormal, true, EcoQosState.ForcedOff);

        // When the observed state is still what Care applied, the baseline comes back, and a
        // priority another writer set is kept. An unknown EcoQoS, a state already at baseline or
        // an unrelated state gives null.
        Assert.Equal(Normal, CareRestoreGuard.Plan(Normal, applied, applied));
        Assert.Equal(Normal with { Priority = ProcessPriorityClass.High },
            CareRestoreGuard.Plan(Normal, applied, applied with { Priority = ProcessPriorityClass.High }));
        Assert.Null(CareRestoreGuard.Plan(Normal, applied, applied with { EcoQos = EcoQosState.Unknown }));
        Assert.Null(CareRestoreGuard.Plan(Normal, applied, Normal));
        Assert.Null(CareRestoreGuard.Plan(Normal, applied, new CareProcessState(ProcessPriorityClass.Idle, false, EcoQosState.Enabled)));
    }

    [Fact]
    public void OrphanSweepRestoresWhatIsSafeAndKeepsFailedWrites()
    {
        var applied = new CareProcessState(ProcessPriorityClass.BelowNormal, false, EcoQosState.Enabled);
        var io = new FakePriorityIo();
        io.States[Game] = applied;
        io.States[Updater] = applied;
        io.States[Browser] = applied with { EcoQos = EcoQosState.Unknown };
        io.Refuse.Add(Updater);
        var store = new FakeOwnershipStore
        {
            Records = [new(Game, Normal, applied), new(Updater, Normal, applied), new(Browser, Normal, applied), new(Child, Normal, applied)],
        };

        // Only Game is restored, so the count is 1, and Updater's refused write keeps its record.
        // Browser with unknown EcoQoS and Child, absent from the fake store, both leave the
        // ledger. An empty ledger sweeps 0.
        Assert.Equal(1, CareOrphanCleaner.Sweep(store, io));
        Assert.Equal(Normal, io.States[Game]);
        Assert.Equal([Updater], store.Records.Select(r => r.Id));
        Assert.Equal(0, CareOrphanCleaner.Sweep(new FakeOwnershipStore(), io));
    }

    [Fact]
    public async Task PowerHandAppliesOptimalValuesAndRestoresWhatItStillOwns()
    {
        var io = new FakePowerService([new(CarePowerAxes.Plan, "high"), new(CarePowerAxes.CoreParking, "100"), new(CarePowerAxes.CoreParkingClass1, "100")]);
        io.Values[CarePowerAxes.Plan] = "balanced";
        io.Values[CarePowerAxes.CoreParking] = "50";
        io.Values[CarePowerAxes.CoreParkingClass1] = "100";
        var store = new FakePowerStore();
        var hand = new CarePowerHand(io, store);

        // Core parking class 1 is already at its optimal 100, so two writes happen and only those
        // two keys are owned, in apply order; a second apply finds nothing to do.
        Assert.Equal(2, await hand.ApplyAsync());
        Assert.True(hand.LastApplyComplete);
        Assert.Equal([CarePowerAxes.Plan, CarePowerAxes.CoreParking], store.Owned.Select(o => o.Key));
        Assert.Equal(0, await hand.ApplyAsync());

        io.Values[CarePowerAxes.CoreParking] = "75";
        // Another writer moved core parking to 75, so the restore writes back only the plan and
        // keeps 75, yet it clears both ownerships from the hand and the store.
        Assert.Equal(1, await hand.RestoreAsync());
        Assert.Equal(("balanced", "75"), (io.Values[CarePowerAxes.Plan], io.Values[CarePowerAxes.CoreParking]));
        Assert.Empty(hand.Owned);
        Assert.Empty(store.Owned);
    }

    [Fact]
    public async Task RefusedPowerWriteIsNotOwnedOnApplyAndKeptOnRestore()
    {
        var io = new FakePowerService([new(CarePowerAxes.Plan, "high"), new(CarePowerAxes.CoreParking, "100")]);
        io.Values[CarePowerAxes.Plan] = "balanced";
        io.Values[CarePowerAxes.CoreParking] = "50";
        var hand = new CarePowerHand(io);
        io.Refuse.Add(CarePowerAxes.CoreParking);
        // The refused core parking write is not owned and marks the apply incomplete; this hand
        // has no store.
        Assert.Equal(1, await hand.ApplyAsync());
        Assert.False(hand.LastApplyComplete);
        Assert.Equal(CarePowerAxes.Plan, Assert.Single(hand.Owned).Key);
        io.Refuse.Clear();
        await hand.ApplyAsync();
        io.Refuse.Add(CarePowerAxes.CoreParking);

        // With the write refused again, only the plan is restored, and core parking stays owned
        // for a later attempt.
        Assert.Equal(1, await hand.RestoreAsync());
        Assert.Equal(CarePowerAxes.CoreParking, Assert.Single(hand.Owned).Key);
    }

    [Fact]
    public void UnseenNamesAreDesignationsNoAppliedEntryMatches()
    {
        CareAppEntry[] designated =
        [
            new("/games/game.exe", "Game"), new("/apps/tool.exe", "Tool"), new("/apps/launcher.exe", "Launcher", MatchName: "Client.exe"),
            new("/other/tool.exe", "Tool again"),
        ];
        CareSessionEntry[] applied = [new("GAME", CareTier.Important, 1, Now)];

        // The applied entry GAME covers game.exe. The two tool.exe designations are reported once,
        // and the launcher is reported by its lowercased MatchName.
        Assert.Equal(["tool.exe", "client.exe"], CareDesignationCoverage.UnseenNames(designated, applied));
    }
}
