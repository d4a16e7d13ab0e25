/*
 * Unit tests for GearLink's USB speed text and for finding a device in a topology report. A small
 * tree is built in code: one controller and one hub that holds two devices and an empty port. A
 * helper makes each node with a fixed vendor id and a chosen product id, declared USB version,
 * negotiated speed and capability.
 */
using JalviVan.Application.Models.Gear;
using JalviVan.Application.Models.UsbTopology;
using JalviVan.Domain.Enums;

namespace JalviVan.Application.Tests;

public sealed class GearLinkTests
{
    /// <summary>
    /// Vendor 0x046D is fixed. bcd is the declared USB version in binary-coded decimal, so 0x0320
    /// means 3.2.
    /// </summary>
    private static UsbDeviceNode Node(ushort pid, ushort bcd, UsbNegotiatedSpeed speed, bool superSpeed = false, int maxGbps = 0) => new()
    {
        Name = "dev", Category = UsbDeviceCategory.Storage, DeviceClass = 0, Vid = 0x046D, Pid = pid,
        BcdUsb = bcd, NegotiatedSpeed = speed, SuperSpeedCapable = superSpeed, MaxCapableGbps = maxGbps,
    };

    private static UsbTopologyReport Tree() => new()
    {
        Controllers =
        [
            new UsbControllerNode
            {
                Devices =
                [
                    new UsbDeviceNode
                    {
                        // The hub counts toward TotalDeviceCount, so the totals are three devices
                        // and one empty port.
                        Name = "hub", Category = UsbDeviceCategory.Hub, DeviceClass = 9, IsHub = true,
                        Children =
                        [
                            Node(0x0001, 0x0320, UsbNegotiatedSpeed.High, maxGbps: 5) with { Depth = 1 },
                            Node(0x0002, 0x0200, UsbNegotiatedSpeed.High) with { Depth = 1 },
                            new UsbDeviceNode { Name = null, Category = UsbDeviceCategory.Unknown, DeviceClass = 0, IsEmptyPort = true },
                        ],
                    },
                ],
            },
        ],
    };

    [Fact]
    public void StatusSegmentWarnsOfUsb3DeviceOnUsb2LinkElseLabelsSpeed()
    {
        var report = Tree();

        // Find accepts hex ids in either case. Device 0001 is 3.x-capable with a 5 Gbps best, yet
        // it negotiated High speed, so it gets the caution text. Device 0002 is a plain 2.0 device
        // and gets its speed label.
        Assert.Equal(GearLink.SpeedCautionText, GearLink.StatusSegment(GearLink.Find(report, "046D", "0001", null)!));
        Assert.Equal("USB 2.0 (480 Mbps)", GearLink.StatusSegment(GearLink.Find(report, "046d", "0002", null)!));
        Assert.Equal((3, 1), (report.TotalDeviceCount, report.TotalEmptyPortCount));
    }

    [Fact]
    public void SpeedLabelNamesLinkAndBest()
    {
        // The link label follows the negotiated speed. When the speed is Unknown, the declared
        // version is shown without a rate, so 0x0210 gives USB 2.1. The best-speed suffix appears
        // only in the first and third cases.
        Assert.Equal("USB 3.0 (5 Gbps) · 최대 5 Gbps", GearLink.SpeedText(Node(1, 0x0320, UsbNegotiatedSpeed.USB_3_0)));
        Assert.Equal("USB 1.1 (12 Mbps)", GearLink.SpeedText(Node(1, 0x0200, UsbNegotiatedSpeed.Full)));
        Assert.Equal("USB 2.0 (480 Mbps) · 최대 5 Gbps", GearLink.SpeedText(Node(1, 0x0300, UsbNegotiatedSpeed.High, maxGbps: 5)));
        Assert.Equal("USB 3.1 (10 Gbps)", GearLink.SpeedText(Node(1, 0x0310, UsbNegotiatedSpeed.USB_3_1)));
        Assert.Equal("USB 2.1", GearLink.SpeedText(Node(1, 0x0210, UsbNegotiatedSpeed.Unknown)));
    }
}
