using System;
using System.Collections.Generic;
using JalviVan.Domain.Hardware;

namespace JalviVan.Application.Models.Journal;

/// <summary>
/// Risk assessment for the journal: trend over the window for temperature, usage and RAM plus the
/// cross-signal. Pure derivation — no IO, no time source.
/// </summary>
public sealed record JournalAssessment(
    double CpuHighFloor,
    ThermalTrendResult CpuTemp,
    ThermalTrendResult CpuLoad,
    ThermalTrendResult GpuTemp,
    ThermalTrendResult GpuLoad,
    ThermalTrendResult Ram,
    LoadCrossResult Cross,
    ThermalTrendResult CpuIdle,
    ThermalTrendResult GpuIdle,
    bool AmbientLike,
    bool CpuLoadRise,
    bool GpuLoadRise,
    bool AbsoluteTrusted,
    bool CpuHighNow,
    bool RamTightNow,
    bool ThermalUnreadable,
    bool GpuThermalUnreadable)
{
    /// <summary>A max-min rise larger than this is described as a "fairly clear" rise, else "slightly".</summary>
    public const double UsageDelta = 5.0;

    /// <summary>
    /// Delegates to OwlBridge.Current, so every assessment field comes from that bridge; entries,
    /// now and cpuHighFloor pass through unchanged. The caller chooses the CPU-high floor instead
    /// of using a constant here.
    /// </summary>
    public static JournalAssessment Compute(IReadOnlyList<JournalEntry> entries, DateTimeOffset now, double cpuHighFloor)
        => OwlBridge.Current.ComputeAssessment(entries, now, cpuHighFloor);
}
