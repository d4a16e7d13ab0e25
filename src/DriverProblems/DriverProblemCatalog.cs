using System;
using System.Collections.Generic;

namespace JalviVan.Application.DriverProblems;

/// <summary>
/// Maps SetupAPI device problem codes (ConfigManagerErrorCode) to end-user
/// text in Korean and English, a severity and an advice group. Unknown codes
/// fall back to generic wording instead of throwing.
/// </summary>
public static class DriverProblemCatalog
{
    /// <summary>
    /// Severity and advice groups are kept in separate maps keyed by the same codes, so a new code
    /// needs entries in Map, GroupMap and, unless it is Action, SeverityMap.
    /// </summary>
    private static readonly IReadOnlyDictionary<int, (string En, string Ko)> Map =
        new Dictionary<int, (string, string)>
        {
            [1] = ("This device is not configured correctly.", "이 장치가 올바르게 구성되지 않았습니다."),
            [3] = ("The driver for this device might be corrupted, or your system may be running low on memory or other resources.", "드라이버가 손상됐거나 시스템 메모리·자원이 부족합니다."),
            [9] = ("Windows cannot identify this hardware because it does not have a valid hardware identification number.", "유효한 하드웨어 식별 번호가 없어 Windows가 이 장치를 인식하지 못합니다."),
            [10] = ("This device cannot start.", "이 장치를 시작할 수 없습니다."),
            [12] = ("This device cannot find enough free resources that it can use.", "사용할 수 있는 자원이 부족합니다(자원 충돌)."),
            [14] = ("This device cannot work properly until you restart your computer.", "컴퓨터를 다시 시작해야 이 장치가 정상 작동합니다."),
            [16] = ("Windows cannot identify all the resources this device uses.", "Windows가 이 장치의 자원을 전부 인식하지 못합니다."),
            [18] = ("Reinstall the drivers for this device.", "이 장치의 드라이버를 다시 설치해야 합니다."),
            [19] = ("Windows cannot start this hardware device because its configuration information (in the registry) is incomplete or damaged.", "레지스트리의 구성 정보가 손상되어 장치를 시작할 수 없습니다."),
            [21] = ("Windows is removing this device.", "Windows가 이 장치를 제거하는 중입니다."),
            [22] = ("This device is disabled.", "이 장치는 사용 안 함으로 설정되어 있습니다."),
            [24] = ("This device is not present, is not working properly, or does not have all its drivers installed.", "장치가 없거나, 작동하지 않거나, 드라이버가 완전히 설치되지 않았습니다."),
            [28] = ("The drivers for this device are not installed.", "이 장치의 드라이버가 설치되지 않았습니다."),
            [29] = ("This device is disabled because the firmware of the device did not give it the required resources.", "펌웨어가 자원을 할당하지 않아 장치가 비활성화됐습니다."),
            [31] = ("This device is not working properly because Windows cannot load the drivers required for this device.", "필요한 드라이버를 불러오지 못해 장치가 정상 작동하지 않습니다."),
            [32] = ("A driver (service) for this device has been disabled. An alternate driver may be providing this functionality.", "이 장치의 드라이버(서비스)가 비활성화됐습니다(다른 드라이버가 대신 동작 중일 수 있음)."),
            [33] = ("Windows cannot determine which resources are required for this device.", "Windows가 이 장치에 필요한 자원을 결정하지 못합니다."),
            [34] = ("Windows cannot determine the settings for this device.", "Windows가 이 장치의 설정을 결정하지 못합니다(수동 설정 필요)."),
            [35] = ("Your computer's system firmware does not include enough information to properly configure and use this device.", "시스템 펌웨어(BIOS) 정보가 부족해 장치를 구성할 수 없습니다."),
            [36] = ("This device is requesting a PCI interrupt but is configured for an ISA interrupt (or vice versa).", "인터럽트(IRQ) 설정이 맞지 않습니다."),
            [37] = ("Windows cannot initialize the device driver for this hardware.", "Windows가 이 장치의 드라이버를 초기화하지 못합니다."),
            [38] = ("Windows cannot load the device driver for this hardware because a previous instance of the device driver is still in memory.", "이전 드라이버가 메모리에 남아 있어 드라이버를 불러오지 못합니다."),
            [39] = ("Windows cannot load the device driver for this hardware. The driver may be corrupted or missing.", "드라이버가 손상됐거나 없어서 불러오지 못합니다."),
            [40] = ("Windows cannot access this hardware because its service key information in the registry is missing or recorded incorrectly.", "레지스트리의 서비스 키 정보가 잘못되어 장치에 접근하지 못합니다."),
            [41] = ("Windows successfully loaded the device driver for this hardware but cannot find the hardware device.", "드라이버는 불러왔지만 하드웨어를 찾지 못합니다."),
            [42] = ("Windows cannot run this device because there is a duplicate device already running in the system.", "같은 장치가 이미 실행 중이어서 이 장치를 실행할 수 없습니다(중복)."),
            [43] = ("Windows has stopped this device because it has reported problems.", "장치가 문제를 보고하여 Windows가 작동을 중지했습니다."),
            [44] = ("An application or service has shut down this hardware device.", "응용 프로그램 또는 서비스가 이 장치를 종료했습니다."),
            [45] = ("Currently, this hardware device is not connected to the computer.", "현재 이 장치가 컴퓨터에 연결되어 있지 않습니다."),
            [46] = ("Windows cannot gain access to this hardware device because the operating system is in the process of shutting down.", "시스템 종료 중이라 이 장치에 접근할 수 없습니다."),
            [47] = ("Windows cannot use this hardware device because it has been prepared for safe removal, but it has not been removed from the computer.", "안전 제거가 준비됐지만 아직 분리되지 않았습니다."),
            [48] = ("The software for this device has been blocked from starting because it is known to have problems with Windows.", "Windows와 호환 문제가 있어 이 장치의 소프트웨어 시작이 차단됐습니다."),
            [49] = ("Windows cannot start new hardware devices because the system hive is too large (exceeds the Registry Size Limit).", "시스템 하이브(레지스트리)가 너무 커서 새 장치를 시작할 수 없습니다."),
            [50] = ("Windows cannot apply all of the properties for this device.", "Windows가 이 장치의 속성을 모두 적용하지 못합니다."),
            [51] = ("This device is currently waiting on another device or set of devices to start.", "다른 장치가 시작되기를 기다리는 중입니다."),
            [52] = ("Windows cannot verify the digital signature for the drivers required for this device.", "드라이버의 디지털 서명을 확인할 수 없습니다(서명되지 않은 드라이버)."),
            [53] = ("This device has been reserved for use by the Windows kernel debugger.", "커널 디버거 전용으로 예약된 장치입니다."),
            [54] = ("This device has failed and is undergoing a reset.", "장치가 실패하여 재설정 중입니다."),
            [55] = ("This device is blocked from starting while the user is not logged in.", "사용자가 로그인하지 않은 동안 시작이 차단됩니다(DMA 보호)."),
            [56] = ("Windows is still setting up the class configuration for this device.", "Windows가 이 장치의 클래스 구성을 설정하는 중입니다."),
            [57] = ("This device could not be assigned to a guest partition.", "이 장치를 게스트 파티션에 할당하지 못했습니다."),
        };

