/*
 * Serves the Care feed's fixed Korean/English texts through ILocalizationService, choosing the
 * member of each pair at lookup time from the UI culture.
 */
using System.Globalization;
using JalviVan.Application.Abstractions;

namespace JalviVan.Application.Localization;

/// <summary>
/// The Ko/En texts of the Care feed. The language follows the current UI culture at each call: a culture name
/// starting with "en" gives English, anything else Korean.
/// </summary>
public sealed class LocalizationTable : ILocalizationService
{
    /// <summary>
    /// Keys ending in _fmt hold composite-format placeholders the caller fills; the care_reason
    /// texts fill {1} of care_feed_restored_fmt, as in "Restored Game (load calmed down)".
    /// </summary>
    private static readonly Dictionary<string, (string Ko, string En)> Texts = new()
    {
        ["care_feed_session_start"] = ("케어 세션을 시작했어요", "Care session started"),
        ["care_feed_session_end"] = ("케어 세션을 마쳤어요", "Care session ended"),
        ["care_feed_power_focus_fmt"] = ("전원 설정 {0}개를 집중 모드로 바꿨어요", "Switched {0} power settings to focus"),
        ["care_feed_power_restore_fmt"] = ("전원 설정 {0}개를 되돌렸어요", "Restored {0} power settings"),
        ["care_feed_applied_priority_fmt"] = ("{0} 우선순위를 올렸어요", "Raised {0}"),
        ["care_feed_applied_suppress_fmt"] = ("{0} 우선순위를 낮췄어요", "Lowered {0}"),
        ["care_feed_applied_auto_fmt"] = ("{0}을(를) 자동으로 올렸어요", "Raised {0} automatically"),
        ["care_feed_fail_priority_fmt"] = ("{0} 우선순위를 올리지 못했어요", "Could not raise {0}"),
        ["care_feed_fail_suppress_fmt"] = ("{0} 우선순위를 낮추지 못했어요", "Could not lower {0}"),
        ["care_feed_restored_fmt"] = ("{0}을(를) 되돌렸어요 ({1})", "Restored {0} ({1})"),
        ["care_feed_unseen_fmt"] = ("아직 실행되지 않은 지정 앱: {0}", "Designated apps not seen yet: {0}"),
        ["care_reason_calmed"] = ("부하가 가라앉음", "load calmed down"),
        ["care_reason_exempt"] = ("제외 신호", "exempt signal"),
        ["care_reason_tier"] = ("등급 변경", "tier changed"),
    };

    /// <summary>
    /// The culture is read on every call and never cached, so switching CurrentUICulture between
    /// two reads changes the language; e.g. "en-GB" gives English, "ko-KR" or "fr-FR" Korean, and
    /// an unknown key gives null in any culture.
    /// </summary>
    public string? Get(string key) =>
        Texts.TryGetValue(key, out var text)
            ? CultureInfo.CurrentUICulture.Name.StartsWith("en", StringComparison.OrdinalIgnoreCase) ? text.En : text.Ko
            : null;
}
