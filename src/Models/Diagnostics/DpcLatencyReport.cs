using System;
using System.Collections.Generic;

namespace JalviVan.Application.Models.Diagnostics;

/// <summary>
/// Immutable summary of a single DPC/ISR-latency measurement session,
/// reported to the user to show which driver is causing stalls.
/// </summary>
/// <param name="MeasuredDuration">How long the measurement actually ran.</param>
/// <param name="OverallMaxMicroseconds">The single worst latency spike observed in the whole session, in &#181;s.</param>
/// <param name="OverallAvgMicroseconds">Mean DPC execution time across all events, in &#181;s.</param>
/// <param name="TotalEventCount">Number of DPC execution events sampled.</param>
/// <param name="TopOffenders">The worst-offending drivers/modules, worst first.</param>
/// <param name="AllModules">Every module the session observed, ranked worst first.</param>
/// <param name="Verdict">Overall verdict for the session.</param>
/// <param name="DpcVerdict">Deferred-Procedure-Call latency verdict.</param>
/// <param name="IsrVerdict">Interrupt-Service-Routine latency verdict.</param>
/// <param name="IsrMaxMicroseconds">Worst single ISR latency, in &#181;s.</param>
/// <param name="CoreSummaries">Per-CPU-core breakdown of latency across all sampled events.</param>
/// <param name="IsrModules">ISR-category module stats only, worst first.</param>
/// <param name="HardPageFaultCount">Hard page faults (disk paging) in the session.</param>
/// <param name="PageFaultsByProcess">Hard page faults broken down by process.</param>
/// <param name="StallAnalysis">Stall detection result, or null when no detection ran.</param>
/// <param name="MeasurementFailed">True when the measurement run did not produce a usable reading.</param>
/// <param name="EventsLost">Number of events lost by the trace during the session.</param>
public sealed record DpcLatencyReport(
    TimeSpan MeasuredDuration,
    double OverallMaxMicroseconds,
    double OverallAvgMicroseconds,
    long TotalEventCount,
    IReadOnlyList<ModuleLatencyStat> TopOffenders,
    IReadOnlyList<ModuleLatencyStat> AllModules,
    DpcLatencyVerdict Verdict,
    DpcLatencyVerdict DpcVerdict,
    DpcLatencyVerdict IsrVerdict,
    double IsrMaxMicroseconds,
    IReadOnlyList<CoreLatencySummary> CoreSummaries,
    IReadOnlyList<ModuleLatencyStat> IsrModules,
    long HardPageFaultCount,
    IReadOnlyList<ProcessPageFaultStat> PageFaultsByProcess,
    SystemStallAnalysis? StallAnalysis = null,
    bool MeasurementFailed = false,
    long EventsLost = 0);

/// <summary>
/// One process's hard-page-fault count within a measurement session.
/// </summary>
/// <param name="ProcessName">Image name of the process (e.g. "chrome.exe").</param>
/// <param name="Count">Hard page faults (disk reads) attributed to this process.</param>
public sealed record ProcessPageFaultStat(string ProcessName, long Count);

/// <summary>
/// Per-CPU-core DPC-latency breakdown within a single measurement session.
/// </summary>
/// <param name="CoreIndex">Zero-based CPU core index.</param>
/// <param name="MaxMicroseconds">Worst single DPC latency event on this core, in &#181;s.</param>
/// <param name="AvgMicroseconds">Mean DPC execution time across this core's events, in &#181;s.</param>
/// <param name="EventCount">Number of DPC execution events sampled on this core.</param>
/// <param name="TopModules">This core's worst-offending modules, worst first.</param>
public sealed record CoreLatencySummary(
    int CoreIndex,
    double MaxMicroseconds,
    double AvgMicroseconds,
    long EventCount,
    IReadOnlyList<ModuleLatencyStat> TopModules);

/// <summary>
/// Producer-consumer stall detection result for a single measurement session.
/// </summary>
/// <param name="StallCount">Number of detected gaps.</param>
/// <param name="WorstProbeJitterMicroseconds">Worst gap between two consecutive event timestamps, in &#181;s.</param>
/// <param name="StallVerdict">Gap-based verdict.</param>
/// <param name="AppearsPeriodic">True when the gap pattern suggests periodic rather than one-off behaviour.</param>
/// <param name="Stalls">The detected gaps.</param>
public sealed record SystemStallAnalysis(
    int StallCount,
    double WorstProbeJitterMicroseconds,
    DpcLatencyVerdict StallVerdict,
    bool AppearsPeriodic,
    IReadOnlyList<StallGap> Stalls);
