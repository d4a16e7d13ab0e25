/*
 * Unit tests for the Care model types. They cover splitting designations into path and name sets,
 * the session log's per-tier counts and elapsed time, gate-episode tracking, case-insensitive
 * exemptions and display-name trimming. Each test builds its object directly and checks the
 * results against the shared Now from TestJournal.
 */
using JalviVan.Application.Care;
using JalviVan.Application.Models.Care;
using JalviVan.Domain.Enums;
using static JalviVan.Application.Tests.TestJournal;

namespace JalviVan.Application.Tests;

public sealed class CareModelTests
{
    [Fact]
    public void DesignationsSplitPathsAndNamesAndSkipHostNames()
    {
        // Game gives both its path and its lowercased name. Chat has a MatchName, so only that
        // name is used and its path is left out. python.exe keeps its path but not its name, which
        // is the host-name skip.
        var d = CareDesignations.From(
            [new("/games/Game.exe", "Game"), new("/app/Update.exe", "Chat", MatchName: "Chat.exe"), new("/py/python.exe", "Script")],
            [new("/apps/updater.exe", "Updater")]);

        Assert.Equal(["/games/Game.exe", "/py/python.exe"], d.ImportantPaths.Order());
        Assert.Equal(["chat.exe", "game.exe"], d.ImportantNames.Order());
        // The lesser set is checked with upper-case input, so name lookups are expected to ignore
        // case.
        Assert.True(d.LessNames.Contains("UPDATER.EXE"));
        Assert.True(d.LessPaths.Contains("/apps/updater.exe"));
    }

    [Fact]
    public void SessionLogCountsEachIncarnationOnceGroupedByTier()
    {
        var log = new CareSessionLog();
        // This is recorded before Start, so it must not appear in Entries.
        log.RecordApplied(new(1, 1), "ignored.exe", CareTier.Critical, Now);
        log.Start(Now);
        log.RecordApplied(new(2, 1), "chat.exe", CareTier.Lesser, Now.AddSeconds(1));
        log.RecordApplied(new(3, 1), "game.exe", CareTier.Important, Now.AddSeconds(2));
        // Process (4,1) is recorded twice with different casing and tiers. It counts once and
        // merges with game.exe, and the later Important tier wins. That gives game.exe a count of
        // 2, from incarnations 3 and 4.
        log.RecordApplied(new(4, 1), "Game.exe", CareTier.Lesser, Now.AddSeconds(3));
        log.RecordApplied(new(4, 1), "game.exe", CareTier.Important, Now.AddSeconds(4));
        log.RecordApplied(new(5, 1), "browser.exe", CareTier.Critical, Now.AddSeconds(5));
        log.Stop(Now.AddMinutes(10));
        // A second Stop must not move the end time: Elapsed stays at 10 minutes even when asked an
        // hour later.
        log.Stop(Now.AddMinutes(20));

        // Entries are grouped Critical, then Important, then Lesser, not by time.
        Assert.Equal([("browser.exe", 1), ("game.exe", 2), ("chat.exe", 1)], log.Entries.Select(e => (e.Name, e.Count)));
        Assert.Equal(["game.exe"], log.NamesOf(CareTier.Important));
        Assert.Equal(TimeSpan.FromMinutes(10), log.Elapsed(Now.AddHours(1)));
        // A log that was never started reports zero.
        Assert.Equal(TimeSpan.Zero, new CareSessionLog().Elapsed(Now));
    }

    [Fact]
    public void GateEpisodeSpansTheContendedTicksWithTheirPeaks()
    {
        var tracker = new CareGateEpisodeTracker();

        // Ticks with neither flag set open nothing. The episode opens at +5 s, stays open at +10 s
        // and closes on the next quiet tick. It carries each flag's OR and each column's peak, 90
        // and 95.
        Assert.Null(tracker.Observe(Now, false, false, 40, null));
        Assert.Null(tracker.Observe(Now.AddSeconds(5), true, false, 90, null));
        Assert.Null(tracker.Observe(Now.AddSeconds(10), false, true, 70, 95));
        var episode = tracker.Observe(Now.AddSeconds(15), false, false, 30, 20);

        Assert.Equal(new CareGateEpisode(Now.AddSeconds(5), Now.AddSeconds(10), true, true, 90, 95), episode);
        // With no open episode, Flush returns null. A single contended tick flushed later gives an
        // episode whose start and end are that same tick, and whose missing second peak stays
        // null.
        Assert.Null(tracker.Flush(Now.AddSeconds(20)));
        tracker.Observe(Now.AddSeconds(25), true, false, 88, null);
        Assert.Equal(new CareGateEpisode(Now.AddSeconds(25), Now.AddSeconds(25), true, false, 88, null), tracker.Flush(Now.AddSeconds(30)));
    }

    [Fact]
    public void ExemptionsMatchExactNamesIgnoringCase()
    {
        // The constructor trims names and drops the empty one. IsExempt does not trim its
        // argument, so " obs64.exe" fails. After discord is released, obs64 and Steam remain,
        // hence a count of 2.
        var exemptions = new CareExemptions([" obs64.exe ", "", "discord.exe"]);
        exemptions.Exempt("Steam.exe");
        exemptions.Release("discord.exe");

        Assert.True(exemptions.IsExempt("OBS64.EXE"));
        Assert.True(exemptions.IsExempt("steam.exe"));
        Assert.False(exemptions.IsExempt("discord.exe"));
        Assert.False(exemptions.IsExempt(" obs64.exe"));
        Assert.Equal(2, exemptions.ExemptNames.Count);
    }

    [Fact]
    public void DisplayNamesDropOneExeSuffix()
    {
        // The name is trimmed, then only one trailing .exe is dropped, ignoring case. Null gives
        // an empty string.
        Assert.Equal("Sample", CareDisplayNames.For(" Sample.EXE "));
        Assert.Equal("a.exe", CareDisplayNames.For("a.exe.exe"));
        Assert.Equal("", CareDisplayNames.For(null));
    }
}