    /// <summary>Codes that are not a plain fault; every other code is an action item.</summary>
    private static readonly IReadOnlyDictionary<int, DriverProblemSeverity> SeverityMap =
        new Dictionary<int, DriverProblemSeverity>
        {
            [22] = DriverProblemSeverity.Info,
            [45] = DriverProblemSeverity.Info,
            [53] = DriverProblemSeverity.Info,
            [55] = DriverProblemSeverity.Info,
            [14] = DriverProblemSeverity.Transient,
            [21] = DriverProblemSeverity.Transient,
            [38] = DriverProblemSeverity.Transient,
            [42] = DriverProblemSeverity.Transient,
            [44] = DriverProblemSeverity.Transient,
            [46] = DriverProblemSeverity.Transient,
            [47] = DriverProblemSeverity.Transient,
            [54] = DriverProblemSeverity.Transient,
            [56] = DriverProblemSeverity.Transient,
        };

    /// <summary>Problem code → advice group.</summary>
    private static readonly IReadOnlyDictionary<int, AdviceGroup> GroupMap =
        new Dictionary<int, AdviceGroup>
        {
            [14] = AdviceGroup.Restart, [38] = AdviceGroup.Restart,
            [42] = AdviceGroup.Restart, [44] = AdviceGroup.Restart,
            [21] = AdviceGroup.Transient, [46] = AdviceGroup.Transient,
            [54] = AdviceGroup.Transient, [56] = AdviceGroup.Transient,
            [47] = AdviceGroup.Reconnect,
            [22] = AdviceGroup.Disabled,
            [1] = AdviceGroup.DriverGeneral, [10] = AdviceGroup.DriverGeneral,
            [18] = AdviceGroup.DriverGeneral, [19] = AdviceGroup.DriverGeneral,
            [31] = AdviceGroup.DriverGeneral, [37] = AdviceGroup.DriverGeneral,
            [39] = AdviceGroup.DriverGeneral, [40] = AdviceGroup.DriverGeneral,
            [41] = AdviceGroup.DriverGeneral, [50] = AdviceGroup.DriverGeneral,
            [24] = AdviceGroup.DriverOrHardware, [43] = AdviceGroup.DriverOrHardware,
            [3] = AdviceGroup.DriverOrMemory,
            [9] = AdviceGroup.Vendor, [28] = AdviceGroup.Vendor,
            [48] = AdviceGroup.Vendor, [52] = AdviceGroup.Vendor,
            [29] = AdviceGroup.Bios, [33] = AdviceGroup.Bios,
            [35] = AdviceGroup.Bios, [36] = AdviceGroup.Bios,
            [12] = AdviceGroup.Manual, [16] = AdviceGroup.Manual,
            [32] = AdviceGroup.Manual, [34] = AdviceGroup.Manual,
            [49] = AdviceGroup.Hard, [51] = AdviceGroup.Hard,
            [53] = AdviceGroup.SpecialInfo, [55] = AdviceGroup.SpecialInfo,
            [57] = AdviceGroup.Virtualization,
            [45] = AdviceGroup.Phantom,
        };

