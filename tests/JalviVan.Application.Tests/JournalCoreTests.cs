/*
 * Unit tests for the journal core. They cover the thermal assessment with its trends, load
 * cross-check and readability flags, verdict levels and issue ranking, event summaries, reboot
 * clustering and observed time through OwlBridge, the latency watch, and how the native core
 * reports errors. Journals come from the TestJournal helpers LastDay and Thermal. Assessments use
 * VerdictEvaluator.CpuHighFloor unless a test sets its own floor.
 */
using System.Reflection;
using System.Text;
using JalviVan.Application.Models.Journal;
using static JalviVan.Application.Tests.TestJournal;

namespace JalviVan.Application.Tests;

public sealed class JournalCoreTests
{
    /// <summary>
    /// This runs before each test, because xUnit builds a fresh instance per test.
    /// </summary>
    public JournalCoreTests() => InstallCore();

    [Fact]
    public void AssessmentFindsHeatThatLoadDoesNotExplain()
    {
        // A last-day CPU reading of 60 gives a delta of 10 over ten observed days, which is enough
        // for a ready baseline. Load does not explain the heat, so the cross-check fires, and the
        // idle trend is warmer too.
        var a = JournalAssessment.Compute(LastDay(cpuTemp: 60), Now, VerdictEvaluator.CpuHighFloor);

        Assert.Equal(ThermalTrendKind.Warmer, a.CpuTemp.Kind);
        Assert.Equal(10, a.CpuTemp.DeltaCelsius);
        Assert.Equal((10, true, 1.0), (a.CpuTemp.ObservedDays, a.CpuTemp.BaselineReady, a.CpuTemp.Progress));
        Assert.True(a.Cross.Crossed);
        Assert.Equal(ThermalTrendKind.Warmer, a.CpuIdle.Kind);
        Assert.Equal(ThermalTrendKind.Steady, a.GpuTemp.Kind);
        Assert.False(a.AmbientLike);
        Assert.True(a.AbsoluteTrusted);
        Assert.False(a.CpuHighNow || a.RamTightNow || a.ThermalUnreadable);
    }

    [Fact]
    public void VerdictWithFloorCountsHighLoadAgainstThatFloor()
    {
        var entries = LastDay(cpuTemp: 50, cpuLoad: 60);

        // The same load is an issue against a floor of 50 but not against the default floor. The
        // default case leaves IssueKeys null and the topic empty.
        var low = VerdictEvaluator.Evaluate(entries, Now, cpuHighFloor: 50, korean: false);
        var standard = VerdictEvaluator.Evaluate(entries, Now);

        Assert.Equal(VerdictLevel.Watch, low.Level);
        Assert.Equal(["cpu_high"], low.IssueKeys!);
        Assert.Equal("CPU load is high", low.Topic);
        // The headline carries the issue count, here 1.
        Assert.Contains("1", low.Headline);
        Assert.Equal(VerdictLevel.Good, standard.Level);
        Assert.Null(standard.IssueKeys);
        Assert.Equal("", standard.Topic);
    }

    [Fact]
    public void VerdictFromAssessmentRanksTheConcernFirst()
    {
        var entries = LastDay(cpuTemp: 60, ram: 95);
        var assessment = JournalAssessment.Compute(entries, Now, VerdictEvaluator.CpuHighFloor);

        // Passing in the assessment lets the heat trend join the RAM issue. The warmer CPU ranks
        // first and gives a Korean topic, since korean is not set.
        var v = VerdictEvaluator.Evaluate(entries, Now, assessment);

        Assert.Equal(VerdictLevel.Concern, v.Level);
        Assert.Equal(["cpu_warmer", "ram_tight"], v.IssueKeys!);
        Assert.Equal(2, v.IssueCount);
        Assert.Equal("CPU가 평소보다 뜨거워요", v.Topic);
        Assert.Contains("2", v.Headline);
    }

    [Fact]
    public void SummaryGroupsEventsByKindAndTargetNewestFirst()
    {
        // Targets merge ignoring case and keep the first spelling. The null target becomes empty,
        // and the thermal sample is not an event.
        List<JournalEntry> entries =
        [
            Row("app_crash", Now.AddDays(-3), "Game.exe"),
            Row("app_crash", Now.AddDays(-1), "game.exe"),
            Row("app_crash", Now.AddDays(-1).AddHours(1), "GAME.EXE"),
            Row("app_hang", Now.AddHours(-1), null),
            Row(ThermalTrend.SampleKind, Now, "cpu_temp", 50),
        ];

        var summary = JournalAggregator.Summarize(entries);

        Assert.Equal(2, summary.Count);
        Assert.Equal(new JournalSummaryItem("app_hang", "", 1, 1, Now.AddHours(-1)), summary[0]);
        // The crashes give three rows over two distinct days, last seen at the newest one. The
        // hang is newer, so it comes first.
        Assert.Equal(new JournalSummaryItem("app_crash", "Game.exe", 3, 2, Now.AddDays(-1).AddHours(1)), summary[1]);
    }

