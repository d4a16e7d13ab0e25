namespace JalviVan.Application.Models.Journal;

/// <summary>
/// 코얼레서가 낸 논리 이벤트 — 버스트(짧은 시간 창) 하나가 압축된 결과.
/// SampleInstance는 버스트를 연 첫 알림의 인스턴스다.
/// </summary>
public sealed record DeviceLogicalEvent(
    DeviceEventKind Kind,
    string GroupKey,           // DeviceInterfacePath.GroupKey
    string Bus,                // 버스 이름(대문자 정규화, 모든 버스 지원) — 예: USB·BTHENUM·ROOT(SWD·CDC·WPD도)
    string Vid,                // VID 대문자 정규화 — 예: 046D(Logitech).
    string Pid,                // PID 대문자 정규화 — 예: C52B.
    DateTimeOffset FirstSeen,  // 버스트의 첫 알림 시각
    int NotificationCount,     // 버스트 안 알림 건수
    string SampleInstance);    // 버스트에서 관찰된 대표 인스턴스
