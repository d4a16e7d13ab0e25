/*
 * Declares immutable positional records that bundle request inputs (an entry count with a
 * caller-supplied current time, plus a CPU floor, time window, assessment or Korean flag), or a
 * single kind, name or display field set.
 */
namespace JalviVan.Application;

using System;
using JalviVan.Application.Models.Diagnostics;
using JalviVan.Application.Models.Journal;

public sealed record WireAssessReq(long Entries, DateTimeOffset Now, double CpuHighFloor);
/// <summary>
/// Unlike the assess request, the CPU floor here is nullable, so callers may omit it.
/// </summary>
public sealed record WireVerdictFloorReq(
    long Entries, DateTimeOffset Now, double? CpuHighFloor, bool Korean);
public sealed record WireVerdictAssessReq(
    long Entries, DateTimeOffset Now, JournalAssessment Assessment, bool Korean);
/// <summary>
/// The window is a raw tick count, not a TimeSpan.
/// </summary>
public sealed record WireObservedReq(long Entries, DateTimeOffset Now, long WindowTicks);
public sealed record WireLatencyReq(long Entries, DateTimeOffset Now);
public sealed record WireKindReq(string Kind);
public sealed record WireDisplayReq(
    EventSeverity Severity, string Target, int SpreadDays, int Count);
public sealed record WireNameReq(string Name);
