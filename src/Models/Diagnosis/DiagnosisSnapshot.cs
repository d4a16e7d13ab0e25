namespace JalviVan.Application.Models.Diagnosis;

/// <summary>
/// Holds the latest diagnosis results for all categories.
/// </summary>
public sealed record DiagnosisSnapshot(IReadOnlyList<CategoryDiagnosisResult> Results);
