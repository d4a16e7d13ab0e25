/*
 * Covers the monitoring helpers. BusyCaptureEntries turns a process list into journal rows, one
 * per executable group, and BusyCapturePolicy is a state machine fed one reading every 10 s that
 * answers with warm-up and capture steps. Drive is the shared harness for the policy tests: it
 * feeds constant readings over a range and keeps only the non-None steps with their second. Other
 * tests round-trip the latency window through its journal row and check the median helper. They
 * also show that a failed fire-and-forget journal write reaches the log callback, and cover the
 * kill guard and the driver and mainboard catalog.
 */
using JalviVan.Application.Abstractions;
using JalviVan.Application.DriverProblems;
using JalviVan.Application.Models.Journal;
using JalviVan.Application.Models.Monitoring;
using static JalviVan.Application.Tests.TestJournal;

namespace JalviVan.Application.Tests;

public sealed class MonitoringTests
{
    /// <summary>
    /// The two game.exe rows have paths that differ only in case, and they form one group that
    /// keeps the first path. svc.exe is the only row with the sixth flag set, and it never appears
    /// in any output. The fifth flag marks the row whose group is tagged app rather than bg.
    /// </summary>
    private static readonly ProcessUsage[] Processes =
    [
        new(10, "game.exe", 30, 900L << 20, true, false, @"C:\G\game.exe", ThreadCount: 150, HandleCount: 1500),
        new(11, "game.exe", 12, 300L << 20, false, false, @"c:\g\GAME.exe", ThreadCount: 100, HandleCount: 900),
        new(20, "svc.exe", 2, 50L << 20, false, true, @"C:\W\svc.exe"),
        new(30, "tool.exe", 6, 150L << 20, false, false, @"C:\T\tool.exe", ThreadCount: 250),
    ];

    [Fact]
    public void BusyCaptureRowsFollowTheAggregatedGroups()
    {
        // CPU is summed per group: game.exe gets 30 + 12 = 42 and tool.exe gets 6. The note holds
        // the group tag, the cause tag and the path.
        var busy = BusyCaptureEntries.Build(BusyCaptureStep.CaptureBusy, Processes, Now, coreCount: 8, "BUSY_CPU");
        var ram = BusyCaptureEntries.BuildRam(Processes, Now, "tag");
        var counts = BusyCaptureEntries.BuildResourceCounts(Processes, Now, "tag");
        var gpu = BusyCaptureEntries.BuildGpu([new(10, 70, "3D", 200L << 20), new(11, 50, "Copy", 100L << 20), new(20, 3, "3D", 0)], Processes, Now);

        Assert.Equal([("game.exe", 42.0, "app|BUSY_CPU|C:\\G\\game.exe"), ("tool.exe", 6.0, "bg|BUSY_CPU|C:\\T\\tool.exe")],
            busy.Select(e => (e.Target, e.Value, e.Note)));
        // A warm-up step produces no rows.
        Assert.Empty(BusyCaptureEntries.Build(BusyCaptureStep.WarmUp, Processes, Now, 8, "x"));
        // Memory is reported in MiB, so game.exe gets 900 + 300 = 1200.
        Assert.Equal([("game.exe", 1200.0), ("tool.exe", 150.0)], ram.Select(e => (e.Target, e.Value)));
        // Thread counts add up to 150 + 100 = 250 for game.exe and to 250 for tool.exe. Only
        // game.exe has handle counts: 1500 + 900 = 2400.
        Assert.Equal([(BusyCaptureEntries.ThreadKind, "game.exe", 250.0), (BusyCaptureEntries.ThreadKind, "tool.exe", 250.0),
            (BusyCaptureEntries.HandleKind, "game.exe", 2400.0)], counts.Select(e => (e.Kind, e.Target, e.Value)));
        // The game.exe GPU rows add up to 70 + 50 = 120, but the entry reads 100. The note takes
        // the engine of the pid 10 row.
        Assert.Equal(("game.exe", 100.0, "app|3D|C:\\G\\game.exe"), (gpu.Single().Target, gpu[0].Value, gpu[0].Note));
        var context = BusyCaptureEntries.BuildContext(BusyCaptureStep.CapturePressure, Now, 12.34, null, 91.26, 5, "RAM_PRESSURE")!;
        // Readings are rounded to one decimal (12.34 becomes 12.3, 91.26 becomes 91.3), and a null
        // reading leaves its field empty. The target is the lower-cased tag.
        Assert.Equal(("ram_pressure", 91.3, "RAM_PRESSURE|12.3||91.3|5"), (context.Target, context.Value, context.Note));
    }