    [Fact]
    public void RebootClusterStandsAsOneRowPreferringTheBugcheck()
    {
        var t = Now.AddHours(-5);
        List<JournalEntry> entries =
        [
            Row("unexpected_shutdown", t),
            Row("app_crash", t.AddMinutes(1), "a.exe"),
            Row("bugcheck", t.AddMinutes(2), "0x0000009F"),
            Row("whea_error", t.AddMinutes(11)),
            Row("unexpected_shutdown", t.AddMinutes(40)),
        ];

        // Five rows become three. The WHEA error is absorbed, the reboot is shown as the bugcheck
        // with its stop code as target, the crash stays, and only one shutdown row remains.
        var collapsed = OwlBridge.Current.CollapseRebootCluster(entries);

        Assert.Equal(["bugcheck", "app_crash", "unexpected_shutdown"], collapsed.Select(e => e.Kind));
        Assert.Equal("0x0000009F", collapsed[0].Target);
    }

    [Fact]
    public void ObservedCountsEachSampleUpToTheIntervalAndNotGaps()
    {
        // Samples every 5 minutes for an hour, an hour's gap, then one sample 2 minutes before now.
        var entries = Enumerable.Range(0, 12)
            .Select(i => Row(ThermalTrend.SampleKind, Now.AddHours(-3).AddMinutes(5 * i), "cpu_temp", 50))
            .Append(Row("app_crash", Now.AddMinutes(-30)))
            .Append(Row(LatencyWatch.SampleKind, Now.AddMinutes(-2)))
            .ToList();

        // Over four hours, the twelve samples count five minutes each (60), plus the two minutes
        // from the last sample to now, for 62. The hour's gap and the crash row add nothing. A
        // one-hour window sees only the last sample, so it gives 2 minutes.
        Assert.Equal(TimeSpan.FromMinutes(62), OwlBridge.Current.Observed(entries, Now, TimeSpan.FromHours(4)));
        Assert.Equal(TimeSpan.FromMinutes(2), OwlBridge.Current.Observed(entries, Now, TimeSpan.FromHours(1)));
    }

    [Fact]
    public void LatencyWatchTurnsActiveWithSpikesOnTwoDays()
    {
        var entries = new List<JournalEntry>();
        // One window per day, each with a single DPC: 2500 µs today, 300 µs yesterday and 4100 µs
        // two days back.
        foreach (var (day, us, module) in new[] { (0, 2500.0, "nvlddmkm.sys"), (1, 300.0, "ndis.sys"), (2, 4100.0, "storport.sys") })
        {
            var start = Now.AddDays(-day).AddHours(-1);
            var w = new LatencyWatchWindow();
            w.AddDpc(us, module, start.AddMinutes(1), quietAtMoment: false);
            entries.Add(w.ToJournalEntry(start, hpfObserved: true)!);
        }

        var v = LatencyWatchRules.Evaluate(entries, Now);
        // Dropping today's row leaves only one spike day, so the watch is not yet active.
        var early = LatencyWatchRules.Evaluate(entries.Skip(1).ToList(), Now);

        Assert.True(v.Active);
        // 300 µs is not a spike, so two of the three days spiked. The peak and its module are the
        // largest over all days, while LastSpikeAt is the newest spike.
        Assert.Equal((2, 3, 4100.0, "storport.sys"), (v.SpikeDayCount, v.ObservedDayCount, v.PeakUs, v.PeakModule));
        Assert.Equal(Now.AddHours(-1).AddMinutes(1), v.LastSpikeAt);
        Assert.False(early.Active);
    }

    [Theory]
    [InlineData(60, 10, ThermalTrendKind.Warmer)]
    [InlineData(40, 10, ThermalTrendKind.Cooler)]
    [InlineData(52, 10, ThermalTrendKind.Steady)]
    [InlineData(60, 5, ThermalTrendKind.Insufficient)]
    public void TrendNeedsAWeekAndMovesPastThreeDegrees(double lastDay, int days, ThermalTrendKind expected)
    {
        // Baseline days read 50 and only the last day varies. 60 and 40 move more than three
        // degrees away and 52 does not. Five days fall short of the week that is needed.
        var entries = Thermal(days, d => d == 0 ? (lastDay, 20, 45, 10, 50) : (50, 20, 45, 10, 50));

        var a = JournalAssessment.Compute(entries, Now, VerdictEvaluator.CpuHighFloor);

        Assert.Equal(expected, a.CpuTemp.Kind);
        // Progress is days divided by seven, capped at 1: 10 days give 1 and 5 days give about
        // 0.71.
        Assert.Equal(Math.Min(1, days / 7.0), a.CpuTemp.Progress);
    }

