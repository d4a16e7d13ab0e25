using System.Globalization;
using JalviVan.Application.Models.Monitoring;

namespace JalviVan.Application.Models.Journal;

/// <summary>
/// Строит записи журнала для стадий снимка «Загруженность процессов» — отдельно от
/// <see cref="MonitoringJournalEntries"/>, чтобы не раздувать то и без того длинный файл.
/// </summary>
public static class BusyCaptureEntries
{
    /// <summary>
    /// Kind strings are written into journal rows, so changing one splits past and new entries.
    /// </summary>
    public const string BusyKind = "proc_busy_sample";
    public const string BaselineKind = "proc_base_sample";
    /// <summary>Топ-процессы по рабочему набору памяти (RAM) — наблюдение, без порога тревоги.</summary>
    public const string RamKind = "proc_ram_sample";
    /// <summary>Топ по RAM — снимок под нагрузкой, отдельно от покоя.</summary>
    public const string RamPressureKind = "proc_ram_pressure_sample";
    /// <summary>
    /// Rows of this kind hold GPU load percent per merged group; the note carries the leading
    /// engine instead of the tag.
    /// </summary>
    public const string GpuKind = "proc_gpu_sample";
    /// <summary>Топ процессов по выделенной памяти видеокарты (vram) — наблюдение.</summary>
    public const string VramKind = "proc_vram_sample";
    /// <summary>Топ процессов по числу потоков — счётчик, не доля: наблюдение; порог отсечения — ThreadFloorCount.</summary>
    public const string ThreadKind = "proc_thread_sample";
    /// <summary>Топ процессов по числу хэндлов — счётчик, не доля: наблюдение; порог отсечения — HandleFloorCount.</summary>
    public const string HandleKind = "proc_handle_sample";
    /// <summary>Контекст снимка: CPU/максимальное ядро/RAM/GPU в момент стадии — без этого цифры стадии неоценимы (Value 0 = контекст не измерен).</summary>
    public const string CtxKind = "proc_ctx_sample";
    /// <summary>Сколько строк записывать.</summary>
    public const int TopCount = 10;
    /// <summary>Отсечка снимка: только группы, реально грузящие CPU, а не «всем 10 строк».</summary>
    public const double BusyShareFloorPercent = 5;
    /// <summary>Отсечка baseline: ниже, чем у снимка под нагрузкой, но отсекает лишний шум.</summary>
    public const double BaselineShareFloorPercent = 1;
    /// <summary>Отсечка RAM в МиБ: порог «процесс заметно занимает память» — без него на системе в покое лист забит до TopCount без единой по-настоящему крупной строки.</summary>
    public const double RamFloorMb = 100;
    /// <summary>Та же ось, что CPU: доля от 100% — один порог для обоих, спец-маркер не нужен.</summary>
    public const double GpuShareFloorPercent = BusyShareFloorPercent;
    /// <summary>Отсечка VRAM в МиБ: тот же порог, что <see cref="RamFloorMb"/> — «процесс заметно держит память»; без отсечки список забит до TopCount без единой по-настоящему крупной строки.</summary>
    public const double VramFloorMb = 100;
    /// <summary>Отсечка потоков: аналог <see cref="VramFloorMb"/> без единицы измерения.</summary>
    public const int ThreadFloorCount = 200;
    /// <summary>Отсечка хэндлов: отсекает типичные процессы, оставляя аномально крупные.</summary>
    public const int HandleFloorCount = 2000;