    /// <summary>Samples every 10 s from <paramref name="from"/> to <paramref name="to"/> seconds; the steps that are not None.</summary>
    private static List<(int Second, BusyCaptureStep Step)> Drive(BusyCapturePolicy policy, int from, int to,
        double cpu = 10, double core = 20, double ram = 50, double? gpu = null)
    {
        var steps = new List<(int, BusyCaptureStep)>();
        // The loop includes to itself. gpu is null unless a value is given.
        for (var s = from; s <= to; s += 10)
            if (policy.Observe(Now.AddSeconds(s), cpu, core, ram, gpu) is var step and not BusyCaptureStep.None)
                steps.Add((s, step));
        return steps;
    }

    [Fact]
    public void SustainedBusyWarmsUpThenCapturesWithItsCauseAndCoolsDown()
    {
        var policy = new BusyCapturePolicy();

        // Busy readings from 0 s warm up at 120 s and capture at 180 s. The next warm-up waits
        // until 1980 s, 30 minutes after the capture.
        Assert.Equal([(120, BusyCaptureStep.WarmUp), (180, BusyCaptureStep.CaptureBusy), (1980, BusyCaptureStep.WarmUp)],
            Drive(policy, 0, 1980, cpu: 30, core: 95));
        // CPU at 30 is not the cause here, so the tag names the hot core instead.
        Assert.Equal("BUSY_CORE", policy.LastCaptureNoteTag);
    }

    [Fact]
    public void ReadingsBetweenTheLevelsKeepTheStateAndSampleGapsRestartTheSustain()
    {
        var ram = new BusyCapturePolicy();
        Drive(ram, 0, 50, ram: 91);
        // Memory reads 91 from 0 s and then 89. The 89 readings keep the pressure state, so
        // warm-up still comes 120 s after 0 s.
        Assert.Equal([(120, BusyCaptureStep.WarmUp), (180, BusyCaptureStep.CapturePressure)], Drive(ram, 60, 180, ram: 89));
        Assert.Equal("RAM_PRESSURE", ram.LastCaptureNoteTag);

        var gpu = new BusyCapturePolicy();
        Drive(gpu, 0, 50, gpu: 25);
        Drive(gpu, 60, 110, gpu: 16);
        // GPU at 25 and then 16 stays in the busy state, but 14 at 120 s drops it. The sustain
        // starts again at 130 s, which gives a warm-up at 250 s.
        Assert.Empty(Drive(gpu, 120, 120, gpu: 14));
        Assert.Equal([(250, BusyCaptureStep.WarmUp)], Drive(gpu, 130, 250, gpu: 25));

        var gapped = new BusyCapturePolicy();
        // There is no sample between 100 s and 140 s, so the gap restarts the sustain at 140 s and
        // warm-up comes at 260 s. The readings of CPU 30 and core 75 keep the busy state.
        Drive(gapped, 0, 100, cpu: 60);
        Drive(gapped, 140, 200, cpu: 60);
        Assert.Equal([(260, BusyCaptureStep.WarmUp)], Drive(gapped, 210, 260, cpu: 30, core: 75));
    }

