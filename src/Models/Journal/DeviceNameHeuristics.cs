namespace JalviVan.Application.Models.Journal;

/// <summary>
/// 장치 이름 폴백 체인에서 실사용자가 읽을 수 없는 일반 이름을 가려내는 규칙.
/// 클래스 드라이버가 붙이는 표준명("HID-compliant device" 등)을 제조사명보다 우선하면 로그가
/// 거짓이 된다.
/// </summary>
public static class DeviceNameHeuristics
{
    /// <summary>
    /// Lookups are case-insensitive but use the trimmed name, so entries must be stored without
    /// surrounding spaces. English and Korean forms are both listed.
    /// </summary>
    private static readonly HashSet<string> Generic = new(StringComparer.OrdinalIgnoreCase)
    {
        "USB Composite Device", "USB 복합 장치",
        "USB 입력 장치", "USB Input Device",
        "USB 대용량 저장 장치", "USB Mass Storage Device",
        "UAS(USB Attached SCSI) 대용량 저장 장치", "USB Attached SCSI (UAS) Mass Storage Device",
        "USB Device", "USB 장치", "USB Billboard Device", "USB 인쇄 지원", "USB Printing Support",
        "HID-compliant device", "HID 규격 장치",
        "HID-compliant mouse", "HID 규격 마우스",
        "HID Keyboard Device", "HID 키보드 장치",
        "HID-compliant vendor-defined device", "HID 규격 공급업체 정의 장치",
        "HID-compliant consumer control device", "HID 규격 사용자 컨트롤 장치",
        "HID-compliant system controller", "HID 규격 시스템 컨트롤러",
        "HID-compliant game controller", "HID 규격 게임 컨트롤러",
        "HID-compliant touch screen", "HID 규격 터치 스크린",
        "HID-compliant pen", "HID 규격 펜",
    };

    /// <summary>자각 후보 없이 선언된 이름만으로 고른다.</summary>
    public static string? Pick(IReadOnlyList<string> candidates)
        => Pick(candidates, Array.Empty<string>());

    /// <summary>
    /// 선언된 이름(FriendlyName·Manufacturer·제품 문자열) 중 일반 이름이 아닌 첫 이름을 고르고,
    /// 없으면 장치가 스스로 밝힌 설명(BLE 이름·ROM 제품 문자열 등) 중 일반 이름이 아닌 것을 고른다.
    /// 그것도 없으면 비어 있지 않은 첫 선언 이름(일반 이름일 수 있다)을 돌려준다.
    /// </summary>
    public static string? Pick(
        IReadOnlyList<string> candidates,
        IReadOnlyList<string> selfIntroductions)
    {
        // The fallback is the first non-blank declared name, even if it is generic.
        // Self-introductions never become the fallback.
        string? fallback = null;
        foreach (var c in candidates)
        {
            if (string.IsNullOrWhiteSpace(c))
            {
                continue;
            }

            var name = c.Trim();
            fallback ??= name;
            // Candidate order is priority order: the first non-generic declared name wins, even if
            // a later one would read better.
            if (!Generic.Contains(name))
            {
                return name;
            }
        }

        // Self-introductions are only consulted when every declared name is blank or generic.
        foreach (var c in selfIntroductions)
        {
            if (string.IsNullOrWhiteSpace(c))
            {
                continue;
            }

            var name = c.Trim();
            if (!Generic.Contains(name))
            {
                return name;
            }
        }

        // Null only when every declared name is blank and no self-introduction is usable. Given
        // ["HID-compliant mouse"] and no self-introductions, "HID-compliant mouse" is returned.
        return fallback;
    }

    /// <summary>이름이 일반 이름(합성·클래스) 목록에 속하는지.</summary>
    public static bool IsGeneric(string name) => Generic.Contains(name.Trim());
}
