using System.Globalization;
using JalviVan.Application.Models.UsbTopology;
using JalviVan.Application.UsbTopology;
using JalviVan.Domain.Enums;

namespace JalviVan.Application.Models.Gear;

/// <summary>
/// 현재 USB 트리에서 장비 그룹(VID/PID) 또는 개체(+시리얼) 노드를 찾는다(M-1).
/// 같은 모델이 여럿이면 PID·일련번호 키로만 정확히 매칭된다(R-2).
/// </summary>
public static class GearLink
{
    /// <summary>
    /// 속도 저하(SPEED_CAUTION) 사유 문구(SSOT).
    /// </summary>
    public const string SpeedCautionText = "USB 3 지원 장비인데 USB 2 속도로 연결돼 있어요";

    /// <summary>
    /// 트리 전체에서 VID/PID(+시리얼)가 일치하는 현재 노드. 시리얼까지 맞으면 그 개체,
    /// 시리얼이 안 맞거나 비어 있으면 그 VID/PID의 첫 노드(그룹 수준). 없으면 null(빈 포트·분리됨 제외).
    /// </summary>
    public static UsbDeviceNode? Find(UsbTopologyReport report, string vid, string pid, string? serial)
    {
        // Stored VID/PID are hex text; anything that does not parse as a 16-bit hex value means no
        // match rather than an exception.
        if (!ushort.TryParse(vid, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v)
            || !ushort.TryParse(pid, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var p))
        {
            return null;
        }

        // Remembers the first VID/PID match so a serial miss still links at group level; an exact
        // serial hit returns at once.
        UsbDeviceNode? group = null;
        foreach (var node in report.Controllers.SelectMany(c => Walk(c.Devices)))
        {
            if (node.Vid != v || node.Pid != p)
            {
                continue;
            }

            // A null serial never matches a node, so an entry without a serial always resolves to
            // the first VID/PID node.
            if (serial is not null && string.Equals(node.SerialNumber, serial, StringComparison.OrdinalIgnoreCase))
            {
                return node; // 개체 정확 일치
            }

            group ??= node; // 그룹 폴백: 첫 노드
        }

        return group;
    }

    /// <summary>
    /// 링크 노드의 상태칸 문구: 속도 저하 경고가 있으면 그 문구, 없으면 속도 표기.
    /// </summary>
    public static string StatusSegment(UsbDeviceNode node)
        => SpeedCaution(node) ?? SpeedText(node);

    /// <summary>속도 저하 경고 문구(저하 아니면 null).</summary>
    public static string? SpeedCaution(UsbDeviceNode node)
    {
        // Either the SuperSpeed flag or a bcdUSB of 3.00 or higher counts as USB 3 capable, e.g.
        // bcdUSB 0x0310 qualifies.
        var isUsb3 = node.SuperSpeedCapable || node.BcdUsb >= 0x300;
        return isUsb3 && !IsSuper(node.NegotiatedSpeed) ? SpeedCautionText : null;
    }

    /// <summary>현재 속도/장비 최대 능력 표기.</summary>
    public static string SpeedText(UsbDeviceNode node)
        => UsbSpeedFormatter.DeviceLabel(node.BcdUsb, node.NegotiatedSpeed, node.MaxCapableGbps);

    /// <summary>
    /// 링크된 장비의 현재 Depth → 키 매핑(현재 상태 표시 전용).
    /// </summary>
    public static IReadOnlyDictionary<string, int> HubDepths(UsbTopologyReport report, IReadOnlyList<GearEntry> gear)
    {
        var map = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        foreach (var g in gear)
        {
            var node = Find(report, g.Vid, g.Pid, g.Serial);
            if (node is not null)
            {
                // Entries whose device is absent get no key, so callers must treat a missing key
                // as not connected.
                map[g.Key] = node.Depth;
            }
        }

        return map;
    }

    private static bool IsSuper(UsbNegotiatedSpeed s) => s is UsbNegotiatedSpeed.USB_3_0 or UsbNegotiatedSpeed.USB_3_1;

    private static IEnumerable<UsbDeviceNode> Walk(IReadOnlyList<UsbDeviceNode> nodes)
    {
        foreach (var n in nodes)
        {
            // Empty ports and nodes with a connection problem are skipped, but their children are
            // still walked.
            if (!n.IsEmptyPort && n.ConnectionProblem == 0)
            {
                yield return n;
            }

            foreach (var c in Walk(n.Children))
            {
                yield return c;
            }
        }
    }
}
