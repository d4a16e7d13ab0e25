/*
 * Wraps a list of controller nodes and derives its counts from that list each time they are read.
 */
namespace JalviVan.Application.Models.UsbTopology;

public sealed record UsbTopologyReport
{
    public required IReadOnlyList<UsbControllerNode> Controllers { get; init; }

    public int ControllerCount => Controllers.Count;
    public int TotalDeviceCount => Controllers.Sum(c => c.DeviceCount);
    public int TotalEmptyPortCount => Controllers.Sum(c => c.EmptyPortCount);

    /// <summary>
    /// Builds a new report with no controllers on each access, so every count reads zero.
    /// </summary>
    public static UsbTopologyReport Empty => new UsbTopologyReport
    {
        Controllers = Array.Empty<UsbControllerNode>()
    };
}
