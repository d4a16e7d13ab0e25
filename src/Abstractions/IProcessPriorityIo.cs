using JalviVan.Application.Models.Care;

namespace JalviVan.Application.Abstractions;

// One process's priority state, read and written without terminating it.
public interface IProcessPriorityIo
{
    /// <summary>
    /// Returns null when the process state cannot be read, for example when the process has exited.
    /// </summary>
    CareProcessState? Read(CareProcessId id);

    /// <summary>
    /// Returns false when the write did not take effect.
    /// </summary>
    bool Write(CareProcessId id, CareProcessState state);
}
