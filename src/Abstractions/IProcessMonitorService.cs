using JalviVan.Application.Models.Monitoring;

namespace JalviVan.Application.Abstractions;

// Read primitives for the Care automation. Sample returns the per-process
// table.
public interface IProcessMonitorService
{
    /// <summary>
    /// Each call takes a fresh reading of the per-process table.
    /// </summary>
    IReadOnlyList<ProcessUsage> Sample();
}
