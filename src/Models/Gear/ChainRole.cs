namespace JalviVan.Application.Models.Gear;

public enum ChainRole
{
    /// <summary>
    /// Roles along the chain from a device up to its controller.
    /// </summary>
    Device,     // the node the diagnosis found
    Function,   // composite function in a container
    VendorStack, // vendor driver stack on top of the device
    Hub,        // USB hub the device hangs off
    Controller, // USB host controller or a PCI device
}
