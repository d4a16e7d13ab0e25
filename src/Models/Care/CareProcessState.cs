namespace JalviVan.Application.Models.Care;

/// <summary>OS-level state of a process: priority class, thread priority boost switch,
/// EcoQoS state (efficiency mode), and memory (page) priority.</summary>
public readonly record struct CareProcessState(
    ProcessPriorityClass Priority,
    bool BoostEnabled,
    EcoQosState EcoQos = EcoQosState.Unknown,
    int MemoryPriority = 0);
