using JalviVan.Application.Models.Care;

namespace JalviVan.Application.Care;

/// <summary>One Care state machine: a tick's commands, and the outcome of each apply.</summary>
public interface ICareEngine
{
    IReadOnlyList<CareCommand> Evaluate(CareSnapshot snapshot);
    void OnApplyResult(CareProcessId id, bool applied);
}
