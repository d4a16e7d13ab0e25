namespace JalviVan.Application.Models.Journal;

using JalviVan.Application.Models.Journal;

/// <summary>
/// 분석 목록(<see cref="JournalSummaryItem"/>) 산출의 Core 어댑터 — 로직은 OwlBridge 너머의 Core에 있고,
/// 이 클래스는 기존 호출부를 위해 같은 산출을 넘겨 받는다.
/// </summary>
public static class JournalAggregator
{
    /// <summary>
    /// A list is passed through as is; any other sequence is materialized once first.
    /// </summary>
    public static IReadOnlyList<JournalSummaryItem> Summarize(IEnumerable<JournalEntry> entries)
        => OwlBridge.Current.Summarize(entries as IReadOnlyList<JournalEntry> ?? entries.ToList());
}
