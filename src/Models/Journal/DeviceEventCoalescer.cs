/*
 * Groups device notifications into bursts keyed by kind and GroupKey, and a burst stays open while
 * each new notification arrives within QuietPeriod of the previous one. Add and Flush share the
 * open bursts and the closed bursts that are waiting to be returned, and Flush drains both in
 * order of first notification.
 */
namespace JalviVan.Application.Models.Journal;

using JalviVan.Application.Models.Journal;

/// <summary>
/// 알림 폭풍을 낮춘다: 같은 (Kind, GroupKey)의 연쇄 알림을 정지 기간(QuietPeriod) 창으로 묶어
/// 논리 이벤트 하나로 낸다. Flush는 현재 시각으로 만료된 버스트를 닫아 돌려준다(준실시간 = Flush 주기).
/// </summary>
public sealed class DeviceEventCoalescer
{
    public static readonly TimeSpan QuietPeriod = TimeSpan.FromSeconds(2);

    private readonly Dictionary<(DeviceEventKind, string), Burst> _open = new();
    private readonly List<Burst> _closed = new();

    public void Add(DeviceEventKind kind, DeviceInterfacePath path, DateTimeOffset now)
    {
        var key = (kind, path.GroupKey);
        // The window slides: notifications at 0s, 1.5s and 3s form one burst with Count 3, because
        // each gap is under two seconds.
        if (_open.TryGetValue(key, out var b) && now - b.LastSeen < QuietPeriod)
        {
            b.Count++;
            b.LastSeen = now;
            return;
        }

        // b is non-null here only when the key's burst has expired, and it is kept until the next
        // Flush.
        if (b != null)
        {
            _closed.Add(b);
        }

        _open[key] = new Burst
        {
            Kind = kind,
            First = path,
            FirstSeen = now,
            LastSeen = now,
            Count = 1,
        };
    }

    public IReadOnlyList<DeviceLogicalEvent> Flush(DateTimeOffset now)
    {
        var closed = new List<Burst>(_closed);
        _closed.Clear();

        foreach (var kv in _open.ToList())
        {
            var (key, b) = kv;
            // With a last notification at 3s, a Flush at 4.9s keeps the burst open and a Flush at
            // 5s closes it.
            if (now - b.LastSeen < QuietPeriod)
            {
                continue;
            }

            closed.Add(b);
            _open.Remove(key);
        }

        // Each event takes its bus, IDs and instance from the first notification of its burst.
        return closed
            .OrderBy(b => b.FirstSeen)
            .Select(b => new DeviceLogicalEvent(
                b.Kind,
                b.First.GroupKey,
                b.First.Bus,
                b.First.Vid,
                b.First.Pid,
                b.FirstSeen,
                b.Count,
                b.First.Instance))
            .ToList();
    }

    private sealed class Burst
    {
        public required DeviceEventKind Kind { get; init; }
        public required DeviceInterfacePath First { get; init; }
        public required DateTimeOffset FirstSeen { get; init; }
        public DateTimeOffset LastSeen { get; set; }
        public int Count { get; set; }
    }
}