    [Fact]
    public void BaselineFollowsUptimeAndWaitsOutBusyUpToTheCap()
    {
        var calm = new BusyCapturePolicy(firstBaselineAfter: TimeSpan.FromMinutes(5), baselineEvery: TimeSpan.FromMinutes(20));
        // The first baseline warms up at 300 s and captures at 360 s. The next warm-up follows 20
        // minutes after the first, at 1560 s.
        Assert.Equal([(300, BusyCaptureStep.WarmUp), (360, BusyCaptureStep.CaptureBaseline), (1560, BusyCaptureStep.WarmUp)],
            Drive(calm, 0, 1560));
        Assert.Null(calm.LastCaptureNoteTag);

        var busy = new BusyCapturePolicy(sustainFor: TimeSpan.FromHours(1), firstBaselineAfter: TimeSpan.FromMinutes(5),
            baselineBusyDeferMax: TimeSpan.FromMinutes(10));
        // A one-hour sustain rules out a busy capture here. The baseline due at 300 s waits while
        // the machine is busy, up to the 10-minute cap, and warms up at 900 s.
        Assert.Equal([(900, BusyCaptureStep.WarmUp)], Drive(busy, 0, 900, cpu: 60));
        var held = new BusyCapturePolicy(firstBaselineAfter: TimeSpan.FromMinutes(5));
        Drive(held, 0, 60, cpu: 60);
        // One minute of busy readings at the start pushes the first baseline warm-up from 300 s
        // out to 1860 s.
        Assert.Equal([(1860, BusyCaptureStep.WarmUp)], Drive(held, 70, 1860));
    }

    [Fact]
    public void LatencyWindowRoundTripsThroughItsJournalRow()
    {
        var start = Now.AddMinutes(-5);
        var w = new LatencyWatchWindow();
        // An empty window produces no row.
        Assert.Null(w.ToJournalEntry(start, false));
        // The DPC falls at a quiet moment and the ISR does not, so they feed different peaks.
        w.AddDpc(420.5, "ndis.sys", start.AddSeconds(10), quietAtMoment: true);
        w.AddIsr(1800.26, "storport.sys", start.AddSeconds(20), quietAtMoment: false);
        w.AddHardFault();

        var sample = LatencyWatchSample.Parse(w.ToJournalEntry(start, hpfObserved: true)!)!;

        // 1800.26 comes back as 1800.3, so the row keeps one decimal. The quiet peak holds only
        // the DPC, while the overall peak is the larger ISR.
        Assert.Equal((420.5, "ndis.sys", 1800.3, "storport.sys"), (sample.DpcMaxUs, sample.DpcMaxModule, sample.IsrMaxUs, sample.IsrMaxModule));
        Assert.Equal((1L, 1L, 1L, true), (sample.DpcCount, sample.IsrCount, sample.HpfCount, sample.HpfObserved));
        Assert.Equal((420.5, "ndis.sys", start.AddSeconds(10)), (sample.QuietPeakUs, sample.QuietPeakModule, sample.QuietPeakAt));
        Assert.Equal((1800.3, "storport.sys", start.AddSeconds(20)), (sample.PeakUs, sample.PeakModule, sample.PeakAt));
        // A note with too few fields parses to null.
        Assert.Null(LatencyWatchSample.Parse(Row(LatencyWatch.SampleKind, Now, note: "1|2|3")));
    }

    [Fact]
    public void MedianOfOddEvenAndEmpty()
    {
        Assert.Equal(7, ThermalTrend.Median([10, 3, 7]));
        Assert.Equal(7.5, ThermalTrend.Median([10, 3, 8, 7]));
        // An empty list gives NaN instead of throwing.
        Assert.True(double.IsNaN(ThermalTrend.Median([])));
    }

    private sealed class FailingStore : IJournalStore
    {
        /// <summary>
        /// Returns an already faulted task, so the failure shows up only when the extension
        /// observes the task, not at the call.
        /// </summary>
        public Task AppendAsync(JournalEntry entry) => Task.FromException(new IOException("disk full"));
    }

    [Fact]
    public async Task FailedJournalWriteIsLoggedNotThrown()
    {
        var logged = new TaskCompletionSource<(string, object?[])>();

        // The call itself must not throw. The callback receives the message key together with the
        // entry kind and the exception message.
        new FailingStore().AppendFireAndForget(Row("app_crash", Now), (key, args) => logged.TrySetResult((key, args)));

        // The wait is bounded, so a callback that never fires fails the test instead of hanging
        // it.
        var (key, args) = await logged.Task.WaitAsync(TimeSpan.FromSeconds(5));
        Assert.Equal("log_journal_write_fail_fmt", key);
        Assert.Equal(["app_crash", "disk full"], args);
    }