    /// <summary>
    /// Builds CPU rows for the busy or baseline step: groups above the floor, highest first, at
    /// most TopCount rows, with Value rounded to one decimal.
    /// </summary>
    public static IReadOnlyList<JournalEntry> Build(
        BusyCaptureStep step,
        IReadOnlyList<ProcessUsage> processes,
        DateTimeOffset now,
        int coreCount,
        string tag)
    {
        // Only the busy and baseline steps yield CPU rows; any other step returns an empty list.
        var (kind, sharePercent) = step switch
        {
            BusyCaptureStep.CaptureBusy => (BusyKind, BusyShareFloorPercent),
            BusyCaptureStep.CaptureBaseline => (BaselineKind, BaselineShareFloorPercent),
            _ => ((string?)null, 0.0),
        };
        if (kind is null)
            return Array.Empty<JournalEntry>();

        // Доля CPU в диспетчере задач — от ОБЩЕЙ ёмкости всех ядер, а не от одного: на 12 ядрах
        // ядро грузит группу на все 100% своей ёмкости, но на диспетчере это всего ~8% общей
        // ёмкости. Поэтому порог — min(порога, доля почти полностью загруженного ядра):
        // процесс, занявший ядро, не отрежется, а если запрос спросил ниже — спрашиваемый порог сильнее.
        var floor = Math.Min(sharePercent, 80.0 / Math.Max(1, coreCount));
        return ProcessAggregation.Aggregate(processes)
            .Where(g => g.CpuPercent >= floor)
            .OrderByDescending(g => g.CpuPercent)
            .Take(TopCount)
            .Select(g => new JournalEntry
            {
                Timestamp = now,
                Kind = kind,
                Target = g.Name,
                Value = Math.Round(g.CpuPercent, 1),
                Note = NoteOf(g, tag),
            })
            .ToList();
    }

    /// <summary>Топ процессов по рабочему набору (WorkingSetBytes) — наблюдение, без порога тревоги: какой процесс занимает память сейчас. Вид записи задаётся параметром <paramref name="kind"/> (по умолчанию <see cref="RamKind"/>).</summary>
    public static IReadOnlyList<JournalEntry> BuildRam(
        IReadOnlyList<ProcessUsage> processes, DateTimeOffset now, string tag,
        string kind = RamKind) =>
        ProcessAggregation.Aggregate(processes)
            .Select(g => (g, mb: Math.Round(g.WorkingSetBytes / 1_048_576.0)))
            .Where(x => x.mb >= RamFloorMb)
            .OrderByDescending(x => x.mb)
            .Take(TopCount)
            .Select(x => new JournalEntry
            {
                Timestamp = now,
                Kind = kind,
                Target = x.g.Name,
                Value = x.mb,
                Note = NoteOf(x.g, tag),
            })
            .ToList();

    /// <summary>Топ процессов по числу потоков и хэндлов (ThreadCount/HandleCount по группе). Счётчики, не доли: отсечка ThreadFloorCount/HandleFloorCount, без min(порога, диспетчерский) — другая ось.</summary>
    public static IReadOnlyList<JournalEntry> BuildResourceCounts(
        IReadOnlyList<ProcessUsage> processes, DateTimeOffset now, string tag)
    {
        // Grouping is done once and shared by both lists, so thread and handle rows describe the
        // same groups.
        var groups = ProcessAggregation.Aggregate(processes);
        // Thread rows come before handle rows, each list sorted and capped at TopCount on its own,
        // so up to twice TopCount rows in total.
        return CountRows(groups, ThreadKind, ThreadFloorCount, g => g.ThreadCount, now, tag)
            .Concat(CountRows(groups, HandleKind, HandleFloorCount, g => g.HandleCount, now, tag))
            .ToList();
    }

    /// <summary>Общий хвост <see cref="BuildResourceCounts"/> — отбор по порогу, сорт, TopCount, запись.</summary>
    private static IEnumerable<JournalEntry> CountRows(
        IReadOnlyList<ProcessGroup> groups, string kind, int floor,
        Func<ProcessGroup, int> count, DateTimeOffset now, string tag) =>
        groups.Where(g => count(g) >= floor)
            .OrderByDescending(count)
            .Take(TopCount)
            .Select(g => new JournalEntry
            {
                Timestamp = now,
                Kind = kind,
                Target = g.Name,
                Value = count(g),
                Note = NoteOf(g, tag),
            });

