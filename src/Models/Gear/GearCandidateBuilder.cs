using System.Text.RegularExpressions;
using JalviVan.Application.Models.Journal;

namespace JalviVan.Application.Models.Gear;

public static class GearCandidateBuilder
{
    // Any USB or HID device instance carrying a VID+PID.
    private static readonly Regex VidPid = new(
        @"^(USB|HID)\\VID_([0-9A-Fa-f]{4})&PID_([0-9A-Fa-f]{4})",
        RegexOptions.IgnoreCase | RegexOptions.Compiled);

    // Hub/composite shells with no vendor body — no knob of their own.
    private static readonly HashSet<string> PlumbingClasses =
        new(StringComparer.OrdinalIgnoreCase) { "USB", "USBDevice", "" };

    public static IReadOnlyList<GearCandidate> Build(IEnumerable<GearDeviceRaw> devices)
    {
        var byInstance = new Dictionary<string, List<GearDeviceRaw>>(StringComparer.OrdinalIgnoreCase);
        foreach (var d in devices)
        {
            // Only USB or HID instances with a VID and PID at the start of the instance path are
            // considered; anything else never reaches grouping.
            if (!VidPid.IsMatch(d.InstanceId))
                continue;
            // Nodes are grouped by UnitId, not InstanceId, so every node of one physical unit
            // lands in the same list regardless of case.
            if (!byInstance.TryGetValue(d.UnitId, out var roots))
                byInstance[d.UnitId] = roots = new List<GearDeviceRaw>();
            roots.Add(d);
        }

        var result = new List<GearCandidate>();
        foreach (var (unitId, roots) in byInstance)
        {
            // A lone plumbing root (a hub shell with no vendor node) is
            // not a device — skip it rather than inventing a vendor label.
            if (roots.All(x => PlumbingClasses.Contains(x.DeviceClass)))
                continue;

            // The VID and PID are read from the unit ID, not from the member instances, so a unit
            // ID without them drops the whole group.
            var idMatch = VidPid.Match(unitId);

            // Can't surface without a vendor ID to name it by.
            if (!idMatch.Success)
                continue;
            {
                var vid = idMatch.Groups[2].Value.ToUpperInvariant();
                var pid = idMatch.Groups[3].Value.ToUpperInvariant();
                var serial = ExtractSerial(unitId);
                // Sorting by class priority puts media, camera and HID nodes first, so name
                // picking and the primary class favour the functional node over hub plumbing.
                var ordered = roots.OrderBy(x => ClassPriority(x.DeviceClass)).ToList();

                var pick = DeviceNameHeuristics.Pick(ordered.Select(x => x.WindowsName).ToList());
                var pickIsGeneric = pick != null && DeviceNameHeuristics.IsGeneric(pick);
                var busName = ordered.Select(x => x.BusReportedName)
                    .FirstOrDefault(n => !string.IsNullOrWhiteSpace(n))?.Trim();

                string displayName;
                string? genericName = null;
                // A specific Windows name wins; a generic one yields to the bus-reported name, and
                // if both are absent the raw VID and PID become the label.
                if (pick != null && !pickIsGeneric)
                {
                    displayName = pick;
                }
                else if (!string.IsNullOrEmpty(busName))
                {
                    displayName = busName;
                    genericName = pick; // keep the generic as grouping context
                }
                else
                {
                    displayName = pick ?? $"VID_{vid}&PID_{pid}";
                }

                result.Add(new GearCandidate(vid, pid, serial, displayName, genericName, ordered[0].DeviceClass));
            }
        }

        // Serial suffix for collisions — two identical units must not
        // collapse into one row, or one stops being suppressible.
        foreach (var dupes in result.GroupBy(c => c.DisplayName, StringComparer.OrdinalIgnoreCase).Where(g => g.Count() > 1))
        {
            // Only members with a serial get a suffix; two colliding units without serials keep
            // the same display name.
            foreach (var c in dupes.Where(c => c.Serial is not null).ToList())
            {
                // The last four characters of the serial are kept, so serial "A1B2C3D4" gives
                // "(…C3D4)"; shorter serials are used whole.
                var tail = c.Serial!.Length <= 4 ? c.Serial! : c.Serial![^4..];
                // Records are immutable, so the renamed copy replaces the original at its index in
                // the list.
                var i = result.IndexOf(c);
                result[i] = c with { DisplayName = c.DisplayName + " (…" + tail + ")" };
            }
        }

        // The final order is class priority, then name, so plumbing-class units (priority 9)
        // always sort last.
        return result.OrderBy(c => ClassPriority(c.PrimaryClass)).ThenBy(c => c.DisplayName, StringComparer.OrdinalIgnoreCase).ToList();
    }

    private static string? ExtractSerial(string unitId)
    {
        var last = unitId.LastIndexOf('\\');
        if (last < 0)
            return null;
        var tail = unitId[(last + 1)..];
        // Tails containing '&' are multi-instance markers, not serials.
        return tail.Length > 0 && !tail.Contains('&') ? tail : null;
    }

    private static int ClassPriority(string deviceClass) => deviceClass.ToUpperInvariant() switch
    {
        "MEDIA"      => 0,
        "IMAGE" or "CAMERA" => 1,
        "HIDCLASS"   => 2,
        "NET"        => 3,
        "USB" or "USBDEVICE" or "" => 9,
        _             => 4,
    };
}
