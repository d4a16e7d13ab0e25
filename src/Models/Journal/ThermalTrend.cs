using JalviVan.Application.Models.Gear;

namespace JalviVan.Application.Models.Journal;

/// <summary>
/// Whether the machine is running hotter than its own recent past, and how far the
/// newest samples have drifted.
/// </summary>
public sealed record ThermalTrendResult(
    ThermalTrendKind Kind,
    double RecentMedian,
    double WindowMedian,
    double BaselineMedian,
    double DeltaCelsius,
    int SampleCount = 0,
    int BaselineDays = 0,
    double Progress = 0,
    int ObservedDays = 0,
    bool BaselineReady = false);

/// <summary>
/// Compares the newest samples with a long stretch of "normal" — a machine's own
/// past — using medians. "Hot for this machine", not a fixed temperature.
/// </summary>
public static class ThermalTrend
{
    /// <summary>The baseline reaches back this far — capped by how long the data actually spans.</summary>
    public const int BaselineCapDays = 90;

    public const string SampleKind = "thermal_sample";

    public static double Median(List<double> values)
    {
        // An empty list has no median, so NaN is returned and any arithmetic on it also yields
        // NaN.
        if (values.Count == 0)
        {
            return double.NaN;
        }

        // Sorts the caller's list in place, so the caller sees its values reordered after the
        // call.
        values.Sort();
        var count = values.Count;
        // With an odd count the middle element is returned; with an even count the two middle
        // elements are averaged, e.g. {3, 7, 8, 10} gives (7 + 8) / 2 = 7.5.
        return count % 2 == 1
            ? values[count / 2]
            : (values[count / 2 - 1] + values[count / 2]) / 2;
    }

    public static readonly TimeSpan DefaultSampleInterval = TimeSpan.FromMinutes(5);
}
