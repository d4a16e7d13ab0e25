using JalviVan.Application.Models.Journal;

namespace JalviVan.Application.Tests;

/// <summary>Journals built in memory for the tests, and the real native core installed as the app does.</summary>
internal static class TestJournal
{
    public static readonly DateTimeOffset Now = new(2026, 5, 20, 12, 0, 0, TimeSpan.Zero);

    public static void InstallCore() => OwlBridge.Install(new NativeOwlLogic());

    public static JournalEntry Row(string kind, DateTimeOffset t, string? target = null, double value = 0, string? note = null) =>
        new() { Timestamp = t, Kind = kind, Target = target, Value = value, Note = note };

    /// <summary>One reading a metric each half hour of the morning, over <paramref name="days"/> days back from Now; day 0 is the last day.</summary>
    public static List<JournalEntry> Thermal(int days, Func<int, (double CpuTemp, double CpuLoad, double GpuTemp, double GpuLoad, double Ram)> day)
    {
        var rows = new List<JournalEntry>();
        for (var d = days - 1; d >= 0; d--)
        for (var h = 23; h >= 0; h--)
        {
            var t = Now.AddDays(-d).AddMinutes(-30 * h);
            var m = day(d);
            rows.Add(Row(ThermalTrend.SampleKind, t, "cpu_temp", m.CpuTemp + h % 2));
            rows.Add(Row(ThermalTrend.SampleKind, t, "cpu_load", m.CpuLoad));
            rows.Add(Row(ThermalTrend.SampleKind, t, "gpu_temp", m.GpuTemp));
            rows.Add(Row(ThermalTrend.SampleKind, t, "gpu_load", m.GpuLoad));
            rows.Add(Row(ThermalTrend.SampleKind, t, "ram", m.Ram));
        }
        return rows;
    }

    /// <summary>Ten days at 50 °C and 20 % load, the last day at the given CPU temperature and load.</summary>
    public static List<JournalEntry> LastDay(double cpuTemp, double cpuLoad = 20, double ram = 50) =>
        Thermal(10, d => d == 0 ? (cpuTemp, cpuLoad, 45, 10, ram) : (50, 20, 45, 10, 50));
}
