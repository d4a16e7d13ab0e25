namespace JalviVan.Application.Models.SystemInfo;

/// <summary>主板顯示名稱 + 廠商 BIOS 導引 URL（無官方連結則為搜尋連結）。</summary>
public sealed record BiosGuideInfo(
    string Manufacturer,
    string Product,
    string DisplayText,
    string ButtonText,
    string Url,
    bool IsSearchFallback);
