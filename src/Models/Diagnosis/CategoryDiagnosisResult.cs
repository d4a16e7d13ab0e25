using JalviVan.Domain.Enums;

namespace JalviVan.Application.Models.Diagnosis;

/// <summary>
/// Immutable result of evaluating one diagnosis category.
/// Carries enough data for the UI to show a status badge and a short explanation.
/// </summary>
public sealed record CategoryDiagnosisResult(
    DiagnosisCategory Category,
    bool IsOptimal,
    string StatusText,
    string DetailText,
    bool IsSupported = true)
{
    /// <summary>
    /// These init properties are not in the positional constructor, so they stay null unless set in
    /// an initializer.
    /// </summary>
    public string StatusTextEnglish { get; init; }
    public string DetailTextEnglish { get; init; }
}
