/*
 * Unit tests for handling marked gear: building candidates from raw device rows, the mark, rename
 * and unmark registry, the re-audit planner with its cooldown, the power-chain audit, coalescing
 * device interface notifications into journal rows, and picking a readable device name. Inputs are
 * built inline as device instance strings or records, and times are offsets from the shared Now.
 */
using JalviVan.Application.Models.Gear;
using JalviVan.Application.Models.Journal;
using static JalviVan.Application.Tests.TestJournal;

namespace JalviVan.Application.Tests;

public sealed class GearTests
{
    /// <summary>
    /// The argument order differs from GearDeviceRaw's: busName moves to third place and defaults
    /// to empty.
    /// </summary>
    private static GearDeviceRaw Raw(string instance, string windowsName, string deviceClass, string unit, string busName = "") =>
        new(instance, windowsName, busName, deviceClass, unit);

    [Fact]
    public void CandidatesAreNamedPerUnitSkipPlumbingAndSuffixTwins()
    {
        // The composite device and its HID interface share one unit, so they merge into one
        // candidate named from the bus name. The hub and the PCI card are expected to be left out.
        // The two headsets share a VID/PID and are told apart by the last four characters of their
        // serials.
        var candidates = GearCandidateBuilder.Build(
        [
            Raw(@"USB\VID_046D&PID_C52B\5&1A2B&0", "USB Composite Device", "USB", @"USB\VID_046D&PID_C52B\5&1A2B&0"),
            Raw(@"HID\VID_046D&PID_C52B&MI_00\2", "HID-compliant mouse", "HIDClass", @"USB\VID_046D&PID_C52B\5&1A2B&0", "USB Receiver"),
            Raw(@"USB\VID_0BDA&PID_5411\3", "Generic USB Hub", "USB", @"USB\VID_0BDA&PID_5411\3"),
            Raw(@"USB\VID_1532&PID_0084\SN0001A1B2", "Headset", "MEDIA", @"USB\VID_1532&PID_0084\SN0001A1B2"),
            Raw(@"USB\VID_1532&PID_0084\SN0002C3D4", "Headset", "MEDIA", @"USB\VID_1532&PID_0084\SN0002C3D4"),
            Raw(@"PCI\VEN_8086&DEV_1234\4", "Card", "Net", @"PCI\VEN_8086&DEV_1234\4"),
        ]);

        // Candidates come out ordered by display name.
        Assert.Equal(["Headset (…A1B2)", "Headset (…C3D4)", "USB Receiver"], candidates.Select(c => c.DisplayName));
        var receiver = candidates[2];
        // The HID interface supplies the Windows alias and the primary class. The receiver's
        // instance tail is not taken as a serial.
        Assert.Equal(("046D", "C52B", null, "HID-compliant mouse", "HIDClass"), (receiver.Vid, receiver.Pid, receiver.Serial, receiver.WindowsAlias, receiver.PrimaryClass));
        // The unit key drops the bus prefix and keeps VID, PID and serial.
        Assert.Equal(@"VID_1532&PID_0084\SN0001A1B2", candidates[0].UnitKey);
    }

    [Fact]
    public void RegistryMarksRenamesAndUnmarksByUnitKey()
    {
        // Ids are uppercased and the name is trimmed. A vendor id with only three digits is
        // rejected with null.
        var entry = GearEntry.Create("046d", "c52b", "  Mouse ", "A1")!;
        var list = GearRegistry.Mark([], entry);
        // Marking the same unit again, with the serial in a different case, replaces the name. A
        // later mark with a null name keeps the current name.
        var renamed = GearRegistry.Mark(list, GearEntry.Create("046D", "C52B", "Desk mouse", "a1")!);
        var keptName = GearRegistry.Mark(renamed, GearEntry.Create("046D", "C52B", null, "A1")!);
        var ev = new DeviceLogicalEvent(DeviceEventKind.Attach, "VID_046D&PID_C52B", "USB", "046D", "C52B", Now, 1, "x");

        Assert.Equal(("046D", "C52B", "Mouse", @"VID_046D&PID_C52B\A1"), (entry.Vid, entry.Pid, entry.DisplayName, entry.UnitKey));
        Assert.Null(GearEntry.Create("46D", "C52B", "x"));
        Assert.Equal("Desk mouse", Assert.Single(renamed).DisplayName);
        Assert.Equal("Desk mouse", Assert.Single(keptName).DisplayName);
        // An event matches by its VID/PID key, and Unmark finds the unit ignoring case.
        Assert.True(GearRegistry.IsMarked(renamed, ev));
        Assert.Empty(GearRegistry.Unmark(renamed, @"vid_046d&pid_c52b\a1"));
    }

    [Fact]
    public void GuardPlansAReauditPerUnitOncePerCooldown()
    {
        var a = GearEntry.Create("046D", "C52B", "A", "1")!;
        var b = GearEntry.Create("046D", "C52B", "B", "2")!;
        var other = GearEntry.Create("1532", "0084", "C")!;
        var attach = new DeviceLogicalEvent(DeviceEventKind.Attach, a.Key, "USB", "046d", "c52b", Now, 1, "x");
        // A was re-audited 2 minutes ago and is still cooling down. B ran 5 minutes ago and is
        // due. The other device has a different VID/PID. So only B is planned.
        var lastRun = new Dictionary<string, DateTimeOffset> { [a.UnitKey] = Now.AddMinutes(-2), [b.UnitKey] = Now.AddMinutes(-5) };

        Assert.Equal([b], GearGuardPlanner.Plan(attach, [a, b, other], lastRun, Now));
        // Detach events plan nothing, even with no run history.
        Assert.Empty(GearGuardPlanner.Plan(attach with { Kind = DeviceEventKind.Detach }, [a, b], new Dictionary<string, DateTimeOffset>(), Now));
    }

