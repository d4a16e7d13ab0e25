/*
 * Immutable record for one node of a USB device tree: each node carries its own descriptor, speed
 * and port data, and nests further nodes through Children.
 */
using JalviVan.Domain.Enums;

namespace JalviVan.Application.Models.UsbTopology;

public sealed record UsbDeviceNode
{
    public required string? Name { get; init; }

    public required UsbDeviceCategory Category { get; init; }

    /// <summary>DeviceClass byte of this device.</summary>
    public required byte DeviceClass { get; init; }

    public bool IsHub { get; init; }

    public int Depth { get; init; }

    public ushort BcdUsb { get; init; }
    public ushort Vid { get; init; }
    public ushort Pid { get; init; }

    public bool SuperSpeedCapable { get; init; }

    /// <summary>
    /// Stays Unknown unless whoever builds the node sets a negotiated speed.
    /// </summary>
    public UsbNegotiatedSpeed NegotiatedSpeed { get; init; } = UsbNegotiatedSpeed.Unknown;

    public int PortNumber { get; init; }

    public string? SerialNumber { get; init; }

    public bool IsEmptyPort { get; init; }

    public int ConnectionProblem { get; init; }

    public int MaxCapableGbps { get; init; }

    /// <summary>
    /// Empty by default, so leaf nodes can leave it out.
    /// </summary>
    public IReadOnlyList<UsbDeviceNode> Children { get; init; } = Array.Empty<UsbDeviceNode>();
}