    [Fact]
    public void HeatWithRisingLoadIsNotCrossedAndBusyRowsAreNotIdle()
    {
        // With load rising alongside the heat, the cross-check stays off. The busy rows leave no
        // idle samples for the idle trend.
        var a = JournalAssessment.Compute(LastDay(cpuTemp: 60, cpuLoad: 40), Now, VerdictEvaluator.CpuHighFloor);

        Assert.Equal(ThermalTrendKind.Warmer, a.CpuTemp.Kind);
        Assert.True(a.CpuLoadRise);
        Assert.False(a.Cross.Crossed);
        Assert.Equal(ThermalTrendKind.Insufficient, a.CpuIdle.Kind);
    }

    [Fact]
    public void BothIdleTrendsWarmerTogetherLooksLikeTheRoom()
    {
        // When both idle trends warm together, the assessment is marked ambient-like and only
        // gpu_warmer is reported.
        var entries = Thermal(10, d => d == 0 ? (60, 20, 54, 10, 50) : (50, 20, 45, 10, 50));

        var a = JournalAssessment.Compute(entries, Now, VerdictEvaluator.CpuHighFloor);
        var v = VerdictEvaluator.Evaluate(entries, Now, a);

        Assert.True(a.AmbientLike);
        Assert.Equal(["gpu_warmer"], v.IssueKeys!);
    }

    [Fact]
    public void LoadWithoutTemperatureIsUnreadable()
    {
        // Removing every cpu_temp row leaves load with no CPU temperature. That is flagged
        // unreadable, while the GPU stays readable.
        var entries = LastDay(cpuTemp: 50).Where(e => e.Target != "cpu_temp").ToList();

        var a = JournalAssessment.Compute(entries, Now, VerdictEvaluator.CpuHighFloor);

        Assert.True(a.ThermalUnreadable);
        Assert.False(a.GpuThermalUnreadable);
        Assert.Equal(ThermalTrendKind.Insufficient, a.CpuTemp.Kind);
    }

    [Fact]
    public void VerdictLevelsFromColdStartToConcern()
    {
        // Two days of data is a cold start. A hang two days ago gives Watch. A bugcheck two days
        // ago gives Concern with an English topic, while one from 40 days ago is out of range and
        // leaves Good.
        var fresh = Thermal(2, _ => (50, 20, 45, 10, 50));
        var calm = LastDay(cpuTemp: 50);
        var hang = calm.Append(Row("app_hang", Now.AddDays(-2), "a.exe")).ToList();
        var old = calm.Append(Row("bugcheck", Now.AddDays(-40), "0x0000009F")).ToList();
        var bugcheck = calm.Append(Row("bugcheck", Now.AddDays(-2), "0x0000009F")).ToList();

        Assert.Equal(VerdictLevel.ColdStart, VerdictEvaluator.Evaluate(fresh, Now).Level);
        Assert.Equal(VerdictLevel.Good, VerdictEvaluator.Evaluate(calm, Now).Level);
        Assert.Equal(VerdictLevel.Watch, VerdictEvaluator.Evaluate(hang, Now).Level);
        Assert.Equal(VerdictLevel.Good, VerdictEvaluator.Evaluate(old, Now).Level);
        var concern = VerdictEvaluator.Evaluate(bugcheck, Now, korean: false);
        Assert.Equal(VerdictLevel.Concern, concern.Level);
        Assert.Equal("Blue screen", concern.Topic);
    }

    [Fact]
    public void RecentMemoryPressureIsStillRecovering()
    {
        // A per-process RAM pressure sample from two days ago is reported as recovering, not as
        // current tightness.
        var entries = LastDay(cpuTemp: 50).Append(Row("proc_ram_pressure_sample", Now.AddDays(-2), "chrome.exe", 900)).ToList();

        Assert.Equal(["ram_recovering"], VerdictEvaluator.Evaluate(entries, Now).IssueKeys!);
    }

    [Fact]
    public void CoreErrorsComeBackAsInvalidOperationWithTheCoreMessage()
    {
        // Call is private and generic, so the test reaches it by reflection and closes it over
        // bool. The arguments are the method id, UTF-8 JSON and the JSON type info for bool.
        var call = typeof(NativeOwlLogic).GetMethod("Call", BindingFlags.NonPublic | BindingFlags.Static)!.MakeGenericMethod(typeof(bool));
        // Reflection wraps the thrown exception in TargetInvocationException, so the helper
        // unwraps it and expects InvalidOperationException.
        InvalidOperationException Fails(int method, string json) => Assert.IsType<InvalidOperationException>(Assert.Throws<TargetInvocationException>(
            () => call.Invoke(null, [method, Encoding.UTF8.GetBytes(json), OwlWireContext.Default.Boolean])).InnerException);

        // An unknown method id, an unknown handle for method 7 and unparsable JSON each come back
        // with the core's own message.
        Assert.Contains("unknown method id 99", Fails(99, "{}").Message);
        Assert.Contains("unknown entries handle 123456", Fails(7, """{"Handle":123456}""").Message);
        Assert.Contains("does not parse", Fails(7, "not json").Message);
    }
}
