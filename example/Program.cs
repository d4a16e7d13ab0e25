/*
 * Turns a journal file named on the command line into a console report. It returns 1 with a
 * message when the path is missing, unreadable, malformed or empty, and 0 once everything is
 * printed. All four reports share one entry list and one "now".
 */
using System.Text.Json;
using JalviVan.Application;
using JalviVan.Application.Models.Journal;

// Does the app's part: installs the owl core, reads a journal (one JournalEntry JSON object a line) and prints the
// verdict, the summary, the latency watch and the first-visit briefing. "Now" is the newest entry's time.
var korean = !args.Contains("--en");
// The first argument not starting with "--" is the path, so flags may come before or after it;
// e.g. "--en log.jsonl" reads log.jsonl in English.
var path = args.FirstOrDefault(a => !a.StartsWith("--", StringComparison.Ordinal));
if (path is null)
{
    Console.WriteLine("usage: JalviVan.Example <journal.jsonl> [--en]");
    return 1;
}

List<JournalEntry> entries;
try
{
    // ReadLines is lazy, so I/O errors surface during ToList inside the try, and one bad line
    // fails the whole read.
    entries = File.ReadLines(path)
        .Where(line => line.Trim().Length > 0)
        .Select(line => JsonSerializer.Deserialize<JournalEntry>(line) ?? throw new JsonException("a line is null"))
        .ToList();
}
catch (Exception e) when (e is IOException or UnauthorizedAccessException or JsonException)
{
    Console.WriteLine($"cannot read the journal {path}: {e.Message}");
    return 1;
}
// Guards Max and Min below, which throw on an empty sequence.
if (entries.Count == 0)
{
    Console.WriteLine($"the journal {path} holds no entries");
    return 1;
}

OwlBridge.Install(new NativeOwlLogic());
var now = entries.Max(e => e.Timestamp);

var verdict = VerdictEvaluator.Evaluate(entries, now, korean: korean);
Console.WriteLine(verdict.Headline);
if (verdict.Topic.Length > 0)
    Console.WriteLine($"  {verdict.Topic} ({string.Join(", ", verdict.IssueKeys ?? [])})");

Console.WriteLine();
foreach (var item in JournalAggregator.Summarize(entries))
{
    var info = JournalKindCatalog.Resolve(item.Kind);
    var level = JournalDisplay.Evaluate(info.Severity, item.Target, item.SpreadDays, item.Count);
    Console.WriteLine($"  [{level}] {(korean ? info.Ko : info.En)} {item.Target} ×{item.Count}, {item.SpreadDays}d, {item.LastSeen:yyyy-MM-dd HH:mm}");
}

var latency = LatencyWatchRules.Evaluate(entries, now);
Console.WriteLine();
Console.WriteLine($"latency watch: active={latency.Active}, spike days={latency.SpikeDayCount}, observed days={latency.ObservedDayCount}, " +
    $"peak={latency.PeakUs:0} µs {latency.PeakModule}");

Console.WriteLine();
Console.WriteLine(FirstVisitBriefing.Build(entries, entries.Min(e => e.Timestamp), now, korean));
return 0;
