using JalviVan.Domain.Enums;

namespace JalviVan.Application.Models.Cards;

/// <summary>
/// Encapsulates a UI-safe action for a Windows optimization detail row.
/// </summary>
/// <param name="ActionId">The stable action identifier.</param>
/// <param name="Label">The localized action label.</param>
/// <param name="Kind">The action kind used for styling and grouping.</param>
/// <param name="IsEnabled">Whether the action is currently selectable.</param>
/// <param name="ExecuteAsync">Executes the action when selected.</param>
public sealed record DetailRowActionModel(
    string ActionId,
    string Label,
    DetailRowActionKind Kind,
    bool IsEnabled = true,
    Func<Task>? ExecuteAsync = null);
