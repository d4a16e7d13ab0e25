/*
 * Collects latency events for one window, stores them as a journal entry, reads that entry back,
 * and passes journals to an outside evaluator. LatencyWatchWindow counts DPC, ISR and hard-fault
 * events and keeps per-type maxima plus overall and quiet-moment peaks. ToJournalEntry writes the
 * DPC maximum into Value and Target and the other fields into a pipe-separated version-2 note.
 * LatencyWatchSample.Parse reverses that layout. LatencyWatchRules hands entries to
 * OwlBridge.Current for the verdict.
 */
using System.Globalization;
using JalviVan.Application.Localization;

namespace JalviVan.Application.Models.Journal;

public static class LatencyWatch
{
    public static readonly TimeSpan WindowLength = TimeSpan.FromMinutes(5);
    /// <summary>
    /// Parse returns null for entries with any other kind, so this string links writing and
    /// reading.
    /// </summary>
    public const string SampleKind = "latency_sample";
}

public sealed class LatencyWatchWindow
{
    public double DpcMaxUs { get; private set; }
    public string? DpcMaxModule { get; private set; }
    public double IsrMaxUs { get; private set; }
    public string? IsrMaxModule { get; private set; }
    public long DpcCount { get; private set; }
    public long IsrCount { get; private set; }
    public long HpfCount { get; private set; }

    /// <summary>
    /// The peak covers DPC and ISR events together. It starts at 0, so a zero or negative duration
    /// never sets PeakAt.
    /// </summary>
    private double _peakUs;
    private string? _peakModule;
    public double PeakUs => _peakUs;
    public string? PeakModule => _peakModule;
    public DateTimeOffset? PeakAt { get; private set; }

    /// <summary>
    /// Only events flagged quietAtMoment can raise this peak, so it never exceeds PeakUs.
    /// </summary>
    public double QuietPeakUs { get; private set; }
    public string? QuietPeakModule { get; private set; }
    public DateTimeOffset? QuietPeakAt { get; private set; }

    /// <summary>
    /// Hard faults alone count as data, so a window with only hard faults still produces an entry.
    /// </summary>
    public bool HasData => DpcCount > 0 || IsrCount > 0 || HpfCount > 0;

    public void AddDpc(double durationUs, string? module, DateTimeOffset at, bool quietAtMoment)
    {
        DpcCount++;
        // The strict comparison keeps the first module on ties. For example, two 120 µs DPCs keep
        // the first one's module.
        if (durationUs > DpcMaxUs) { DpcMaxUs = durationUs; DpcMaxModule = module; }
        TrackPeaks(durationUs, module, at, quietAtMoment);
    }

    public void AddIsr(double durationUs, string? module, DateTimeOffset at, bool quietAtMoment)
    {
        IsrCount++;
        if (durationUs > IsrMaxUs) { IsrMaxUs = durationUs; IsrMaxModule = module; }
        TrackPeaks(durationUs, module, at, quietAtMoment);
    }

    /// <summary>
    /// Hard faults carry no duration and never touch any peak.
    /// </summary>
    public void AddHardFault() => HpfCount++;

    private void TrackPeaks(double durationUs, string? module, DateTimeOffset at, bool quiet)
    {
        if (durationUs > _peakUs) { _peakUs = durationUs; _peakModule = module; PeakAt = at; }
        if (quiet && durationUs > QuietPeakUs) { QuietPeakUs = durationUs; QuietPeakModule = module; QuietPeakAt = at; }
    }

    /// <summary>
    /// Синтетическая строка окна под журнал — note («2|…», format-версия 2).
    /// Индексы: [0] версия, [1] ISR-микрос, [2] DpcCount, [3] IsrCount, [4]
    /// HpfCount, [5] HpfObserved, [6] модуль ISR, [7] QUIET-микрос, [8]
    /// QUIET-модуль, [9] QUIET-тики, [10] окно-пик-тики.
    /// </summary>
    public JournalEntry? ToJournalEntry(DateTimeOffset windowStart, bool hpfObserved)
    {
        // An empty window yields null instead of an all-zero entry.
        if (!HasData) return null;
        // Invariant culture keeps '.' as the decimal mark, and F1 rounds, so 1234.56 is written as
        // "1234.6". Null modules become empty fields, and missing times are written as 0.
        var note = string.Create(CultureInfo.InvariantCulture,
            $"2|{IsrMaxUs:F1}|{DpcCount}|{IsrCount}|{HpfCount}|{(hpfObserved ? 1 : 0)}|{IsrMaxModule}|{QuietPeakUs:F1}|{QuietPeakModule}|{QuietPeakAt?.UtcTicks ?? 0}|{PeakAt?.UtcTicks ?? 0}");
        return new JournalEntry
        {
            Timestamp = windowStart,
            Kind = LatencyWatch.SampleKind,
            Target = DpcMaxModule,
            Value = DpcMaxUs,
            Note = note,
        };
    }
}

