namespace JalviVan.Application.Models.Cards;

/// <summary>
/// Encapsulates one content section shown inside a Windows optimization detail dialog.
/// </summary>
/// <param name="SectionId">The stable section identifier.</param>
/// <param name="Title">The localized section title.</param>
/// <param name="Rows">The ordered section rows.</param>
public sealed record DetailSectionModel(
    string SectionId,
    string Title,
    IReadOnlyList<DetailRowModel> Rows);
