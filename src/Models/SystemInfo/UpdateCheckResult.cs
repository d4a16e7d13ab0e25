namespace JalviVan.Application.Models.SystemInfo;

/// <summary>
/// 公告／版本檢查結果。
/// </summary>
public sealed record UpdateCheckResult(
    string CurrentVersion,
    string LatestVersion,
    bool IsLatest,
    string DownloadPageUrl,
    string Notice,
    string NoticeEn,
    string? SpeedTestBase = null,
    string? SpeedTestDownPath = null,
    string? SpeedTestUpPath = null);
