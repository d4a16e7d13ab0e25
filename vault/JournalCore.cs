/*
 * Turns a loaded list of journal rows into the figures behind the health verdict. Assess splits
 * thermal sample rows by target, runs Trend over each series and derives the cross, ambient and
 * trust flags. Verdict builds its issues from that assessment, the latency watch and recent
 * non-sample events. CollapseRebootCluster folds bursts of reboot-kind rows into one row, and both
 * Verdict and Summarize read its output. Observed sums the time that sample rows cover, and
 * Latency judges latency sample rows on their own. Each public method takes a wire request whose
 * entry handle must already have been loaded into OwlExports.Entries, and no method here changes
 * that stored list.
 */
using JalviVan.Application;
using JalviVan.Application.Models.Diagnostics;
using JalviVan.Application.Models.Journal;
using JalviVan.Domain.Hardware;

namespace JalviVan.OwlVault;

/// <summary>Methods 3–9: trends, the verdict, reboot clusters, the summary, observed time and the latency watch.</summary>
internal static class JournalCore
{
    /// <summary>A temperature trend must move past this many °C to be Warmer or Cooler.</summary>
    private const double TempDeltaCelsius = 3;

    /// <summary>Days of data a trend needs before it is judged.</summary>
    private const int BaselineReadyDays = 7;

    /// <summary>The trend window: the last week.</summary>
    private const int WindowDays = 7;

    /// <summary>Both idle trends warmer within this many °C of each other look like the room, not the PC.</summary>
    private const double AmbientMatchCelsius = 2;

    /// <summary>A recent CPU temperature median outside this range is not trusted as an absolute reading.</summary>
    private const double TrustedMinCelsius = 20, TrustedMaxCelsius = 105;

    /// <summary>Reboot-kind rows this close to the previous one are one cluster.</summary>
    private static readonly TimeSpan RebootClusterGap = TimeSpan.FromMinutes(10);

    /// <summary>Latency spikes on this many days make the watch active.</summary>
    private const int ActiveSpikeDays = 2;

    private static readonly HashSet<string> RebootKinds = ["bugcheck", "unexpected_shutdown", "whea_error"];

    /// <summary>
    /// DateTimeOffset.Date is the calendar day in the row's own offset, so two rows from the same
    /// moment written with different offsets can fall on different days.
    /// </summary>
    internal static DateTime Day(DateTimeOffset t) => t.Date;

    /// <summary>
    /// This is an ordinal, case-sensitive suffix test. Verdict, Summarize and Observed use it to
    /// tell measurements apart from events.
    /// </summary>
    internal static bool IsSample(string kind) => kind.EndsWith("_sample", StringComparison.Ordinal);

    // -- 3: assessment ---------------------------------------------------------------------

    public static JournalAssessment Assess(WireAssessReq req) =>
        Assess(OwlExports.Entries.Get(req.Entries), req.Now, req.CpuHighFloor);

