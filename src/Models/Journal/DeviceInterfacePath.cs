namespace JalviVan.Application.Models.Journal;

using System.Text.RegularExpressions;

/// <summary>
/// 장치 인터페이스 경로를 버스·벤더·제품·인스턴스로 분해한다. DEV_BRIDGE의 값 형식을 그대로 따른다:
/// <c>\\?\USB#VID_046D&PID_C52B#5&1A2B3C4D&0#{a5dcbf10-6530-11d2-901f-00c04fb951ed}</c>
/// 버스는 모든 버스의 공통 필터 뒤에 와서 USB·BTHENUM·Root(내장 장치)를 드러낸다 —
/// 버스별 목록을 하드코딩하면 PLAN이 그렇게 막으려던 스캔 기대값 자체로 되돌아간다.
/// 그룹 키는 버스 안에서 유일하면 족하다.
/// 형식이 맞지 않으면 null.
/// </summary>
public sealed record DeviceInterfacePath(
    string Bus,        // 전송 버스, 대문자 정규화 — 예: USB·HID·DISPLAY·BTHENUM·SWD·ROOT·WPD
    string Vid,        // 벤더 ID, 대문자 정규화 — 예: 046D(Logitech).
    string Pid,        // 제품 ID, 대문자 정규화 — 예: C52B.
    string Instance)   // 트리 안 노드 주소 — 예: 5&1A2B3C4D&0. 컨테이너 컴포넌트(#{...}) 제외.
{
    private static readonly Regex VidPid = new(
        @"VID_([0-9A-Fa-f]{4})&PID_([0-9A-Fa-f]{4})", RegexOptions.IgnoreCase | RegexOptions.Compiled);

    /// <summary>VID&PID 묶음 — 버스 내부에서 한 실물(또는 한 제품 계열)을 식별한다.</summary>
    public string GroupKey => $"VID_{Vid}&PID_{Pid}";

    /// <summary>
    /// 장치 인터페이스 경로를 분해한다: '#'로 나눈 첫 조각의 마지막 '\' 뒤가 버스, 둘째 조각에서 VID&PID,
    /// 셋째 조각이 인스턴스다(컨테이너 컴포넌트는 제외). 형식이 맞지 않으면 null.
    /// </summary>
    public static DeviceInterfacePath? TryParse(string interfacePath)
    {
        if (string.IsNullOrWhiteSpace(interfacePath))
        {
            return null;
        }

        // Splitting on '#' must give at least three pieces; the example path gives four, and
        // anything past the third (the class GUID) is ignored.
        var parts = interfacePath.Split('#');
        if (parts.Length < 3)
        {
            return null;
        }

        // LastIndexOf returns -1 when there is no backslash, so the +1 below becomes 0 and the
        // whole first piece is the bus. For "\\?\USB" the bus is "USB".
        var lastBackslash = parts[0].LastIndexOf('\\');
        var bus = parts[0][(lastBackslash + 1)..].ToUpperInvariant();
        // Empty when the first piece is empty or ends in a backslash.
        if (bus.Length == 0)
        {
            return null;
        }

        // The match is not anchored, so the pair may sit anywhere in the second piece.
        // "VID_046D&PID_C52B&MI_00" still gives 046D and C52B.
        var m = VidPid.Match(parts[1]);
        if (!m.Success)
        {
            return null;
        }

        // The instance is kept as written and is not upper-cased, unlike the other parts.
        return new DeviceInterfacePath(
            bus,
            m.Groups[1].Value.ToUpperInvariant(),
            m.Groups[2].Value.ToUpperInvariant(),
            parts[2]);
    }
}
