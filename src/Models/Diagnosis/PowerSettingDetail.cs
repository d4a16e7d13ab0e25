namespace JalviVan.Application.Models.Diagnosis;

/// <summary>
/// Single power setting.
/// </summary>
public sealed record PowerSettingDetail(
    string Key,
    string Label,
    string CurrentValueText,
    string OptimalValueText,
    string DefaultValueText,
    bool IsOptimal,
    bool IsSupported);
