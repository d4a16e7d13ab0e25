namespace JalviVan.Application.Models.Journal;

/// <summary>
/// 진단 실마리(충돌 모듈·WHEA 소스·GPU TDR 등)를 비고(Note)에서 뽑아 요약 줄로 적는 규칙 —
/// 로직은 OwlBridge 너머의 Core에 있고, 이 파일은 기존 호출부를 위한 어댑터다.
/// </summary>
public static class EventClueRules
{
    /// <summary>
    /// Each member reads OwlBridge.Current anew on every call, so results follow whichever bridge
    /// is current at that moment. Nothing is cached here.
    /// </summary>
    public static string? FromNote(string? note, string prefix)
        => OwlBridge.Current.ClueFromNote(note, prefix);

    public static bool IsUnknownAppName(string? appName)
        => OwlBridge.Current.IsUnknownAppName(appName);

    /// <summary>
    /// korean defaults to true, so callers that omit it get Korean lines.
    /// </summary>
    public static string? CrashModuleLine(
        string? appName,
        IReadOnlyList<string?> notes,
        bool korean = true)
        => OwlBridge.Current.CrashModuleLine(appName, notes, korean);

    public static string? WheaSourceLine(IReadOnlyList<string?> notes, bool korean = true)
        => OwlBridge.Current.WheaSourceLine(notes, korean);

    public static string? GpuTdrLine(
        IReadOnlyList<string?> notes,
        IReadOnlyList<string>? discreteGpuNames,
        bool korean = true)
        => OwlBridge.Current.GpuTdrLine(notes, discreteGpuNames, korean);
}