    /// <summary>
    /// Only rows of the thermal sample kind take part, and only if they are not after now and have
    /// a target and a finite value. Rows are grouped by target, and a target with no rows gives an
    /// empty series whose trends come out Insufficient.
    /// </summary>
    private static JournalAssessment Assess(List<JournalEntry> entries, DateTimeOffset now, double floor)
    {
        var rows = entries
            .Where(e => e.Kind == ThermalTrend.SampleKind && e.Timestamp <= now && e.Target is not null && double.IsFinite(e.Value))
            .ToLookup(e => e.Target!);
        // Temperature series also drop zero and negative values, while load and RAM rows keep
        // them.
        var cpuTemp = Temps(rows["cpu_temp"]);
        var gpuTemp = Temps(rows["gpu_temp"]);
        var cpuLoadRows = rows["cpu_load"].ToList();
        var gpuLoadRows = rows["gpu_load"].ToList();

        var cpuT = Trend(cpuTemp, now, TempDeltaCelsius);
        var gpuT = Trend(gpuTemp, now, TempDeltaCelsius);
        var cpuL = Trend(cpuLoadRows, now, JournalAssessment.UsageDelta);
        var gpuL = Trend(gpuLoadRows, now, JournalAssessment.UsageDelta);
        var ram = Trend(rows["ram"].ToList(), now, JournalAssessment.UsageDelta);
        // Idle trends use only temperatures taken when the load at the same tick was below the
        // idle level, so they follow the room more than the work.
        var cpuIdle = Trend(Idle(cpuTemp, cpuLoadRows), now, TempDeltaCelsius);
        var gpuIdle = Trend(Idle(gpuTemp, gpuLoadRows), now, TempDeltaCelsius);

        // Crossed means the CPU temperature trend is Warmer while CPU load rose by no more than
        // UsageDelta. A NaN load delta fails the comparison and leaves Crossed false.
        var cross = new LoadCrossResult(
            cpuT.Kind == ThermalTrendKind.Warmer && cpuL.DeltaCelsius <= JournalAssessment.UsageDelta,
            cpuT.DeltaCelsius, cpuL.DeltaCelsius);
        // Example: idle CPU up 4.5 °C and idle GPU up 3.2 °C are both Warmer and differ by 1.3,
        // which is within 2, so the rise reads as ambient.
        var ambient = cpuIdle.Kind == ThermalTrendKind.Warmer && gpuIdle.Kind == ThermalTrendKind.Warmer
            && Math.Abs(cpuIdle.DeltaCelsius - gpuIdle.DeltaCelsius) <= AmbientMatchCelsius;
        // This uses the same last-day window as Trend's recent median: strictly after now minus
        // one day.
        var recentCpuTemps = cpuTemp.Where(e => e.Timestamp > now.AddDays(-1)).Select(e => e.Value).ToList();
        // A NaN median fails the range pattern. A last day of CPU readings that all share one
        // value is not trusted either.
        var trusted = cpuT.RecentMedian is >= TrustedMinCelsius and <= TrustedMaxCelsius
            && recentCpuTemps.Distinct().Count() > 1;

        // The last two flags mark a device that has load rows but no usable temperature rows.
        return new JournalAssessment(
            floor, cpuT, cpuL, gpuT, gpuL, ram, cross, cpuIdle, gpuIdle, ambient,
            cpuL.DeltaCelsius > JournalAssessment.UsageDelta,
            gpuL.DeltaCelsius > JournalAssessment.UsageDelta,
            trusted,
            cpuL.RecentMedian >= floor,
            ram.RecentMedian >= VerdictEvaluator.RamTightPercent,
            cpuTemp.Count == 0 && cpuLoadRows.Count > 0,
            gpuTemp.Count == 0 && gpuLoadRows.Count > 0);
    }

    /// <summary>Temperatures that could be read: finite and above zero.</summary>
    private static List<JournalEntry> Temps(IEnumerable<JournalEntry> rows) => rows.Where(e => e.Value > 0).ToList();

    /// <summary>Temperature rows whose load row at the same moment is below the idle load.</summary>
    private static List<JournalEntry> Idle(List<JournalEntry> temps, List<JournalEntry> loads)
    {
        var loadAt = new Dictionary<long, double>();
        foreach (var l in loads)
            loadAt[l.Timestamp.UtcTicks] = l.Value;
        return temps.Where(t => loadAt.TryGetValue(t.Timestamp.UtcTicks, out var load) && load < LoadCross.IdleLoadPercent).ToList();
    }