    /// <summary>Заметка строки: app|tag|ImagePath, sys|tag|ImagePath либо bg|tag|ImagePath.</summary>
    private static string NoteOf(ProcessGroup g, string tag) =>
        $"{(g.IsApp ? "app" : g.IsSystem ? "sys" : "bg")}|{tag}|{g.ImagePath}";

    /// <summary>Топ процессов по доле GPU — только группы, реально грузящие GPU, не «всем TopCount строк». Заметка: класс|ведущий движок|путь.</summary>
    public static IReadOnlyList<JournalEntry> BuildGpu(
        IReadOnlyList<GpuProcessUsage> gpuUsages, IReadOnlyList<ProcessUsage> processes, DateTimeOffset now)
    {
        // The floor is applied to the summed, capped load, so several small PIDs of one app can
        // pass together when none would alone.
        return JoinGpu(gpuUsages, processes)
            .Where(j => j.Util >= GpuShareFloorPercent)
            .OrderByDescending(j => j.Util)
            .Take(TopCount)
            .Select(j => new JournalEntry
            {
                Timestamp = now,
                Kind = GpuKind,
                Target = j.Name,
                Value = Math.Round(j.Util, 1),
                Note = $"{ClassOf(j)}|{j.TopEngine}|{j.Path}",
            })
            .ToList();
    }

    /// <summary>Топ процессов по выделенной памяти видеокарты (DedicatedVramBytes). Наблюдение, без порога тревоги, как у RAM; общая видеопамять не учитывается — только выделенная.</summary>
    public static IReadOnlyList<JournalEntry> BuildVram(
        IReadOnlyList<GpuProcessUsage> gpuUsages, IReadOnlyList<ProcessUsage> processes,
        DateTimeOffset now, string tag) =>
        JoinGpu(gpuUsages, processes)
            .Select(j => (j, mb: Math.Round(j.Vram / 1_048_576.0)))
            .Where(x => x.mb >= VramFloorMb)
            .OrderByDescending(x => x.mb)
            .Take(TopCount)
            .Select(x => new JournalEntry
            {
                Timestamp = now,
                Kind = VramKind,
                Target = x.j.Name,
                Value = x.mb,
                Note = $"{ClassOf(x.j)}|{tag}|{x.j.Path}",
            })
            .ToList();

    /// <summary>Запись контекста снимка («что происходило с загрузкой системы, когда замер шёл»): Target = вид стадии (busy/base/ram_pressure/gpu), Value = метрика этой стадии (0 — не измерена), Note = тег|CPU|max|RAM|GPU.</summary>
    public static JournalEntry? BuildContext(
        BusyCaptureStep step, DateTimeOffset now, double? cpu, double? maxCore,
        double? ram, double? gpu, string tag)
    {
        // Busy and baseline both report CPU; the pressure step reports RAM and the GPU step GPU
        // load.
        var (kind, v) = step switch
        {
            BusyCaptureStep.CaptureBusy => ("busy", cpu),
            BusyCaptureStep.CaptureBaseline => ("base", cpu),
            BusyCaptureStep.CapturePressure => ("ram_pressure", ram),
            BusyCaptureStep.CaptureGpu => ("gpu", gpu),
            _ => ((string?)null, (double?)null),
        };
        // Steps with no context mapping produce no row, and the caller gets null.
        if (kind is null)
            return null;

        // Invariant culture keeps the decimal point a dot, so the pipe-separated note parses the
        // same on any locale; a missing value becomes an empty field, keeping five fields in the
        // note.
        string Num(double? x) => x is { } d
            ? Math.Round(d, 1).ToString("0.#", CultureInfo.InvariantCulture)
            : "";
        return new JournalEntry
        {
            Timestamp = now,
            Kind = CtxKind,
            Target = kind,
            Value = v is { } d ? Math.Round(d, 1) : 0,
            Note = $"{tag}|{Num(cpu)}|{Num(maxCore)}|{Num(ram)}|{Num(gpu)}",
        };
    }

