using System;

namespace JalviVan.Application.Models.Journal;

/// <summary>
/// Pure decision logic for the long-window pressure capture tiers (DEC-337K). No timers,
/// no I/O; the heartbeat drives the policy and acts on the decision.
///
///   Busy           CPU >= 50% OR busiest core >= 80%, sustained 2 min,
///                  hysteresis 40%/70%             — cooldown 30 min
///   RAM pressure   physical 90%, 2 min sustained,
///                  hysteresis 88%                 — cooldown 2 h
///   GPU busy       GPU-Engine max >= 20%, 2 min sustained,
///                  hysteresis 15%                 — cooldown 30 min
///   Baseline       first after 30 min continuous armed uptime, then every
///                  12 h — capped busy-deferral (2 h)
/// </summary>
public sealed class BusyCapturePolicy
{
    public static readonly TimeSpan DefaultSustainFor = TimeSpan.FromMinutes(2);
    /// <summary>Max gap between consecutive samples counted toward the sustain/uptime
    /// accumulators; a larger gap means the sampling loop lagged and those seconds were
    /// never really observed.</summary>
    public static readonly TimeSpan MaxSampleGap = TimeSpan.FromSeconds(30);
    public static readonly TimeSpan DefaultBusyCooldown = TimeSpan.FromMinutes(30);
    public static readonly TimeSpan DefaultFirstBaselineAfter = TimeSpan.FromMinutes(30);
    public static readonly TimeSpan DefaultBaselineEvery = TimeSpan.FromHours(12);
    /// <summary>
    /// The length of one capture, as opposed to the sustain period that triggers it.
    /// </summary>
    public static readonly TimeSpan CaptureWindow = TimeSpan.FromSeconds(60);
    public static readonly TimeSpan DefaultBaselineBusyDeferMax = TimeSpan.FromHours(2);

    /// <summary>Baseline deferral hold (DEF-355K): how long a baseline capture is held back
    /// after busy activity.</summary>
    public static readonly TimeSpan BaselineWakeHold = TimeSpan.FromMinutes(30);

    public static readonly TimeSpan DefaultRamPressureCooldown = TimeSpan.FromHours(2);
    public static readonly TimeSpan DefaultGpuBusyCooldown = TimeSpan.FromMinutes(30);

    /// <summary>
    /// Busy starts at 50% total CPU or 80% on one core and clears only below 40% and 70%. The gap
    /// stops readings near a threshold from toggling the state every sample.
    /// </summary>
    public const double BusyCpuPercent = 50.0;
    public const double BusyMaxCorePercent = 80.0;
    public const double BusyCpuReleasePercent = 40.0;
    public const double BusyMaxCoreReleasePercent = 70.0;

    /// <summary>Physical memory used.</summary>
    public const double RamPressurePercent = 90.0;
    /// <summary>
    /// The 2-point gap between 90% and 88% is narrower than the CPU and GPU gaps; readings between
    /// 88% and 90% keep the current state.
    /// </summary>
    public const double RamPressureReleasePercent = 88.0;

    /// <summary>Max GPU engine utilization percentage.</summary>
    public const double GpuBusyPercent = 20.0;
    /// <summary>
    /// GPU busy starts at 20% and clears below 15%.
    /// </summary>
    public const double GpuBusyReleasePercent = 15.0;

    private readonly TimeSpan _sustainFor;
    private readonly TimeSpan _busyCooldown;
    private readonly TimeSpan _firstBaselineAfter;
    private readonly TimeSpan _baselineEvery;
    private readonly TimeSpan _baselineBusyDeferMax;
    private readonly TimeSpan _ramPressureCooldown;
    private readonly TimeSpan _gpuBusyCooldown;

    /// <summary>
    /// Start time for the continuous armed uptime that the first baseline, after 30 minutes by
    /// default, is measured from.
    /// </summary>
    private DateTimeOffset? _startedAt;
    /// <summary>
    /// Previous sample time. A gap over MaxSampleGap (30 s) means the time in between is not
    /// counted toward sustain or uptime.
    /// </summary>
    private DateTimeOffset? _lastSeen;

    /// <summary>
    /// Set when the busy condition first holds. A capture needs it to stay set for _sustainFor, 2
    /// minutes by default.
    /// </summary>
    private DateTimeOffset? _busySince;
    private string? _busyCause;
    private DateTimeOffset? _ramHighSince;
    private DateTimeOffset? _gpuHighSince;

    private DateTimeOffset? _lastBusyCapture;
    private DateTimeOffset? _lastPressureCapture;
    private DateTimeOffset? _lastGpuCapture;
    private DateTimeOffset? _lastBaselineCapture;

    /// <summary>
    /// A step decided but not yet acted on, with the time it became pending.
    /// </summary>
    private BusyCaptureStep? _pending;
    private DateTimeOffset _pendingSince;
    /// <summary>
    /// MinValue means no hold is active, so any real time is already past it.
    /// </summary>
    private DateTimeOffset _baselineHoldUntil = DateTimeOffset.MinValue;

