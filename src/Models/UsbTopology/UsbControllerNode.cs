namespace JalviVan.Application.Models.UsbTopology;

/// <summary>One USB host controller and the tree of ports and devices below it.</summary>
public sealed record UsbControllerNode
{
    /// <summary>The root nodes directly on the controller.</summary>
    public required IReadOnlyList<UsbDeviceNode> Devices { get; init; }

    /// <summary>Connected devices, hubs included, over the whole tree.</summary>
    public int DeviceCount => Walk(Devices).Count(n => !n.IsEmptyPort);

    /// <summary>Empty ports over the whole tree.</summary>
    public int EmptyPortCount => Walk(Devices).Count(n => n.IsEmptyPort);

    private static IEnumerable<UsbDeviceNode> Walk(IReadOnlyList<UsbDeviceNode> nodes) =>
        nodes.SelectMany(n => Walk(n.Children).Prepend(n));
}
