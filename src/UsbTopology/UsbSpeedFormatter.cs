using JalviVan.Domain.Enums;

namespace JalviVan.Application.UsbTopology;

/// <summary>Speed labels for the USB tree: the link's current speed and the device's best.</summary>
public static class UsbSpeedFormatter
{
    /// <summary>
    /// The current link and, when known, the best the device can do, e.g. "USB 2.0 (480 Mbps) · 최대 5 Gbps".
    /// The best comes from <paramref name="maxCapableGbps"/>; else a bcdUSB of 3.0 or more gives a guessed 5 Gbps,
    /// shown only on a link below 10 Gbps; otherwise the link stands alone (full- and low-speed devices also report 2.0).
    /// </summary>
    public static string DeviceLabel(ushort bcdUsb, UsbNegotiatedSpeed negotiatedSpeed, int maxCapableGbps)
    {
        var link = negotiatedSpeed switch
        {
            UsbNegotiatedSpeed.Low => "USB 1.1 (1.5 Mbps)",
            UsbNegotiatedSpeed.Full => "USB 1.1 (12 Mbps)",
            UsbNegotiatedSpeed.High => "USB 2.0 (480 Mbps)",
            UsbNegotiatedSpeed.USB_3_0 => "USB 3.0 (5 Gbps)",
            UsbNegotiatedSpeed.USB_3_1 => "USB 3.1 (10 Gbps)",
            _ => bcdUsb > 0 ? $"USB {bcdUsb >> 8}.{(bcdUsb >> 4) & 0xF}" : "USB",
        };
        var best = maxCapableGbps > 0 ? $"{maxCapableGbps} Gbps" : bcdUsb >= 0x300 && negotiatedSpeed < UsbNegotiatedSpeed.USB_3_1 ? "5 Gbps" : null;
        return best is null ? link : $"{link} · 최대 {best}";
    }
}
