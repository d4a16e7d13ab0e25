namespace JalviVan.Domain.Enums;

/// <summary>What kind of device a USB tree node is.</summary>
public enum UsbDeviceCategory
{
    Unknown,
    Hub,
    Input,
    Audio,
    Video,
    Storage,
    Network,
    Other,
}
