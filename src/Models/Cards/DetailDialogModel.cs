using JalviVan.Domain.Enums;

namespace JalviVan.Application.Models.Cards;

/// <summary>
/// Immutable UI-safe detail dialog model exposed by Application for Windows optimization views.
/// </summary>
/// <param name="Category">The optimization category represented by this dialog.</param>
/// <param name="Title">The dialog title.</param>
/// <param name="Sections">The ordered dialog sections.</param>
/// <param name="ApplyAllLabel">The localized label for the Apply All action.</param>
/// <param name="RevertAllLabel">The localized label for the Revert All action.</param>
/// <param name="CloseLabel">The localized label for the close action.</param>
/// <param name="ShowApplyAll">Whether the dialog exposes an Apply All action.</param>
/// <param name="ShowRevertAll">Whether the dialog exposes a Revert All action.</param>
/// <param name="ApplyAllAsync">The async Apply All handler when available.</param>
/// <param name="RevertAllAsync">The async Revert All handler when available.</param>
/// <param name="ReloadAsync">The async dialog reload callback when available.</param>
public sealed record DetailDialogModel(
    DiagnosisCategory Category,
    string Title,
    IReadOnlyList<DetailSectionModel> Sections,
    string ApplyAllLabel,
    string RevertAllLabel,
    string CloseLabel,
    bool ShowApplyAll,
    bool ShowRevertAll,
    Func<Task>? ApplyAllAsync = null,
    Func<Task>? RevertAllAsync = null,
    Func<Task<DetailDialogModel>>? ReloadAsync = null);
