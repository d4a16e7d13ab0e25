/*
 * Judge sorts each node of one device's permission chain into open, locked or no-knob by checking
 * both its main and deep-PM knob states, and notes whether a vendor-stack or controller node has a
 * knob of its own. RevertTargets picks the locked vendor-stack and controller nodes.
 */
namespace JalviVan.Application.Models.Gear;

/// <summary>One device node in a permission chain, identified by its InstanceId.</summary>
public sealed record GearChainNode(string InstanceId, string Name, ChainRole Role, PowerKnobKind KnobKind, PowerKnobState Knob, string? LockHandle = null, PowerKnobState DeepPmKnob = PowerKnobState.None, string? DeepPmHandle = null);

public sealed record GearChainVerdict(bool Found, IReadOnlyList<GearChainNode> OpenNodes, bool AllLocked, bool DeviceHasOwnKnob, int LockedCount, int NoKnobCount);

/// <summary>Pure read of one device's permission chain.</summary>
public static class GearChainAudit
{
    public static GearChainVerdict Judge(IReadOnlyList<GearChainNode> nodes)
    {
        // An empty chain reports Found false and AllLocked false, so an unknown chain never reads
        // as fully locked.
        if (nodes.Count == 0)
            return new GearChainVerdict(false, Array.Empty<GearChainNode>(), false, false, 0, 0);
        var open = new List<GearChainNode>();
        var locked = 0;
        var noKnob = 0;
        var own = false;
        foreach (var n in nodes)
        {
            // Open on either knob wins over Locked on the other: Knob Locked with DeepPmKnob Open
            // counts as open.
            var openKnob = n.Knob == PowerKnobState.Open || n.DeepPmKnob == PowerKnobState.Open;
            var lockedKnob = n.Knob == PowerKnobState.Locked || n.DeepPmKnob == PowerKnobState.Locked;
            if (openKnob) open.Add(n);
            else if (lockedKnob) locked++;
            else noKnob++;
            // A declared knob kind counts even when that knob's state is None.
            if (n.Role is ChainRole.VendorStack or ChainRole.Controller && (n.KnobKind != PowerKnobKind.None || n.DeepPmKnob != PowerKnobState.None))
                own = true;
        }
        // AllLocked only means nothing is open, so a chain of no-knob nodes also reports true.
        return new GearChainVerdict(true, open, open.Count == 0, own, locked, noKnob);
    }

    /// <summary>Revert targets: the vendor-stack and controller nodes whose
    /// knob or deep-PM knob is locked.</summary>
    public static IReadOnlyList<GearChainNode> RevertTargets(IReadOnlyList<GearChainNode> nodes)
        => nodes.Where(n => n.Role is ChainRole.VendorStack or ChainRole.Controller && (n.Knob == PowerKnobState.Locked || n.DeepPmKnob == PowerKnobState.Locked)).ToList();
}
