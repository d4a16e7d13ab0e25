namespace JalviVan.Application.Models.Journal;

using JalviVan.Application.Models.Journal;

/// <summary>
/// 코얼레스된 장치 논리 이벤트를 통합 로그 항목(JournalEntry)으로 바꾼다 — 한 장치 한 줄.
/// Target은 해석된 이름(없으면 그룹 키), Value는 알림 건수, Note는 버스\그룹 키\인스턴스다.
/// </summary>
public static class DeviceJournalMapper
{
    public const string AttachKind = "device_attach";
    public const string DetachKind = "device_detach";

    /// <summary>
    /// Every kind other than Attach becomes a detach. The timestamp is the burst's first
    /// notification. Note looks like "USB\VID_046D&amp;PID_C52B\5&amp;1A2B3C4D&amp;0".
    /// </summary>
    public static JournalEntry ToEntry(DeviceLogicalEvent ev, string resolvedName)
        => new()
        {
            Timestamp = ev.FirstSeen,
            Kind = ev.Kind == DeviceEventKind.Attach ? AttachKind : DetachKind,
            Target = string.IsNullOrWhiteSpace(resolvedName) ? ev.GroupKey : resolvedName,
            Value = ev.NotificationCount,
            Note = $"{ev.Bus}\\{ev.GroupKey}\\{ev.SampleInstance}",
        };
}