    /// <summary>
    /// Rows older than ThermalTrend.BaselineCapDays are ignored. The recent median covers the last
    /// day, the before median covers everything older within the cap, and their difference is the
    /// delta. Example with threshold 3: recent 68 °C and before 63 °C give a delta of 5, which is
    /// above 3, so Warmer; a delta of −2 would be Steady. Fewer than seven distinct days, or a NaN
    /// delta, gives Insufficient whatever the numbers.
    /// </summary>
    private static ThermalTrendResult Trend(List<JournalEntry> rows, DateTimeOffset now, double threshold)
    {
        var baseline = rows.Where(e => e.Timestamp >= now.AddDays(-ThermalTrend.BaselineCapDays)).ToList();
        if (baseline.Count == 0)
            return new ThermalTrendResult(ThermalTrendKind.Insufficient, double.NaN, double.NaN, double.NaN, double.NaN);

        var dayAgo = now.AddDays(-1);
        var recent = Median(baseline.Where(e => e.Timestamp > dayAgo));
        var window = Median(baseline.Where(e => e.Timestamp > now.AddDays(-WindowDays)));
        var before = Median(baseline.Where(e => e.Timestamp <= dayAgo));
        var delta = recent - before;
        // Readiness counts distinct calendar days with data, not elapsed time. Seven rows on seven
        // separate days are ready; a thousand rows on three days are not.
        var observed = baseline.Select(e => Day(e.Timestamp)).Distinct().Count();
        // The span rounds up: an earliest row 3.2 days ago gives 4, capped at BaselineCapDays.
        var spanDays = (int)Math.Min(ThermalTrend.BaselineCapDays, Math.Ceiling((now - baseline.Min(e => e.Timestamp)).TotalDays));
        var ready = observed >= BaselineReadyDays;
        var kind = !ready || double.IsNaN(delta) ? ThermalTrendKind.Insufficient
            : delta > threshold ? ThermalTrendKind.Warmer
            : delta < -threshold ? ThermalTrendKind.Cooler
            : ThermalTrendKind.Steady;
        // The confidence value is observed days over seven, capped at 1, so 4 days gives about
        // 0.57.
        return new ThermalTrendResult(
            kind, recent, window, Median(baseline), delta, baseline.Count, spanDays,
            Math.Min(1, observed / (double)BaselineReadyDays), observed, ready);
    }

    private static double Median(IEnumerable<JournalEntry> rows) => ThermalTrend.Median(rows.Select(e => e.Value).ToList());

    // -- 4, 5: verdict ---------------------------------------------------------------------

    public static Verdict Verdict(WireVerdictFloorReq req)
    {
        var entries = OwlExports.Entries.Get(req.Entries);
        // A null floor in the request falls back to VerdictEvaluator.CpuHighFloor.
        var assessment = Assess(entries, req.Now, req.CpuHighFloor ?? VerdictEvaluator.CpuHighFloor);
        return Verdict(entries, req.Now, assessment, req.Korean);
    }

    public static Verdict Verdict(WireVerdictAssessReq req) =>
        Verdict(OwlExports.Entries.Get(req.Entries), req.Now, req.Assessment, req.Korean);

    /// <summary>
    /// Issues are added in a fixed order, and the first concern, or failing that the first issue,
    /// names the topic. The CPU warmer issue is skipped when the rise looks ambient, and it counts
    /// as a concern only when load did not rise with it.
    /// </summary>
    private static Verdict Verdict(List<JournalEntry> entries, DateTimeOffset now, JournalAssessment a, bool korean)
    {
        // Each issue: its key and whether it is a concern (else a watch point), in the order they are checked.
        var issues = new List<(string Key, bool Concern)>();
        if (a.CpuTemp.Kind == ThermalTrendKind.Warmer && !a.AmbientLike) issues.Add(("cpu_warmer", a.Cross.Crossed));
        if (a.GpuTemp.Kind == ThermalTrendKind.Warmer) issues.Add(("gpu_warmer", false));
        if (a.CpuHighNow) issues.Add(("cpu_high", false));
        if (a.RamTightNow) issues.Add(("ram_tight", false));
        // Any memory-pressure process sample within the last RecoveryDays, and not after now, adds
        // a recovering watch point.
        if (entries.Any(e => e.Kind == "proc_ram_pressure_sample" && e.Timestamp <= now
                && e.Timestamp >= now.AddDays(-VerdictEvaluator.RecoveryDays)))
            issues.Add(("ram_recovering", false));
        if (Latency(entries, now).Active) issues.Add(("latency", false));

        var since = now - VerdictEvaluator.ObserveLookback;
        // Events are read after reboot clusters are folded and are then deduplicated by kind, so a
        // burst holding a bugcheck and an unexpected shutdown counts once, as bugcheck. Benign
        // kinds, unknown ones included, add nothing; Danger kinds become concerns and Caution
        // kinds become watch points.
        foreach (var kind in CollapseRebootCluster(entries)
                     .Where(e => !IsSample(e.Kind) && e.Timestamp >= since && e.Timestamp <= now)
                     .Select(e => e.Kind).Distinct())
        {
            var severity = KindCatalog.Resolve(kind).Severity;
            if (severity != EventSeverity.Benign) issues.Add((kind, severity == EventSeverity.Danger));
        }

        // Example: gpu_warmer and app_crash, both watch points, give Watch with a count of 2 and
        // the GPU label as topic. With no issues and fewer than ColdStartObservedDays distinct
        // days of rows of any kind, the level is ColdStart rather than Good.
        var level = issues.Any(i => i.Concern) ? VerdictLevel.Concern
            : issues.Count > 0 ? VerdictLevel.Watch
            : entries.Where(e => e.Timestamp <= now).Select(e => Day(e.Timestamp)).Distinct().Count()
                < LatencyWatchRules.ColdStartObservedDays ? VerdictLevel.ColdStart
            : VerdictLevel.Good;
        // The second argument to FirstOrDefault supplies issues[0] when no issue is a concern.
        var topic = issues.Count == 0 ? "" : IssueLabel(issues.FirstOrDefault(i => i.Concern, issues[0]).Key, korean);
        return new Verdict(level, Headline(level, issues.Count, korean), topic, issues.Count,
            issues.Count == 0 ? null : issues.Select(i => i.Key).ToList());
    }

