using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using JalviVan.Application.Models.Journal;

namespace JalviVan.Application.Models.Gear;

/// <summary>
/// 단말 애플리케이션 설정에 저장되는 등록 장비 1건(앱 로컬 보조정보).
/// VID/PID(+시리얼) 키로 USB 트리 현재 노드에 링크해 실시간 상태를 표시한다.
/// </summary>
public sealed record GearEntry(string Vid, string Pid, string DisplayName, string? Serial = null)
{
    /// <summary>
    /// Exactly four hex digits, so the stored form always parses as a 16-bit value in
    /// GearLink.Find.
    /// </summary>
    private static readonly Regex Hex4 = new("^[0-9A-Fa-f]{4}$", RegexOptions.Compiled);

    /// <summary>그룹 식별 키(VID/PID) — 이벤트 GroupKey와 같은 형식("VID_xxxx&PID_yyyy").</summary>
    [JsonIgnore]
    public string Key => $"VID_{Vid}&PID_{Pid}";

    /// <summary>개체 식별 키(+시리얼, R-2): 그룹 키 + "\시리얼" 또는 그룹 키만. 토글/중복 감지는 이 키로(R-6).</summary>
    [JsonIgnore]
    public string UnitKey => Serial is null ? Key : $"{Key}\\{Serial}";

    /// <summary>VID/PID가 4자리 hex면 엔트리, 아니면 null(저장 파일 방어, 사용자 핀 입력 공용).</summary>
    public static GearEntry? Create(string? vid, string? pid, string? displayName, string? serial = null)
    {
        if (vid is null || pid is null || !Hex4.IsMatch(vid) || !Hex4.IsMatch(pid))
        {
            return null;
        }

        // Upper-casing keeps Key in the same form as event group keys, e.g. "vid_046d" input
        // becomes "VID_046D&PID_...".
        var v = vid.ToUpperInvariant();
        var p = pid.ToUpperInvariant();
        // A blank name falls back to the group key, which Mark later treats as "no user name
        // given".
        var name = string.IsNullOrWhiteSpace(displayName) ? $"VID_{v}&PID_{p}" : displayName.Trim();
        // Whitespace-only serials become null so they do not form a distinct unit key.
        return new GearEntry(v, p, name, string.IsNullOrWhiteSpace(serial) ? null : serial.Trim());
    }
}

/// <summary>
/// 장비 등록 순수 로직(I/O 없음).
/// </summary>
public static class GearRegistry
{
    /// <summary>
    /// 표시 이름 갱신 — 같은 개체 키의 기존 엔트리가 있으면 이름을 새 것으로 교체(기본 키 이름이면 유지), 없으면 추가.
    /// </summary>
    public static IReadOnlyList<GearEntry> Mark(IReadOnlyList<GearEntry> list, GearEntry entry)
    {
        // Unit keys compare case-insensitively, so serials differing only in case are treated as
        // one unit.
        var existing = list.FirstOrDefault(g => KeyEquals(g.UnitKey, entry.UnitKey));
        if (existing is null)
        {
            return [.. list, entry];
        }

        // An incoming name equal to the default key does not overwrite a name the user already
        // set.
        var updated = KeyEquals(entry.DisplayName, entry.Key) ? existing : existing with { DisplayName = entry.DisplayName };
        // Returns a new list; the input list is never modified, and only the matched entry is
        // replaced.
        return list.Select(g => ReferenceEquals(g, existing) ? updated : g).ToList();
    }

    /// <summary>
    /// 제거(등록 해제, 개체 키, R-9).
    /// </summary>
    public static IReadOnlyList<GearEntry> Unmark(IReadOnlyList<GearEntry> list, string unitKey)
        => list.Where(g => !KeyEquals(g.UnitKey, unitKey)).ToList();

    /// <summary>
    /// 그룹이 등록 장비인지(이벤트 GroupKey = 등록 VID/PID).
    /// </summary>
    public static bool IsMarked(IReadOnlyList<GearEntry> list, DeviceLogicalEvent ev)
        => list.Any(g => KeyEquals(g.Key, ev.GroupKey));

    private static bool KeyEquals(string? a, string? b)
        => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
}