    [Fact]
    public void KillGuardBlocksSelfAndWindowsCriticalProcesses()
    {
        // The self check comes first, so pid 42 is blocked as Self even though its name is
        // critical.
        Assert.Equal(KillBlock.Self, ProcessKillGuard.Evaluate(42, "lsass.exe", selfPid: 42));
        // Pid 4 is blocked with no name at all. Names are matched after trimming and ignoring
        // case.
        Assert.Equal(KillBlock.WindowsCritical, ProcessKillGuard.Evaluate(4, "", 42));
        Assert.Equal(KillBlock.WindowsCritical, ProcessKillGuard.Evaluate(700, " LSASS.EXE ", 42));
        Assert.Equal(KillBlock.None, ProcessKillGuard.Evaluate(700, "game.exe", 42));
    }

    [Fact]
    public void DriverProblemCatalogDescribesAdvisesAndIdentifies()
    {
        // A known code gets its own description. An unknown code gets a fallback that includes the
        // code number.
        Assert.Equal("This device is disabled.", DriverProblemCatalog.Describe(22, korean: false));
        Assert.Equal("알 수 없는 문제 코드(99)입니다.", DriverProblemCatalog.Describe(99, korean: true));
        Assert.Equal((DriverProblemSeverity.Info, DriverProblemSeverity.Transient, DriverProblemSeverity.Action),
            (DriverProblemCatalog.SeverityOf(22), DriverProblemCatalog.SeverityOf(14), DriverProblemCatalog.SeverityOf(28)));
        Assert.StartsWith("Windows needs a restart", DriverProblemCatalog.Advice(14, false));
        Assert.Equal("You can review the device status in Details.", DriverProblemCatalog.Advice(99, false));
        // A generic name is replaced by the vendor from the VEN_ id, which is read in either case,
        // plus the class: net adds Network and Other adds nothing. No vendor id and an unknown
        // name give "Unknown device". A specific name is kept as it is.
        Assert.Equal("Intel Network device", DriverProblemCatalog.IdentifyDevice("PCI Device", "net", @"PCI\VEN_8086&DEV_15F3", false));
        Assert.Equal("NVIDIA 계열 장치", DriverProblemCatalog.IdentifyDevice("PCI 장치", "Other", @"PCI\ven_10de&DEV_1", true));
        Assert.Equal("Unknown device", DriverProblemCatalog.IdentifyDevice("Unknown", "", "ROOT\\1", false));
        Assert.Equal("Realtek Audio", DriverProblemCatalog.IdentifyDevice("Realtek Audio", "Media", @"PCI\VEN_10EC", false));
    }

    [Fact]
    public void MainboardKeywordSkipsPlaceholdersAndRepeatedVendor()
    {
        // Placeholder system maker and product values are skipped in favour of the board maker and
        // model, trimmed. When every value is a placeholder the result is null.
        Assert.Equal(("ASUSTeK COMPUTER INC.", "PRIME B650"),
            DriverProblemCatalog.PickMainboardModel("System manufacturer", "System Product Name", " ASUSTeK COMPUTER INC. ", "PRIME B650"));
        Assert.Null(DriverProblemCatalog.PickMainboardModel(null, "Default string", "OEM", "To be filled by O.E.M."));
        // The keyword keeps the vendor's first word. The vendor is dropped when the model already
        // starts with it or when it is a placeholder, and a None model yields null.
        Assert.Equal("ASUSTeK PRIME B650 driver", DriverProblemCatalog.BuildMainboardSearchKeyword("ASUSTeK COMPUTER INC.", "PRIME B650"));
        Assert.Equal("HP 1990UPW driver", DriverProblemCatalog.BuildMainboardSearchKeyword("HP Inc.", "HP 1990UPW"));
        Assert.Equal("B450M DS3H driver", DriverProblemCatalog.BuildMainboardSearchKeyword("To be filled by O.E.M.", "B450M DS3H"));
        Assert.Null(DriverProblemCatalog.BuildMainboardSearchKeyword("LENOVO", "None"));
    }
}