    /// <summary>
    /// The catch-all arms cover ColdStart and any other level.
    /// </summary>
    private static string Headline(VerdictLevel level, int count, bool korean) => (level, korean) switch
    {
        (VerdictLevel.Concern, true) => $"주의: 살펴봐야 할 점이 {count}건 있어요",
        (VerdictLevel.Concern, false) => $"Concern: {count} issue(s) need attention",
        (VerdictLevel.Watch, true) => $"지켜보기: 눈여겨볼 점이 {count}건 있어요",
        (VerdictLevel.Watch, false) => $"Watch: {count} issue(s) to keep an eye on",
        (VerdictLevel.Good, true) => "양호: 눈에 띄는 문제가 없어요",
        (VerdictLevel.Good, false) => "Good: nothing stands out",
        (_, true) => "관찰 중: 아직 판단할 기록이 부족해요",
        _ => "Observing: not enough history yet",
    };

    /// <summary>
    /// Any other key is an event kind labelled from KindCatalog, so an unknown kind shows its tail
    /// after the first underscore.
    /// </summary>
    private static string IssueLabel(string key, bool korean) => key switch
    {
        "cpu_warmer" => korean ? "CPU가 평소보다 뜨거워요" : "CPU runs warmer than usual",
        "gpu_warmer" => korean ? "GPU가 평소보다 뜨거워요" : "GPU runs warmer than usual",
        "cpu_high" => korean ? "CPU 사용률이 높아요" : "CPU load is high",
        "ram_tight" => korean ? "메모리가 빠듯해요" : "Memory is tight",
        "ram_recovering" => korean ? "메모리 압박에서 회복 중이에요" : "Recovering from memory pressure",
        "latency" => korean ? "지연 급등이 반복돼요" : "Latency spikes keep coming back",
        _ => korean ? KindCatalog.Resolve(key).Ko : KindCatalog.Resolve(key).En,
    };

    // -- 6, 7: reboot clusters and the summary ----------------------------------------------

    public static List<JournalEntry> CollapseRebootCluster(List<JournalEntry> entries)
    {
        // Each reboot row's cluster, as the index of the cluster's first row.
        var clusterOf = new Dictionary<int, int>();
        // Holds, for each cluster, the row that will stand for it: the first row, replaced by the
        // first bugcheck if one appears later in the cluster.
        var stand = new Dictionary<int, JournalEntry>();
        var (first, previous) = (-1, default(DateTimeOffset));
        for (var i = 0; i < entries.Count; i++)
        {
            var e = entries[i];
            if (!RebootKinds.Contains(e.Kind)) continue;
            // The gap is measured from the previous reboot row in list order, in either direction,
            // so clusters chain. Rows at 10:00, 10:08 and 10:16 form one cluster, while a row at
            // 10:30 starts a new one. Non-reboot rows in between neither split nor join clusters.
            if (first < 0 || (e.Timestamp - previous).Duration() > RebootClusterGap)
                first = i;
            clusterOf[i] = first;
            previous = e.Timestamp;
            if (!stand.TryGetValue(first, out var current) || (current.Kind != "bugcheck" && e.Kind == "bugcheck"))
                stand[first] = e;
        }
        // Non-reboot rows stay where they were. Each cluster leaves one row at its first row's
        // position, and its other rows are dropped. Example: unexpected_shutdown at 10:00 then
        // bugcheck at 10:04 become one bugcheck row where the shutdown stood.
        var result = new List<JournalEntry>(entries.Count);
        for (var i = 0; i < entries.Count; i++)
        {
            if (!clusterOf.TryGetValue(i, out var cluster)) result.Add(entries[i]);
            else if (cluster == i) result.Add(stand[i]);
        }
        return result;
    }