    [Fact]
    public void ChainAuditFindsOpenNodesAndRevertsLockedVendorStacks()
    {
        // The device's own knob is open, and the vendor stack and the function are locked. The hub
        // has no knob. The controller has only a locked deep power-management knob.
        List<GearChainNode> chain =
        [
            new("dev", "Mouse", ChainRole.Device, PowerKnobKind.Standard, PowerKnobState.Open),
            new("stack", "Vendor", ChainRole.VendorStack, PowerKnobKind.Standard, PowerKnobState.Locked),
            new("hub", "Hub", ChainRole.Hub, PowerKnobKind.None, PowerKnobState.None),
            new("ctl", "xHCI", ChainRole.Controller, PowerKnobKind.None, PowerKnobState.None, DeepPmKnob: PowerKnobState.Locked),
            new("fn", "Function", ChainRole.Function, PowerKnobKind.Standard, PowerKnobState.Locked),
        ];

        var verdict = GearChainAudit.Judge(chain);

        // The three locked nodes are the stack, the controller's deep knob and the function. The
        // hub is the one node without a knob. The open device keeps AllLocked false.
        Assert.Equal((true, false, true, 3, 1), (verdict.Found, verdict.AllLocked, verdict.DeviceHasOwnKnob, verdict.LockedCount, verdict.NoKnobCount));
        Assert.Equal("dev", Assert.Single(verdict.OpenNodes).InstanceId);
        // Only the locked vendor stack and the controller's deep knob are reverted. The locked
        // function is left as it is.
        Assert.Equal(["stack", "ctl"], GearChainAudit.RevertTargets(chain).Select(n => n.InstanceId));
        Assert.False(GearChainAudit.Judge([]).Found);
    }

    [Fact]
    public void InterfacePathNotificationsBecomeOneJournalRowPerBurst()
    {
        // Parsing uppercases VID and PID and keeps the instance segment.
        var path = DeviceInterfacePath.TryParse(@"\\?\USB#VID_046d&PID_c52b&MI_00#5&1A2B3C4D&0#{a5dcbf10-6530-11d2-901f-00c04fb951ed}")!;
        var coalescer = new DeviceEventCoalescer();
        // There are three attaches over three seconds and a detach at +3 s. A flush one second
        // after the last notification returns nothing. A flush two seconds after it returns one
        // event per kind, each with its notification count.
        coalescer.Add(DeviceEventKind.Attach, path, Now);
        coalescer.Add(DeviceEventKind.Attach, path, Now.AddSeconds(1.5));
        coalescer.Add(DeviceEventKind.Attach, path, Now.AddSeconds(3));
        coalescer.Add(DeviceEventKind.Detach, path, Now.AddSeconds(3));

        Assert.Empty(coalescer.Flush(Now.AddSeconds(4)));
        var events = coalescer.Flush(Now.AddSeconds(5));
        // The mapper turns the notification count into Value. It builds Note from the bus, the key
        // and the instance joined by backslashes.
        var entry = DeviceJournalMapper.ToEntry(events[0], "");

        Assert.Equal(("USB", "046D", "C52B", "5&1A2B3C4D&0"), (path.Bus, path.Vid, path.Pid, path.Instance));
        Assert.Equal([(DeviceEventKind.Attach, 3), (DeviceEventKind.Detach, 1)], events.Select(e => (e.Kind, e.NotificationCount)));
        Assert.Equal(("device_attach", "VID_046D&PID_C52B", 3.0, @"USB\VID_046D&PID_C52B\5&1A2B3C4D&0"), (entry.Kind, entry.Target, entry.Value, entry.Note));
        Assert.Equal("device_detach", DeviceJournalMapper.ToEntry(events[1], "Receiver").Kind);
        // A path without VID/PID, or without the leading device-path prefix, is rejected.
        Assert.Null(DeviceInterfacePath.TryParse(@"\\?\USB#NOVID#5&1"));
        Assert.Null(DeviceInterfacePath.TryParse("USB#VID_046D&PID_C52B"));
    }

    [Fact]
    public void NamePickSkipsGenericNamesBeforeSelfIntroductions()
    {
        // Blank and generic names are skipped, and the pick is trimmed. Generic names in either
        // language are passed over for the first real name in the second list. When every name is
        // generic, the first one is kept. All-blank input gives null.
        Assert.Equal("G Pro", DeviceNameHeuristics.Pick([" ", "HID-compliant mouse", " G Pro "]));
        Assert.Equal("MX Keys", DeviceNameHeuristics.Pick(["USB 입력 장치"], ["hid 규격 장치", "MX Keys"]));
        Assert.Equal("USB Input Device", DeviceNameHeuristics.Pick(["USB Input Device"], ["USB Device"]));
        Assert.Null(DeviceNameHeuristics.Pick(["", " "]));
    }
}
