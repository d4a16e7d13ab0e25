/*
 * Scans the USB topology synchronously and returns one report.
 */
using JalviVan.Application.Models.UsbTopology;

namespace JalviVan.Application.Abstractions;

public interface IUsbTopologyService
{
    UsbTopologyReport Scan();
}
