/*
 * Catalog and wording logic behind numbered calls, most of it producing Korean and English text.
 * It grades a journal event into a display level, recognises system hosts and placeholder app
 * names, and looks up stop codes. It pulls key=value clues out of pipe-separated notes and ranks
 * them into one-line summaries. Briefing and GearRecap read journal entries through the
 * OwlExports.Entries handle table and filter them by kind and time, while Startup compares saved
 * and current version fields. No method keeps state between calls.
 */
using JalviVan.Application;
using JalviVan.Application.Care;
using JalviVan.Application.Models.Diagnostics;
using JalviVan.Application.Models.Gear;
using JalviVan.Application.Models.Journal;

namespace JalviVan.OwlVault;

/// <summary>Methods 11–21: display level, name rules, the bugcheck catalog, clue lines, the briefing, start-up and gear recap.</summary>
internal static class CatalogCore
{
    /// <summary>How many kinds the briefing names.</summary>
    private const int BriefingTopKinds = 3;

    /// <summary>
    /// Names are matched after CareDisplayNames.For, ignoring case. Display lowers a matching
    /// target's level by one.
    /// </summary>
    private static readonly HashSet<string> SystemHosts = new(StringComparer.OrdinalIgnoreCase)
    {
        "svchost", "dllhost", "rundll32", "taskhostw", "taskhost", "conhost", "WmiPrvSE", "RuntimeBroker",
        "backgroundTaskHost", "sihost", "wsmprovhost", "ApplicationFrameHost",
    };

    /// <summary>
    /// Placeholder app names, compared trimmed and ignoring case. IsUnknownApp also treats null or
    /// blank names as unknown.
    /// </summary>
    private static readonly HashSet<string> UnknownAppNames = new(StringComparer.OrdinalIgnoreCase) { "unknown", "알 수 없음", "n/a", "?" };

    /// <summary>
    /// Keyed by the full zero-padded stop code text, ignoring case, so "0x0000000a" matches but a
    /// shorter form does not. Each entry holds a Korean pair and an English pair.
    /// </summary>
    private static readonly Dictionary<string, BugcheckInfo> Bugchecks = new(StringComparer.OrdinalIgnoreCase)
    {
        ["0x0000000A"] = new("드라이버", "드라이버가 그 순간 손대면 안 되는 메모리에 접근했어요.", "Driver", "A driver reached for memory it was not allowed to touch at that moment."),
        ["0x0000001A"] = new("메모리", "Windows가 메모리 관리 장부가 어긋난 것을 발견했어요. 램이나 램 설정을 의심해 볼 만해요.", "Memory", "Windows found its memory bookkeeping out of order; the RAM or its settings are worth a look."),
        ["0x0000001E"] = new("드라이버", "커널 코드에서 난 오류를 아무도 받아 주지 못했어요.", "Driver", "An error in kernel code went uncaught."),
        ["0x0000003B"] = new("드라이버", "시스템 호출을 처리하던 커널 안에서 오류가 났어요.", "Driver", "An error happened inside the kernel while it served a system call."),
        ["0x00000050"] = new("메모리", "있어야 할 메모리가 없는 곳을 읽으려 했어요.", "Memory", "Something tried to read memory that was not there."),
        ["0x0000007E"] = new("드라이버", "시스템 스레드가 오류로 멈췄는데 받아 줄 곳이 없었어요.", "Driver", "A system thread failed and nothing caught the error."),
        ["0x0000009F"] = new("전원", "드라이버가 절전이나 깨우기 단계를 제때 끝내지 못했어요.", "Power", "A driver did not finish a sleep or wake step in time."),
        ["0x000000D1"] = new("드라이버", "드라이버가 높은 우선순위 상태에서 쓰면 안 되는 메모리를 썼어요.", "Driver", "A driver used memory it may not use at a raised priority level."),
        ["0x000000EF"] = new("시스템", "Windows가 꼭 필요로 하는 프로세스가 끝나 버렸어요.", "System", "A process Windows cannot run without came to an end."),
        ["0x00000116"] = new("그래픽", "그래픽 드라이버가 멈췄고 다시 살려 내지 못했어요.", "Graphics", "The graphics driver froze and could not be brought back."),
        ["0x00000124"] = new("하드웨어", "하드웨어가 스스로 고칠 수 없는 오류를 알려 왔어요.", "Hardware", "The hardware reported an error it could not correct."),
        ["0x00000133"] = new("드라이버", "드라이버가 프로세서를 너무 오래 붙잡고 있었어요.", "Driver", "A driver held on to the processor for far too long."),
        ["0x00000139"] = new("시스템", "커널이 자기 자료 구조가 망가진 것을 발견했어요.", "System", "The kernel found one of its own structures damaged."),
    };

    // -- 11, 12, 17: display level and name rules -----------------------------------------------

