namespace JalviVan.Application.Models.Care;

public enum ProcessPriorityClass
{
    Unknown,
    Idle,
    BelowNormal,
    Normal,
    AboveNormal,
    High,
    RealTime,
}

/// <summary>
/// EcoQoS power throttling state as read from or written to one process.
/// </summary>
public enum EcoQosState
{
    // No state has been read or written.
    Unknown,

    // The process is under Windows's own power throttling.
    SystemManaged,

    Enabled,

    ForcedOff,
}