    /// <summary>
    /// Sample rows are left out. Rows are grouped by kind and by target ignoring case, with a null
    /// target counting as empty, and the first row's target spelling is shown. Each item carries
    /// the row count, the distinct days and the latest timestamp, newest first.
    /// </summary>
    public static List<JournalSummaryItem> Summarize(List<JournalEntry> entries) => CollapseRebootCluster(entries)
        .Where(e => !IsSample(e.Kind))
        .GroupBy(e => (e.Kind, Target: (e.Target ?? "").ToUpperInvariant()))
        .Select(g => new JournalSummaryItem(
            g.Key.Kind, g.First().Target ?? "", g.Count(),
            g.Select(e => Day(e.Timestamp)).Distinct().Count(), g.Max(e => e.Timestamp)))
        .OrderByDescending(s => s.LastSeen)
        .ToList();

    // -- 8: observed time -------------------------------------------------------------------

    public static long Observed(WireObservedReq req)
    {
        // From is now minus the window. Samples after now are ignored, but samples before from
        // still count once clipped to from.
        var (now, from) = (req.Now, req.Now - TimeSpan.FromTicks(req.WindowTicks));
        var times = OwlExports.Entries.Get(req.Entries)
            .Where(e => IsSample(e.Kind) && e.Timestamp <= now)
            .Select(e => e.Timestamp).Distinct().Order().ToList();
        long covered = 0;
        // Each distinct sample time covers up to the next sample or one default interval,
        // whichever comes first, cut off at now and starting no earlier than from. Example:
        // samples at t and t+2 min, with a longer default interval, give 2 minutes for the first
        // and a full interval for the second unless now comes sooner. The total is in ticks.
        for (var i = 0; i < times.Count; i++)
        {
            var end = times[i] + ThermalTrend.DefaultSampleInterval;
            if (i + 1 < times.Count && times[i + 1] < end) end = times[i + 1];
            if (now < end) end = now;
            var start = times[i] < from ? from : times[i];
            if (end > start) covered += (end - start).Ticks;
        }
        return covered;
    }

    // -- 9: latency watch -------------------------------------------------------------------

    public static LatencyWatchVerdict Latency(WireLatencyReq req) => Latency(OwlExports.Entries.Get(req.Entries), req.Now);

    private static LatencyWatchVerdict Latency(List<JournalEntry> entries, DateTimeOffset now)
    {
        // Rows that Parse does not turn into a sample are dropped by OfType, so rows of any kind
        // can be passed in.
        var samples = entries.Where(e => e.Timestamp <= now).Select(LatencyWatchSample.Parse).OfType<LatencyWatchSample>().ToList();
        // Observed days count every parsed sample up to now, but spikes count only within
        // ObserveLookback.
        var observedDays = samples.Select(s => Day(s.WindowStart)).Distinct().Count();
        var since = now - VerdictEvaluator.ObserveLookback;
        var spikes = samples.Where(s => s.PeakUs >= LatencyWatchRules.LabelSpikeUs && s.WindowStart >= since).ToList();
        var spikeDays = spikes.Select(s => Day(s.WindowStart)).Distinct().Count();
        var worst = spikes.MaxBy(s => s.PeakUs);
        var last = spikes.MaxBy(s => s.PeakAt ?? s.WindowStart);
        // Active needs both enough observed days and spikes on at least two distinct days. With no
        // spikes, the peak is 0 and the module and last time are null; the last time prefers
        // PeakAt and falls back to the window start.
        return new LatencyWatchVerdict(
            observedDays >= LatencyWatchRules.ColdStartObservedDays && spikeDays >= ActiveSpikeDays,
            spikeDays, worst?.PeakUs ?? 0, worst?.PeakModule, last is null ? null : last.PeakAt ?? last.WindowStart, observedDays);
    }
}