    public static int Display(WireDisplayReq req)
    {
        // Danger always stays Danger. Caution reaches the Caution level only when the event
        // repeated or spread over more than one day; otherwise it is Weak, like every other
        // severity.
        var level = req.Severity switch
        {
            EventSeverity.Danger => JournalDisplayLevel.Danger,
            EventSeverity.Caution when req.Count > 1 || req.SpreadDays > 1 => JournalDisplayLevel.Caution,
            _ => JournalDisplayLevel.Weak,
        };
        // A system host drops one step on the level enum before the numeric value is returned.
        return (int)(IsSystemHost(req.Target) ? level - 1 : level);
    }

    public static bool IsSystemHost(string? target) => target is not null && SystemHosts.Contains(CareDisplayNames.For(target));

    public static bool IsUnknownApp(string? name) => string.IsNullOrWhiteSpace(name) || UnknownAppNames.Contains(name.Trim());

    // -- 13: bugcheck catalog ---------------------------------------------------------------

    public static BugcheckInfo? Bugcheck(string? stopCode) =>
        stopCode is not null && Bugchecks.TryGetValue(stopCode.Trim(), out var info) ? info : null;

    // -- 14–16, 18: clues ----------------------------------------------------------------------

    public static string? ClueFromNote(WireClueFromNoteReq req) => ClueFromNote(req.Note, req.Prefix);

    /// <summary>
    /// Returns the value from the first segment that, after leading spaces, starts with the prefix
    /// in any case and has a non-empty value; segments with an empty value are skipped. For
    /// "x|module= a.sys |y" and "module=", the result is "a.sys".
    /// </summary>
    private static string? ClueFromNote(string? note, string prefix)
    {
        if (note is null) return null;
        foreach (var segment in note.Split('|'))
        {
            var s = segment.TrimStart();
            if (!s.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) continue;
            var value = s[prefix.Length..].Trim();
            if (value.Length > 0) return value;
        }
        return null;
    }

    /// <summary>The clue values of the notes, most frequent first (first seen first among equals), with their counts.</summary>
    private static List<(string Value, int Count)> Ranked(List<string?>? notes, string prefix) => (notes ?? [])
        .Select(n => ClueFromNote(n, prefix))
        .OfType<string>()
        .GroupBy(v => v, StringComparer.OrdinalIgnoreCase)
        .Select(g => (g.First(), g.Count()))
        .OrderByDescending(g => g.Item2)
        .ToList();

    /// <summary>
    /// Count suffix: "3회" in Korean, "3×" in English.
    /// </summary>
    private static string Times(int count, bool korean) => korean ? $"{count}회" : $"{count}×";

    public static string? CrashModuleLine(WireClueModuleReq req)
    {
        // Ranked treats null notes as empty. With no clue found the line is null.
        var modules = Ranked(req.Notes!, "module=");
        if (modules.Count == 0) return null;
        // For example, notes naming a twice and b once give "a (2×), b (1×)". Each value is shown
        // in the first spelling seen.
        var list = string.Join(", ", modules.Select(m => req.Korean ? $"{m.Value}({Times(m.Count, true)})" : $"{m.Value} ({Times(m.Count, false)})"));
        // A null, blank or placeholder app name is replaced with a generic phrase.
        var unnamed = IsUnknownApp(req.AppName);
        return req.Korean
            ? $"{(unnamed ? "이름을 알 수 없는 앱" : req.AppName)}의 충돌은 {list} 순으로 자주 가리켜요."
            : $"{(unnamed ? "An unnamed app" : req.AppName)}'s crashes point most often at {list}.";
    }

    public static string? WheaSourceLine(WireClueNotesReq req)
    {
        // The same ranking with the source= prefix; null when no note carries one.
        var sources = Ranked(req.Notes!, "source=");
        if (sources.Count == 0) return null;
        return req.Korean
            ? $"하드웨어 오류가 나온 곳: {string.Join(", ", sources.Select(s => $"{s.Value}({Times(s.Count, true)})"))}."
            : $"Hardware errors came from {string.Join(", ", sources.Select(s => $"{s.Value} ({Times(s.Count, false)})"))}.";
    }

