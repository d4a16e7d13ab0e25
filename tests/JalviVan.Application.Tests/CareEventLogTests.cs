/*
 * Checks that CareEventLog renders its session lines when they are read, in whatever UI culture is
 * current, while the sink receives structured events.
 */
using System.Globalization;
using JalviVan.Application.Care;
using JalviVan.Application.Localization;
using JalviVan.Application.Models.Care;
using JalviVan.Domain.Enums;

namespace JalviVan.Application.Tests;

public sealed class CareEventLogTests
{
    [Fact]
    public void SessionLinesRenderInTheCurrentUiLanguage()
    {
        var t = new DateTimeOffset(2026, 3, 1, 9, 30, 0, TimeSpan.Zero);
        var sunk = new List<CareLogEvent>();
        var log = new CareEventLog(sunk.Add, loc: new LocalizationTable());
        log.SessionStarted(t);
        // Process names lose their .exe in the rendered lines, as "Game" and "eldenring" below
        // show.
        log.Applied("Game.exe", CareTier.Important, 40, true, false, 90, null, t);
        log.RestoreObserved("Game.exe", CareRestoreReason.Calmed, CareHandOutcome.Restored, t);
        log.ApplyFailed("eldenring.exe", CareTier.Critical, t);
        log.PowerAdjusted(true, 2, true, t);

        // Restored in finally so that a failed assert cannot leave later tests on this thread in
        // another language.
        var saved = CultureInfo.CurrentUICulture;
        try
        {
            CultureInfo.CurrentUICulture = new CultureInfo("ko-KR");
            var ko = log.SessionLines;
            CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            var en = log.SessionLines;

            Assert.Equal(5, ko.Count);
            Assert.EndsWith("케어 세션을 시작했어요", ko[0]);
            Assert.EndsWith("Game 우선순위를 올렸어요", ko[1]);
            Assert.EndsWith("Game을(를) 되돌렸어요 (부하가 가라앉음)", ko[2]);
            Assert.EndsWith("Restored Game (load calmed down)", en[2]);
            Assert.EndsWith("Could not raise eldenring", en[3]);
            Assert.EndsWith("Switched 2 power settings to focus", en[4]);
        }
        finally
        {
            CultureInfo.CurrentUICulture = saved;
        }
        // The sink's last event is the power adjustment, recorded as PowerApplied with count 2
        // whatever the culture.
        Assert.Equal(CareLogEventKind.PowerApplied, sunk[^1].Kind);
        Assert.Equal(2, sunk[^1].Count);
    }
}