    /// <summary>Advice group → English/Korean advice text.</summary>
    private static readonly IReadOnlyDictionary<AdviceGroup, (string En, string Ko)> AdviceText =
        new Dictionary<AdviceGroup, (string, string)>
        {
            // The Hard advice names codes 51 and 49 explicitly, so changing which codes map to
            // Hard needs this text changed too.
            [AdviceGroup.Restart] = ("Windows needs a restart to apply changes. A restart is recommended.", "변경 사항 적용을 위한 상태입니다. 재시작을 권장합니다."),
            [AdviceGroup.Transient] = ("A temporary state. Try refreshing again in a moment.", "진행 중이거나 일시적인 상태입니다. 잠시 후 다시 확인해 보세요."),
            [AdviceGroup.Reconnect] = ("Prepared for safe removal. Unplug and reconnect, or restart, to recover.", "안전 제거 대기 상태입니다. 분리했다 다시 연결하거나 재시작하면 복구됩니다."),
            [AdviceGroup.Disabled] = ("Disabled by user or policy. If this is intended, you can leave it as is.", "사용 안 함으로 설정된 상태입니다. 의도한 설정이면 그대로 두어도 됩니다."),
            [AdviceGroup.DriverGeneral] = ("Try a driver update from the Driver tab in Details first — this often resolves it.", "[상세]의 '드라이버' 탭에서 드라이버 업데이트를 먼저 시도해 보세요. 이것만으로 해결되는 경우가 많습니다."),
            [AdviceGroup.DriverOrHardware] = ("Try a driver update first; if it persists, check the cable/connection or the hardware.", "먼저 드라이버 업데이트를 시도하고, 안 되면 케이블·연결이나 하드웨어를 점검해 보세요."),
            [AdviceGroup.DriverOrMemory] = ("Try a driver update. Besides a corrupted driver, low system memory can also cause this.", "드라이버 업데이트를 시도해 보세요. 드라이버 손상 외에 메모리 부족이 원인일 수도 있습니다."),
            [AdviceGroup.Vendor] = ("If an update can't find one, you may need the driver from the manufacturer's website.", "드라이버 업데이트로 찾지 못하면 제조사 웹사이트의 드라이버가 필요할 수 있습니다."),
            [AdviceGroup.Bios] = ("This is a motherboard BIOS matter. BIOS settings or an update may be needed — proceed carefully.", "메인보드 BIOS 영역의 상태입니다. BIOS 설정·업데이트가 필요할 수 있으니 신중히 확인하세요."),
            [AdviceGroup.Manual] = ("A rare case needing manual resource/service settings. You can review it in Details.", "자원·서비스를 수동으로 설정해야 하는 드문 경우입니다. [상세]에서 확인할 수 있습니다."),
            [AdviceGroup.Hard] = ("Depends on another device (51) or needs system cleanup (49); not fixed by the usual steps.", "다른 장치에 딸려 있거나(51) 시스템 정리가 필요한(49) 경우로, 보통의 방법으로 바로 해결되지는 않습니다."),
            [AdviceGroup.SpecialInfo] = ("Not a fault — an intended state from a debugging or security feature being on.", "고장이 아니라 디버깅·보안 기능이 켜져 생긴 의도된 상태입니다."),
            [AdviceGroup.Virtualization] = ("A device-assignment issue in a virtual machine environment.", "가상 머신 환경의 장치 할당 문제입니다."),
            [AdviceGroup.Phantom] = ("This device is not currently connected to the computer.", "현재 컴퓨터에 연결되어 있지 않은 장치입니다."),
        };

