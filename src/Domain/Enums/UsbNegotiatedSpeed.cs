namespace JalviVan.Domain.Enums;

/// <summary>The speed a USB link negotiated with its port.</summary>
public enum UsbNegotiatedSpeed
{
    Unknown,
    Low,
    Full,
    High,
    USB_3_0,
    USB_3_1,
}
