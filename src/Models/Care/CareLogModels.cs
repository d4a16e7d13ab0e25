using System.Text.Json.Serialization;
using JalviVan.Domain.Enums;

namespace JalviVan.Application.Models.Care;

/// <summary>Строка care-log'а: одно событие, каждый параметр задаётся только при наличии значения.</summary>
public sealed record CareLogEvent(
    DateTimeOffset Time,
    CareLogEventKind Kind,
    string? Name = null,
    int? Pid = null,
    CareTier? Tier = null,
    double? CpuPercent = null,
    double? PoolLoadPercent = null,
    double? PCoreLoadPercent = null,
    bool? FullGate = null,
    bool? PCoreGate = null,
    CareRestoreReason? Reason = null,
    string? Outcome = null,
    int? Count = null,
    bool? Complete = null,
    DateTimeOffset? EpisodeStart = null,
    double? PeakPoolPercent = null,
    double? PeakPCorePercent = null);

/// <summary>
/// Процесс: pid + время создания.
/// Pid без времени создания — не процесс: номер переиспользуется после смерти владельца.
/// </summary>
public readonly record struct CareProcessId(int Pid, long CreationTimeTicks);