    /// <summary>Словарь записей GPU — app|bg|sys на первом сегменте заметки, как у CPU и RAM.</summary>
    private static string ClassOf(GpuJoined j) => j.IsApp ? "app" : j.IsSystem ? "sys" : "bg";

    /// <summary>Общий хвост <see cref="BuildGpu"/> и <see cref="BuildVram"/>: строки GPU-сэмпла сопоставляются с процессами по PID; процессы приложения с одним образом (<see cref="ProcessUsage.ImagePath"/>) схлопываются в одну строку с суммой загрузки и видеопамяти, остальные остаются по PID.</summary>
    private static List<GpuJoined> JoinGpu(
        IReadOnlyList<GpuProcessUsage> gpuUsages, IReadOnlyList<ProcessUsage> processes)
    {
        // Indexer assignment instead of Add means a duplicate PID keeps the last entry instead of
        // throwing.
        var byPid = new Dictionary<int, ProcessUsage>();
        foreach (var p in processes)
            byPid[p.Pid] = p;
        // Only app processes with a non-empty path may be merged by path; everything else stays
        // one row per PID.
        var appPaths = processes
            .Where(p => p.IsApp && !string.IsNullOrEmpty(p.ImagePath))
            .Select(p => p.ImagePath)
            .ToHashSet(StringComparer.OrdinalIgnoreCase);

        var groups = new Dictionary<string, (ProcessUsage P, bool App, double Util, string Engine, double TopPct, long Vram)>();
        foreach (var g in gpuUsages)
        {
            // GPU samples whose PID is absent from the process snapshot are dropped, since there
            // is no name or path to report.
            if (!byPid.TryGetValue(g.Pid, out var p))
                continue;
            // Приложение может состоять из нескольких PID с одним образом — их ключ по пути; прочие процессы — по PID.
            var hasPath = p.ImagePath is not null && appPaths.Contains(p.ImagePath);
            // Processes of one app share a key regardless of path case, matching the
            // case-insensitive appPaths set; otherwise two PIDs whose paths differ only in case
            // would split into separate rows.
            var key = hasPath ? "path:" + p.ImagePath!.ToUpperInvariant() : "pid:" + g.Pid;
            if (groups.TryGetValue(key, out var existing))
            {
                // The leading engine is the one with the highest single-PID percentage, not a sum,
                // so the note names the engine that one member drove hardest.
                var (topEngine, topPct) = g.MaxEnginePercent > existing.TopPct
                    ? (g.TopEngineType, g.MaxEnginePercent)
                    : (existing.Engine, existing.TopPct);
                // Util is summed across PIDs of the same image and can exceed 100 here; it is
                // capped only when the result is built.
                groups[key] = (existing.P, existing.App, existing.Util + g.MaxEnginePercent,
                    topEngine, topPct, existing.Vram + g.DedicatedVramBytes);
            }
            else
            {
                groups[key] = (p, hasPath, g.MaxEnginePercent, g.TopEngineType,
                    g.MaxEnginePercent, g.DedicatedVramBytes);
            }
        }

        // Math.Min caps merged load at 100, e.g. two PIDs at 70% and 50% give one row at 100, not
        // 120.
        return groups.Values
            .Select(v => new GpuJoined(v.P.Name, v.App || v.P.IsApp, v.P.IsSystem,
                v.P.ImagePath, Math.Min(100, v.Util), v.Engine, v.Vram))
            .ToList();
    }

    /// <summary>
    /// Path is taken from the first matched process of the group and may be null when the group is
    /// keyed by PID.
    /// </summary>
    private sealed record GpuJoined(string Name, bool IsApp, bool IsSystem, string Path,
        double Util, string TopEngine, long Vram);

}