    public static string? GpuTdrLine(WireClueTdrReq req)
    {
        var gpus = Ranked(req.Notes!, "gpu=");
        if (gpus.Count == 0) return null;
        // Names are trimmed and compared, ignoring case, with the ranked values, which
        // ClueFromNote has already trimmed.
        var discrete = new HashSet<string>((req.DiscreteGpuNames ?? []).Select(n => n.Trim()), StringComparer.OrdinalIgnoreCase);
        return req.Korean
            ? $"그래픽 드라이버가 다시 시작된 장치: {string.Join(", ", gpus.Select(g =>
                $"{g.Value}({(discrete.Contains(g.Value) ? "외장 GPU" : "외장 GPU 아님")}, {Times(g.Count, true)})"))}."
            : $"Graphics driver resets on {string.Join(", ", gpus.Select(g =>
                $"{g.Value} ({(discrete.Contains(g.Value) ? "discrete GPU" : "not a discrete GPU")}, {Times(g.Count, false)})"))}.";
    }

    // -- 19: first-visit briefing -------------------------------------------------------------

    public static string Briefing(WireBriefingReq req)
    {
        // Only non-sample entries from install time through Now, with both ends inclusive.
        var events = OwlExports.Entries.Get(req.Entries)
            .Where(e => !JournalCore.IsSample(e.Kind) && e.Timestamp >= req.InstalledAt && e.Timestamp <= req.Now)
            .ToList();
        // Whole days, rounded up and at least 1: 36 hours gives 2, and zero time gives 1.
        var days = Math.Max(1, (int)Math.Ceiling((req.Now - req.InstalledAt).TotalDays));
        if (events.Count == 0)
            return req.Korean
                ? $"설치 후 {days}일 동안 눈에 띄는 사건이 없었어요. 조용히 지켜보고 있을게요."
                : $"Nothing stood out in the {days} day(s) since install. The owl keeps watching quietly.";
        // The top three kinds by count. OrderByDescending is stable, so ties keep the order in
        // which the kinds first appear.
        var top = string.Join(", ", events.GroupBy(e => e.Kind).OrderByDescending(g => g.Count()).Take(BriefingTopKinds)
            .Select(g => req.Korean ? $"{KindCatalog.Resolve(g.Key).Ko} {g.Count()}건" : $"{KindCatalog.Resolve(g.Key).En} {g.Count()}"));
        return req.Korean
            ? $"설치 후 {days}일 동안 사건 {events.Count}건이 기록됐어요. 많은 순서: {top}."
            : $"{events.Count} event(s) were recorded in the {days} day(s) since install. Most frequent: {top}.";
    }

    // -- 20: start-up check ----------------------------------------------------------------------

    public static StartupCheckResult Startup(WireStartupReq req)
    {
        var changed = new List<string>();
        // Fields are compared with ordinal string equality. The tags always come out in the fixed
        // order app, os, gpu_driver, bios.
        if (req.Saved.AppVersion != req.Current.AppVersion) changed.Add("app");
        if (req.Saved.OsBuild != req.Current.OsBuild) changed.Add("os");
        if (req.Saved.GpuDriver != req.Current.GpuDriver) changed.Add("gpu_driver");
        if (req.Saved.BiosVersion != req.Current.BiosVersion) changed.Add("bios");
        return new StartupCheckResult(changed.Count > 0, changed);
    }

    // -- 21: gear recap ----------------------------------------------------------------------------

    public static List<GearRecapRow> GearRecap(WireGearRecapReq req)
    {
        // Entries are fetched from the handle table using the handle in the request.
        var recent = OwlExports.Entries.Get(req.Recent);
        // Hub depths are keyed ignoring case. Duplicate keys, in any case, make ToDictionary
        // throw.
        var depths = (req.HubDepths ?? []).ToDictionary(p => p.Key, p => p.Value, StringComparer.OrdinalIgnoreCase);
        var rows = new List<GearRecapRow>();
        foreach (var g in req.Gear ?? [])
        {
            // Attach and detach rows match on the group key in their note, and relock rows match
            // on the unit key in Target. All other kinds are ignored.
            var about = recent.Where(e => e.Kind switch
            {
                DeviceJournalMapper.AttachKind or DeviceJournalMapper.DetachKind => string.Equals(GroupKey(e.Note), g.Key, StringComparison.OrdinalIgnoreCase),
                GearGuardPlanner.RelockKind => string.Equals(e.Target, g.UnitKey, StringComparison.OrdinalIgnoreCase),
                _ => false,
            }).ToList();
            // Gear with no matching rows gets no recap line.
            if (about.Count == 0) continue;
            var dropped = about.Count(e => e.Kind == DeviceJournalMapper.DetachKind);
            var back = about.Count(e => e.Kind == DeviceJournalMapper.AttachKind);
            // Given the filter above, any row that is neither a detach nor an attach must be a
            // relock.
            var relocked = about.Count - dropped - back;
            // Spread counts the distinct journal days across the rows.
            var spread = about.Select(e => JournalCore.Day(e.Timestamp)).Distinct().Count();
            var last = about.Max(e => e.Timestamp);
            var title = req.Korean ? $"{dropped}번 끊겼다가 {back}번 다시 연결됐어요" : $"Dropped {dropped}× and came back {back}×";
            var hover = req.Korean
                ? $"{spread}일에 걸쳐 {about.Count}건, 절전 다시 잠금 {relocked}회, 마지막 {last:yyyy-MM-dd HH:mm}"
                : $"{about.Count} row(s) over {spread} day(s), power relocked {relocked}×, last {last:yyyy-MM-dd HH:mm}";
            // Hub depth is added to the hover text only when one was sent for this key.
            if (depths.TryGetValue(g.Key, out var depth))
                hover += req.Korean ? $", 허브 깊이 {depth}" : $", hub depth {depth}";
            rows.Add(new GearRecapRow(g.DisplayName, title, hover, about.Count, spread, last));
        }
        // Rows with the most entries come first. Ties keep the gear order, because the sort is
        // stable.
        return rows.OrderByDescending(r => r.Count).ToList();
    }

    /// <summary>The group key of a device row's note "Bus\GroupKey\Instance".</summary>
    private static string? GroupKey(string? note) => note?.Split('\\') is { Length: >= 2 } parts ? parts[1] : null;
}