    public BusyCapturePolicy(
        TimeSpan? sustainFor = null,
        TimeSpan? busyCooldown = null,
        TimeSpan? firstBaselineAfter = null,
        TimeSpan? baselineEvery = null,
        TimeSpan? baselineBusyDeferMax = null,
        TimeSpan? ramPressureCooldown = null,
        TimeSpan? gpuBusyCooldown = null)
    {
        // Each null argument takes its Default* value, so tests can shorten only the timings they
        // care about.
        _sustainFor = sustainFor ?? DefaultSustainFor;
        _busyCooldown = busyCooldown ?? DefaultBusyCooldown;
        _firstBaselineAfter = firstBaselineAfter ?? DefaultFirstBaselineAfter;
        _baselineEvery = baselineEvery ?? DefaultBaselineEvery;
        _baselineBusyDeferMax = baselineBusyDeferMax ?? DefaultBaselineBusyDeferMax;
        _ramPressureCooldown = ramPressureCooldown ?? DefaultRamPressureCooldown;
        _gpuBusyCooldown = gpuBusyCooldown ?? DefaultGpuBusyCooldown;
    }

    /// <summary>"BUSY_CPU", "BUSY_CORE", "RAM_PRESSURE", or "GPU_BUSY" of the last
    /// generated capture, read by the saver service to build NoteTag.</summary>
    public string? LastCaptureNoteTag { get; private set; }

    /// <summary>
    /// Takes one heartbeat sample. Returns <see cref="BusyCaptureStep.WarmUp"/> when a capture is decided, that
    /// capture's step on the first call once <see cref="CaptureWindow"/> has passed, else
    /// <see cref="BusyCaptureStep.None"/>. One capture at a time; when several are due, busy goes first, then RAM
    /// pressure, GPU and the baseline. <paramref name="gpuPercent"/> is null when the GPU engines were not read.
    /// </summary>
    public BusyCaptureStep Observe(DateTimeOffset now, double cpuPercent, double maxCorePercent, double ramPercent, double? gpuPercent)
    {
        // Time across a gap past MaxSampleGap was never observed: uptime and every sustain start over here.
        if (_lastSeen is null || now - _lastSeen > MaxSampleGap)
        {
            _startedAt = now;
            _busySince = _ramHighSince = _gpuHighSince = null;
        }
        _lastSeen = now;

        var wasBusy = _busySince is not null;
        _busySince = Track(_busySince, now,
            cpuPercent >= BusyCpuPercent || maxCorePercent >= BusyMaxCorePercent,
            cpuPercent < BusyCpuReleasePercent && maxCorePercent < BusyMaxCoreReleasePercent);
        if (!wasBusy && _busySince is not null)
            _busyCause = cpuPercent >= BusyCpuPercent ? "BUSY_CPU" : "BUSY_CORE";
        _ramHighSince = Track(_ramHighSince, now, ramPercent >= RamPressurePercent, ramPercent < RamPressureReleasePercent);
        // A null GPU reading neither starts nor clears GPU busy.
        _gpuHighSince = Track(_gpuHighSince, now, gpuPercent >= GpuBusyPercent, gpuPercent < GpuBusyReleasePercent);
        if (_busySince is not null)
            _baselineHoldUntil = now + BaselineWakeHold;

        if (_pending is { } pending)
        {
            if (now - _pendingSince < CaptureWindow)
                return BusyCaptureStep.None;
            _pending = null;
            switch (pending)
            {
                case BusyCaptureStep.CaptureBusy: _lastBusyCapture = now; LastCaptureNoteTag = _busyCause; break;
                case BusyCaptureStep.CapturePressure: _lastPressureCapture = now; LastCaptureNoteTag = "RAM_PRESSURE"; break;
                case BusyCaptureStep.CaptureGpu: _lastGpuCapture = now; LastCaptureNoteTag = "GPU_BUSY"; break;
                default: _lastBaselineCapture = now; LastCaptureNoteTag = null; break;
            }
            return pending;
        }

        var baselineDue = _lastBaselineCapture + _baselineEvery ?? _startedAt!.Value + _firstBaselineAfter;
        var step =
            Due(_busySince, _lastBusyCapture, _busyCooldown, now) ? BusyCaptureStep.CaptureBusy
            : Due(_ramHighSince, _lastPressureCapture, _ramPressureCooldown, now) ? BusyCaptureStep.CapturePressure
            : Due(_gpuHighSince, _lastGpuCapture, _gpuBusyCooldown, now) ? BusyCaptureStep.CaptureGpu
            : now >= baselineDue && (now >= _baselineHoldUntil || now - baselineDue >= _baselineBusyDeferMax)
                ? BusyCaptureStep.CaptureBaseline
                : BusyCaptureStep.None;
        if (step == BusyCaptureStep.None)
            return step;
        _pending = step;
        _pendingSince = now;
        return BusyCaptureStep.WarmUp;
    }

    /// <summary>Hysteresis: a state starts when <paramref name="start"/> holds and clears only when
    /// <paramref name="release"/> does; otherwise it keeps its start time.</summary>
    private static DateTimeOffset? Track(DateTimeOffset? since, DateTimeOffset now, bool start, bool release) =>
        since is null ? (start ? now : null) : (release ? null : since);

    /// <summary>True when a state has held for the sustain time and its tier's cooldown has passed.</summary>
    private bool Due(DateTimeOffset? since, DateTimeOffset? lastCapture, TimeSpan cooldown, DateTimeOffset now) =>
        now - since >= _sustainFor && (lastCapture is null || now - lastCapture >= cooldown);
}
