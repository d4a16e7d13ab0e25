/*
 * Unit tests for the journal's catalogs and text rules: kind labels and severities, display
 * levels, stop-code lookup, clue extraction from pipe-separated notes, the first-visit briefing,
 * the startup comparison and the per-device gear recap. English output is requested with korean:
 * false, and calls that omit it are expected to produce Korean text. Rows and the Now clock come
 * from the statically imported TestJournal helpers.
 */
using JalviVan.Application.Models.Diagnostics;
using JalviVan.Application.Models.Gear;
using JalviVan.Application.Models.Journal;
using static JalviVan.Application.Tests.TestJournal;

namespace JalviVan.Application.Tests;

public sealed class CatalogCoreTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so InstallCore runs before every test in this
    /// class.
    /// </summary>
    public CatalogCoreTests() => InstallCore();

    [Fact]
    public void KindCatalogLabelsKnownKindsAndFallsBackToTheTail()
    {
        // An unlisted kind is expected to fall back to its name after the first underscore, with
        // the other underscores turned into spaces. The fallback is the same in both languages and
        // has Benign severity.
        var bugcheck = JournalKindCatalog.Resolve("bugcheck");
        var unknown = JournalKindCatalog.Resolve("net_link_flap");

        Assert.Equal((EventSeverity.Danger, "Blue screen"), (bugcheck.Severity, bugcheck.En));
        Assert.False(string.IsNullOrEmpty(bugcheck.Ko));
        Assert.Equal(EventSeverity.Benign, JournalKindCatalog.Resolve(BusyCaptureEntries.RamPressureKind).Severity);
        Assert.Equal(new JournalKindInfo("link flap", "link flap", EventSeverity.Benign), unknown);
    }

    [Fact]
    public void DisplayLevelQuietsOneOffCautionsAndSystemHosts()
    {
        // A Caution seen once on one day is shown Weak, and three occurrences lift it to Caution.
        // A system host such as svchost stays Weak even at five occurrences over four days, and
        // Benign rows are Hidden.
        Assert.Equal(JournalDisplayLevel.Weak, JournalDisplay.Evaluate(EventSeverity.Caution, "game.exe", spreadDays: 1, count: 1));
        Assert.Equal(JournalDisplayLevel.Caution, JournalDisplay.Evaluate(EventSeverity.Caution, "game.exe", spreadDays: 1, count: 3));
        // With only the third argument given, Danger is still shown as Danger.
        Assert.Equal(JournalDisplayLevel.Danger, JournalDisplay.Evaluate(EventSeverity.Danger, "0x0000009F", 1));
        Assert.Equal(JournalDisplayLevel.Weak, JournalDisplay.Evaluate(EventSeverity.Caution, "SvcHost.exe", spreadDays: 4, count: 5));
        Assert.Equal(JournalDisplayLevel.Hidden, JournalDisplay.Evaluate(EventSeverity.Benign, "dllhost", 1));
        // RuntimeBroker.exe is recognised as a system host and game.exe is not.
        Assert.True(JournalDisplay.IsSystemHostTarget("RuntimeBroker.exe"));
        Assert.False(JournalDisplay.IsSystemHostTarget("game.exe"));
    }

    [Fact]
    public void BugcheckCatalogKnowsCommonStopCodesOnly()
    {
        // Stop codes match whatever the case of the hex digits. A code missing from the catalog
        // returns null rather than a generic entry.
        var info = BugcheckCatalog.Resolve("0x0000009f");

        Assert.Equal("Power", info!.FamilyEn);
        Assert.False(string.IsNullOrEmpty(info.Sentence));
        Assert.Null(BugcheckCatalog.Resolve("0xDEADBEEF"));
    }

    [Fact]
    public void NoteCluesTakeTheFirstNonEmptyValue()
    {
        // Keys match ignoring case, and values are trimmed. An empty value is skipped in favour of
        // the next occurrence. A null note, or a note without the key, gives null.
        Assert.Equal("x.dll", EventClueRules.FromNote("code=5| Module= x.dll |module=y.dll", "module="));
        Assert.Equal("y.dll", EventClueRules.FromNote("module=|module=y.dll", "module="));
        Assert.Null(EventClueRules.FromNote(null, "module="));
        Assert.Null(EventClueRules.FromNote("source=cpu", "module="));
        // Both padded N/A and null count as an unknown app name.
        Assert.True(EventClueRules.IsUnknownAppName(" N/A "));
        Assert.True(EventClueRules.IsUnknownAppName(null));
        Assert.False(EventClueRules.IsUnknownAppName("Game.exe"));
    }

    [Fact]
    public void CrashModuleLineNamesTheMostFrequentModuleFirst()
    {
        // Modules are counted ignoring case, keeping the first spelling seen. That gives
        // nvwgf2umx.dll twice and ucrtbase.dll once, listed by count. The null note and the note
        // without a module are skipped.
        string?[] notes = ["module=ucrtbase.dll", "module=nvwgf2umx.dll|code=c0000005", "module=NVWGF2UMX.dll", null, "code=1"];

        Assert.Equal("Game.exe's crashes point most often at nvwgf2umx.dll (2×), ucrtbase.dll (1×).",
            EventClueRules.CrashModuleLine("Game.exe", notes, korean: false));
        // An app name that reads as unknown switches the sentence to wording for an unnamed app.
        // With no module clues at all, the line is null.
        Assert.StartsWith("이름을 알 수 없는 앱의 충돌은 nvwgf2umx.dll(2회)", EventClueRules.CrashModuleLine("알 수 없음", notes));
        Assert.Null(EventClueRules.CrashModuleLine("Game.exe", ["code=1"]));
    }

    [Fact]
    public void WheaAndTdrLinesCountSourcesAndTellDiscreteGpus()
    {
        // Sources are ordered by count, so PCIe (2) comes before Cache (1). GPU names are grouped
        // ignoring case, and only names in the second list are called discrete.
        Assert.Equal("Hardware errors came from PCIe (2×), Cache (1×).",
            EventClueRules.WheaSourceLine(["source=Cache", "source=PCIe", "source=PCIe"], korean: false));
        Assert.Equal("Graphics driver resets on RTX 4070 (discrete GPU, 2×), UHD 770 (not a discrete GPU, 1×).",
            EventClueRules.GpuTdrLine(["gpu=RTX 4070", "gpu=UHD 770", "gpu=rtx 4070"], ["RTX 4070"], korean: false));
        // Each line reads only its own key, so notes that carry only the other key give null.
        Assert.Null(EventClueRules.WheaSourceLine(["gpu=RTX 4070"]));
        Assert.Null(EventClueRules.GpuTdrLine(["source=PCIe"], []));
    }

    [Fact]
    public void BriefingCountsEventsSinceInstall()
    {
        // Install is three days back, so old.exe at five days falls outside the range, and the
        // thermal sample is not an event. Three events remain: two crashes and one bugcheck.
        var installed = Now.AddDays(-3);
        List<JournalEntry> entries =
        [
            Row("app_crash", Now.AddDays(-5), "old.exe"),
            Row("app_crash", Now.AddDays(-2), "a.exe"),
            Row("app_crash", Now.AddDays(-1), "b.exe"),
            Row("bugcheck", Now.AddHours(-3), "0x0000009F"),
            Row(ThermalTrend.SampleKind, Now, "cpu_temp", 50),
        ];

        Assert.Equal("3 event(s) were recorded in the 3 day(s) since install. Most frequent: App crash 2, Blue screen 1.",
            FirstVisitBriefing.Build(entries, installed, Now, korean: false));
        Assert.Equal("설치 후 3일 동안 사건 3건이 기록됐어요. 많은 순서: 앱 충돌 2건, 블루스크린 1건.",
            FirstVisitBriefing.Build(entries, installed, Now));
        // With only the row from before install, nothing counts and the no-events sentence is
        // used.
        Assert.StartsWith("Nothing stood out in the 3 day(s)", FirstVisitBriefing.Build(entries.Take(1).ToList(), installed, Now, korean: false));
    }

    [Fact]
    public void StartupCheckNamesEachChangedField()
    {
        var saved = new OwlProbe("1.2.0", "26100.1", "576.02", null);

        // A with-copy holds equal values, so nothing is reported as changed.
        var same = OwlBridge.Current.CompareStartup(saved, saved with { });
        var changed = OwlBridge.Current.CompareStartup(saved, saved with { GpuDriver = "581.15", BiosVersion = "F12" });

        Assert.False(same.Changed);
        Assert.Empty(same.ChangedKeys);
        Assert.True(changed.Changed);
        // Changed keys come back in field order. A field going from null to a value counts as
        // changed.
        Assert.Equal(["gpu_driver", "bios"], changed.ChangedKeys);
    }

    [Fact]
    public void GearRecapCountsDropsOfEachMarkedUnit()
    {
        // The mouse has serial A1 and a hub-depth entry of 2. The pad has no serial and no depth
        // entry.
        var mouse = GearEntry.Create("046d", "c52b", "Mouse", "A1")!;
        var pad = GearEntry.Create("054C", "0CE6", "Pad")!;
        // Builds a device journal row through the real mapper from a logical device event.
        JournalEntry Device(DeviceEventKind kind, string key, DateTimeOffset t) =>
            DeviceJournalMapper.ToEntry(new DeviceLogicalEvent(kind, key, "USB", "0000", "0000", t, 1, "5&1&0"), "name");
        // The mouse gets three device rows plus a relock row keyed by its unit key. That gives a
        // count of 4 over two days, with the relock as the latest. The unmarked VID_1111 device
        // gives no row.
        List<JournalEntry> recent =
        [
            Device(DeviceEventKind.Detach, mouse.Key, Now.AddDays(-2)),
            Device(DeviceEventKind.Attach, mouse.Key, Now.AddDays(-2).AddMinutes(1)),
            Device(DeviceEventKind.Detach, mouse.Key, Now.AddHours(-1)),
            Row(GearGuardPlanner.RelockKind, Now.AddMinutes(-50), mouse.UnitKey),
            Device(DeviceEventKind.Detach, pad.Key, Now.AddHours(-2)),
            Device(DeviceEventKind.Detach, "VID_1111&PID_2222", Now),
        ];

        var rows = GearJournalRecap.Build(recent, [pad, mouse], new Dictionary<string, int> { [mouse.Key] = 2 }, korean: false);

        Assert.Equal(2, rows.Count);
        // Two detaches and one attach make the title. LastSeen is the relock at -50 minutes.
        Assert.Equal(("Mouse", "Dropped 2× and came back 1×", 4, 2, Now.AddMinutes(-50)),
            (rows[0].DisplayName, rows[0].Title, rows[0].Count, rows[0].SpreadDays, rows[0].LastSeen));
        Assert.EndsWith("hub depth 2", rows[0].Hover);
        Assert.Equal(("Pad", 1), (rows[1].DisplayName, rows[1].Count));
        Assert.DoesNotContain("hub depth", rows[1].Hover);
    }
}
