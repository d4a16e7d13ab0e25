namespace JalviVan.Application.Models.Cards;

/// <summary>
/// Describes a case-level Windows optimization row inside a section.
/// </summary>
/// <param name="RowId">The stable row identifier.</param>
/// <param name="PrimaryText">The primary localized row text.</param>
/// <param name="StatusText">The localized applied/default state text.</param>
/// <param name="IsOptimal">Whether the row already matches the optimal state.</param>
/// <param name="IsSupported">Whether the row is supported on the current Windows environment.</param>
/// <param name="Actions">Applicable actions for this row.</param>
public sealed record DetailRowModel(
    string RowId,
    string PrimaryText,
    string StatusText,
    bool IsOptimal,
    bool IsSupported,
    IReadOnlyList<DetailRowActionModel> Actions);