/// <summary>Один захваченный latencymon-замер (для отображения).</summary>
public sealed record LatencyWatchSample(
    DateTimeOffset WindowStart,
    double DpcMaxUs,
    string? DpcMaxModule,
    double IsrMaxUs,
    string? IsrMaxModule,
    long DpcCount,
    long IsrCount,
    long HpfCount,
    bool HpfObserved,
    double QuietPeakUs,
    string? QuietPeakModule,
    DateTimeOffset? QuietPeakAt,
    DateTimeOffset? PeakAt)
{
    /// <summary>
    /// This value is recomputed from the DPC and ISR maxima, not read from the stored peak time.
    /// </summary>
    public double PeakUs => Math.Max(DpcMaxUs, IsrMaxUs);
    /// <summary>
    /// On a tie, the DPC module wins.
    /// </summary>
    public string? PeakModule => DpcMaxUs >= IsrMaxUs ? DpcMaxModule : IsrMaxModule;

    /// <summary>
    /// Общий пик, если он превышает тихий пик больше чем на порог, иначе 0.
    /// </summary>
    public double BusyPeakUs =>
        PeakUs - QuietPeakUs > 0.06 ? PeakUs : 0;

    public static LatencyWatchSample? Parse(JournalEntry entry)
    {
        if (entry.Kind != LatencyWatch.SampleKind || entry.Note is null) return null;
        var parts = entry.Note.Split('|');
        // At least 11 fields and version "2" are required. Extra trailing fields are ignored.
        if (parts.Length < 11 || parts[0] != "2") return null;
        // Any unparseable numeric field rejects the whole entry. Module fields 6 and 8 are taken
        // as plain text.
        if (!double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var isrUs)
            || !long.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out var dpcCount)
            || !long.TryParse(parts[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out var isrCount)
            || !long.TryParse(parts[4], NumberStyles.Integer, CultureInfo.InvariantCulture, out var hpfCount)
            || !int.TryParse(parts[5], NumberStyles.Integer, CultureInfo.InvariantCulture, out var hpfObs)
            || !double.TryParse(parts[7], NumberStyles.Float, CultureInfo.InvariantCulture, out var quietUs)
            || !long.TryParse(parts[9], NumberStyles.Integer, CultureInfo.InvariantCulture, out var quietTicks)
            || !long.TryParse(parts[10], NumberStyles.Integer, CultureInfo.InvariantCulture, out var peakTicks))
            return null;
        return new LatencyWatchSample(
            entry.Timestamp,
            entry.Value, // DpcMaxUs
            entry.Target, // DpcMaxModule
            isrUs,
            EmptyToNull(parts[6]),
            dpcCount,
            isrCount,
            hpfCount,
            hpfObs != 0,
            quietUs,
            EmptyToNull(parts[8]),
            TicksToTime(quietTicks, entry.Timestamp.Offset),
            TicksToTime(peakTicks, entry.Timestamp.Offset));
    }

    /// <summary>
    /// Turns empty text back into null, matching how ToJournalEntry wrote null modules.
    /// </summary>
    private static string? EmptyToNull(string s) => s.Length == 0 ? null : s;

    /// <summary>
    /// Zero, the written form of a missing time, and ticks beyond DateTime's range become null.
    /// Valid times are shifted to the entry's offset.
    /// </summary>
    private static DateTimeOffset? TicksToTime(long utcTicks, TimeSpan offset) =>
        utcTicks > 0 && utcTicks <= DateTime.MaxValue.Ticks
            ? new DateTimeOffset(utcTicks, TimeSpan.Zero).ToOffset(offset)
            : null;
}

/// <summary>
/// Вердикт по журналу замеров задержек; расчёт выполняет ядро.
/// </summary>
public static class LatencyWatchRules
{
    public const int ColdStartObservedDays = 3;
    public const double LabelSpikeUs = 2000;

    /// <summary>
    /// Lists are passed through as they are. Other sequences are materialized once with ToList.
    /// </summary>
    public static LatencyWatchVerdict Evaluate(IEnumerable<JournalEntry> entries, DateTimeOffset now) =>
        OwlBridge.Current.EvaluateLatency(entries as IReadOnlyList<JournalEntry> ?? entries.ToList(), now);
}

public sealed record LatencyWatchVerdict(
    bool Active,
    int SpikeDayCount,
    double PeakUs,
    string? PeakModule,
    DateTimeOffset? LastSpikeAt,
    int ObservedDayCount);
