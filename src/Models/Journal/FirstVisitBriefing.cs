namespace JalviVan.Application.Models.Journal;

/// <summary>
/// '보관된 진단 시작' 브리핑 — 설치 이후 기록된 사건을 요약해 브리핑 텍스트를 만든다(korean으로 언어 선택).
/// 로직은 OwlBridge 너머의 Core에 있다. 설치 후 14일 동안만 보인다(ShowFor로 UI가 판정).
/// </summary>
public static class FirstVisitBriefing
{
    /// <summary>
    /// Build does not check ShowFor; callers compare now against installedAt themselves.
    /// </summary>
    public static string Build(
        IReadOnlyList<JournalEntry>? entries,
        DateTimeOffset installedAt,
        DateTimeOffset now,
        bool korean = true)
        => OwlBridge.Current.BuildBriefing(entries, installedAt, now, korean);

    /// <summary>브리핑이 보이는 기간 — 설치 후 14일(그 뒤 UI는 조용해진다).</summary>
    public static readonly TimeSpan ShowFor = TimeSpan.FromDays(14);
}