    /// <summary>
    /// Generic device names → a ko+en pair. Keys compare case-insensitively.
    /// IdentifyDevice uses this to decide whether a name needs identifying.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, (string Ko, string En)> GenericNames =
        new Dictionary<string, (string, string)>(StringComparer.OrdinalIgnoreCase)
        {
            ["PCI 장치"] = ("PCI 장치", "PCI Device"),
            ["PCI Device"] = ("PCI 장치", "PCI Device"),
            ["알 수 없는 장치"] = ("알 수 없는 장치", "Unknown device"),
            ["Unknown device"] = ("알 수 없는 장치", "Unknown device"),
            ["Unknown"] = ("알 수 없는 장치", "Unknown device"),
            ["기본 시스템 장치"] = ("기본 시스템 장치", "Base System Device"),
            ["Base System Device"] = ("기본 시스템 장치", "Base System Device"),
            ["이름 없는 장치"] = ("이름 없는 장치", "Unnamed device"),
            ["(이름 없는 장치)"] = ("(이름 없는 장치)", "(unnamed device)"),
        };

    /// <summary>
    /// PCI vendor ID (4 hex) → English brand, compared case-insensitively.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, string> VendorMap =
        new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["8086"] = "Intel", ["1022"] = "AMD", ["1002"] = "AMD",
            ["10DE"] = "NVIDIA", ["10EC"] = "Realtek", ["14E4"] = "Broadcom",
            ["168C"] = "Qualcomm Atheros", ["17CB"] = "Qualcomm",
            ["1969"] = "Qualcomm Atheros", ["14C3"] = "MediaTek",
            ["1814"] = "MediaTek", ["11AB"] = "Marvell", ["1B21"] = "ASMedia",
            ["1106"] = "VIA", ["104C"] = "Texas Instruments", ["1414"] = "Microsoft",
            ["144D"] = "Samsung", ["15B3"] = "Mellanox", ["197B"] = "JMicron",
            ["1912"] = "Renesas", ["1B73"] = "Fresco Logic",
            ["15AD"] = "VMware", ["80EE"] = "VirtualBox", ["1AF4"] = "Red Hat",
        };

    /// <summary>
    /// PnP device class → device-type word. KO's 장치 already
    /// carries the "device" notion, so only the type word is used.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, (string Ko, string En)> DeviceTypeMap =
        new Dictionary<string, (string, string)>(StringComparer.OrdinalIgnoreCase)
        {
            // Media and AudioEndpoint both give Audio, and three storage classes give Storage, so
            // different classes can produce the same name.
            ["Net"] = ("네트워크", "Network"),
            ["Display"] = ("그래픽", "Graphics"),
            ["Media"] = ("오디오", "Audio"),
            ["AudioEndpoint"] = ("오디오", "Audio"),
            ["HDC"] = ("저장장치", "Storage"),
            ["SCSIAdapter"] = ("저장장치", "Storage"),
            ["DiskDrive"] = ("저장장치", "Storage"),
            ["USB"] = ("USB", "USB"),
            ["Bluetooth"] = ("블루투스", "Bluetooth"),
            ["Image"] = ("카메라·스캐너", "Imaging"),
            ["Camera"] = ("카메라", "Camera"),
            ["Ports"] = ("포트", "Ports"),
            ["Monitor"] = ("모니터", "Monitor"),
        };

    public static string Describe(int code, bool korean)
    {
        // Codes missing from Map, such as 0 or any future code, never throw; the message includes
        // the number instead.
        if (Map.TryGetValue(code, out var text))
        {
            // The tuple order here is (En, Ko), the reverse of GenericNames and DeviceTypeMap,
            // which store (Ko, En).
            return korean ? text.Ko : text.En;
        }
        return korean ? $"알 수 없는 문제 코드({code})입니다."
            : $"Unknown problem code ({code}).";
    }

    /// <summary>
    /// Any code missing from SeverityMap, including unknown codes and 0, counts as Action, so a new
    /// informational code must be added there or it will be reported as needing action.
    /// </summary>
    public static DriverProblemSeverity SeverityOf(int code)
        => SeverityMap.TryGetValue(code, out var severity)
            ? severity
            : DriverProblemSeverity.Action;

    /// <summary>
    /// Both lookups must succeed. A code with a group but no AdviceText entry gets the same generic
    /// "review in Details" text as an unknown code.
    /// </summary>
    public static string Advice(int code, bool korean)
        => GroupMap.TryGetValue(code, out var group)
           && AdviceText.TryGetValue(group, out var text)
            ? (korean ? text.Ko : text.En)
            : (korean ? "[상세]에서 장치 상태를 확인할 수 있습니다."
                      : "You can review the device status in Details.");

    /// <summary>
    /// Names a device with a generic name so it is understandable, e.g.
    /// "PCI 장치" → "Intel Network device" / "Intel 네트워크 장치" (brand from
    /// the PCI VEN_ id; device type from the PnP class). Falls back through
    /// brand-only → class-only → the generic pair → the raw name. Specific
    /// names are returned unchanged.
    /// </summary>
    public static string IdentifyDevice(string name, string deviceClass, string instanceId, bool korean)
    {
        // Trim is needed because GenericNames keys carry no padding. A specific or blank name
        // comes back exactly as given, untrimmed and possibly null.
        if (string.IsNullOrWhiteSpace(name) || !GenericNames.ContainsKey(name.Trim()))
        {
            return name; // specific name, or blank
        }
        var brand = VendorFromId(instanceId);
        // The class lookup is case-insensitive, so "net" and "NET" both give the Network type. An
        // unmapped class leaves type null and drops to the brand-only or generic wording.
        var type = (!string.IsNullOrWhiteSpace(deviceClass)
                    && DeviceTypeMap.TryGetValue(deviceClass, out var t))
            ? (korean ? t.Ko : t.En)
            : null;
        if (brand is not null && type is not null)
        {
            return korean ? $"{brand} {type} 장치" : $"{brand} {type} device";
        }
        if (brand is not null) // vendor but unmapped class
        {
            // The Korean brand-only form adds 계열 ("family"), so it reads differently from the
            // brand+type form in a way the English does not.
            return korean ? $"{brand} 계열 장치" : $"{brand} device";
        }
        if (type is not null)
        {
            return korean ? $"{type} 장치" : $"{type} device";
        }
        // No brand and no class: the generic pair in the requested language.
        return GenericNames.TryGetValue(name.Trim(), out var generic)
            ? (korean ? generic.Ko : generic.En)
            : name;
    }

    private static string? VendorFromId(string? instanceId)
    {
        if (string.IsNullOrWhiteSpace(instanceId))
        {
            return null;
        }
        var i = instanceId.IndexOf("VEN_", StringComparison.OrdinalIgnoreCase);
        // The ID must hold four characters after "VEN_", so i + 8 is the shortest length that
        // still has a full vendor ID; "…VEN_80" returns null rather than throwing from Substring.
        if (i < 0 || i + 8 > instanceId.Length)
        {
            return null;
        }
        // Upper-casing is redundant with the case-insensitive VendorMap but keeps the lookup key
        // in the same form as the table, e.g. "ven_10de" gives "10DE" and so "NVIDIA".
        var hex = instanceId.Substring(i + 4, 4).ToUpperInvariant();
        return VendorMap.TryGetValue(hex, out var brand) ? brand : null;
    }

    /// <summary>
    /// Firmware strings that are placeholders rather than a real model name,
    /// compared case-insensitively. Anything not listed passes through.
    /// </summary>
    private static readonly IReadOnlySet<string> ModelPlaceholders =
        new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "System Product Name", "System manufacturer", "Default string",
            "To be filled by O.E.M.", "Unknown", "알 수 없음", "None", "OEM",
            "O.E.M.", "Not Applicable", "Not Specified", "Base Board Product Name",
        };

    /// <summary>True when a firmware string is blank or a known placeholder.</summary>
    private static bool IsModelPlaceholder(string? s)
        => string.IsNullOrWhiteSpace(s) || ModelPlaceholders.Contains(s.Trim());

    /// <summary>
    /// Picks the manufacturer+product this machine actually reports. The
    /// system product wins; when it is a placeholder, the baseboard product
    /// is used. Returns null when neither is real.
    /// </summary>
    /// <param name="systemManufacturer">The system manufacturer.</param>
    /// <param name="systemProduct">The system product.</param>
    /// <param name="boardManufacturer">The baseboard manufacturer.</param>
    /// <param name="boardProduct">The baseboard product.</param>
    public static (string Manufacturer, string Product)? PickMainboardModel(
        string? systemManufacturer,
        string? systemProduct,
        string? boardManufacturer,
        string? boardProduct)
    {
        if (!IsModelPlaceholder(systemProduct))
        {
            // The null-forgiving operator holds because IsModelPlaceholder returned false, which
            // rules out null and blank. The manufacturer is not checked and may come back empty.
            return (systemManufacturer?.Trim() ?? string.Empty, systemProduct!.Trim());
        }
        // The board product is used only when the system product is blank or a placeholder, and
        // its manufacturer is paired with it, never the system manufacturer.
        if (!IsModelPlaceholder(boardProduct))
        {
            return (boardManufacturer?.Trim() ?? string.Empty, boardProduct!.Trim());
        }
        return null;
    }

    /// <summary>
    /// Builds the driver-search keyword for the model tier. The manufacturer is
    /// attached only when it is real and the product does not already carry it
    /// ("hp" + "HP 1990UPW" would search the vendor word twice). Returns null
    /// when the product is a placeholder.
    /// </summary>
    /// <param name="manufacturer">The manufacturer the pick chose.</param>
    /// <param name="product">The product the pick chose.</param>
    public static string? BuildMainboardSearchKeyword(string? manufacturer, string? product)
    {
        var p = product?.Trim() ?? string.Empty;
        if (IsModelPlaceholder(p))
        {
            return null;
        }
        // Only the first token is compared and attached, so a long firmware name such as "ASUSTeK
        // COMPUTER INC." adds just "ASUSTeK" to the search.
        // A placeholder maker such as "To be filled by O.E.M." is tested whole and becomes empty,
        // as a blank one does; IsModelPlaceholder treats empty as a placeholder, so the empty
        // StartsWith check never decides the result.
        var m = IsModelPlaceholder(manufacturer) ? string.Empty : FirstToken(manufacturer);
        // For example "HP Inc." with "HP 1990UPW" gives "HP 1990UPW driver", while "LENOVO" with
        // "20XW" gives "LENOVO 20XW driver".
        var query = (!IsModelPlaceholder(m) && !p.StartsWith(m, StringComparison.OrdinalIgnoreCase))
            ? $"{m} {p}"
            : p;
        return $"{query} driver";
    }

    /// <summary>First whitespace/comma-delimited token, or empty.</summary>
    private static string FirstToken(string? s)
    {
        if (string.IsNullOrWhiteSpace(s))
        {
            return string.Empty;
        }
        var tokens = s.Trim().Split(
            new[] { ' ', ',', '\t' },
            StringSplitOptions.RemoveEmptyEntries);
        return tokens.Length > 0 ? tokens[0] : string.Empty;
    }

    /// <summary>
    /// The numeric values are not used by the catalog itself; only membership in GroupMap and
    /// AdviceText matters.
    /// </summary>
    private enum AdviceGroup
    {
        Restart = 0,
        Transient = 1,
        Reconnect = 2,
        Disabled = 3,
        DriverGeneral = 4,
        DriverOrHardware = 5,
        DriverOrMemory = 6,
        Vendor = 7,
        Bios = 8,
        Manual = 9,
        Hard = 10,
        SpecialInfo = 11,
        Virtualization = 12,
        Phantom = 13,
    }
}
