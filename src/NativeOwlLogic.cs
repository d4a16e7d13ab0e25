/*
 * Implements the owl logic interface by serializing each request to UTF-8 JSON and passing it to
 * the native owl_call export with an integer operation number, then deserializing the JSON reply.
 * Journal entry lists are uploaded once per list instance and referred to afterwards by a native
 * handle. That handle is tracked weakly so it can be released once the list becomes unreachable.
 * Releases are deferred to the start of the next call, because the lease finalizer only queues the
 * handle. Care engines are also native objects, addressed by a handle carried in each request
 * body.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using JalviVan.Application.Care;
using JalviVan.Application.Models.Care;
using JalviVan.Application.Models.Diagnostics;
using JalviVan.Application.Models.Gear;
using JalviVan.Application.Models.Journal;
using JalviVan.Domain.Enums;

namespace JalviVan.Application;

/// <summary>
/// Real <see cref="IOwlLogic"/> — forwards every owl-logic call to the native library
/// (JalviVan.OwlVault) over the owl_call UTF-8 JSON FFI.
/// </summary>
public sealed class NativeOwlLogic : IOwlLogic
{
    /// <summary>
    /// Library name shared by both imports below.
    /// </summary>
    private const string Dll = "JalviVan.OwlVault";

    /// <summary>
    /// Call reads the out buffer as JSON whether the status is zero or not, and hands it to
    /// owl_free afterwards.
    /// </summary>
    [DllImport(Dll)]
    private static extern int owl_call(int method, byte[] req, int reqLen, out nint res, out int resLen);

    /// <summary>
    /// Frees a buffer obtained through owl_call's out pointer.
    /// </summary>
    [DllImport(Dll)]
    private static extern void owl_free(nint ptr);

    // -- lease marshaling detail -------------------------------------------------------

    /// <summary>
    /// Ties a native entries lease's lifetime to the list it belongs to. The <see cref="ConditionalWeakTable{TKey,TValue}"/>
    /// keeps the lease reachable exactly as long as the same list instance is reachable; once it is not,
    /// the finalizer queues its handle for release in the next <see cref="Call{T}"/> round trip.
    /// </summary>
    private sealed class EntriesLease
    {
        /// <summary>
        /// Native identifier returned by load operation 1, set once by the factory in HandleFor.
        /// </summary>
        public long Handle;
        /// <summary>
        /// Runs on the finalizer thread, so it only enqueues; the native release happens later
        /// inside Call on an ordinary thread, which is why the queue is concurrent.
        /// </summary>
        ~EntriesLease() => PendingFree.Enqueue(Handle);
    }

    /// <summary>
    /// Keyed by reference to the caller's list object, not by its contents: two equal lists get two
    /// leases, and one instance keeps its first handle even if its items change later.
    /// </summary>
    private static readonly ConditionalWeakTable<object, EntriesLease> Leases = new();
    /// <summary>
    /// Handles of collected lists, waiting for the next Call to send release operation 2.
    /// </summary>
    private static readonly ConcurrentQueue<long> PendingFree = new();
    /// <summary>
    /// Short alias used by the public methods; Call and HandleFor spell out OwlWireContext.Default.
    /// </summary>
    private static readonly OwlWireContext C = OwlWireContext.Default;

    // -- invoke detail -----------------------------------------------------------------

    /// <summary>
    /// Single owl_call round trip: releases queued leases first, then reads the response
    /// and -- on both the success and the failure path -- frees it in native.
    /// </summary>
    private static unsafe T Call<T>(int method, byte[] req, JsonTypeInfo<T> resType)
    {
        // Drains every queued handle before the real request, so native memory held for dead lists
        // is returned on the next use; with an empty queue the loop does nothing.
        while (PendingFree.TryDequeue(out var handle))
        {
            var release = JsonSerializer.SerializeToUtf8Bytes(new WireHandleReq(handle), OwlWireContext.Default.WireHandleReq);
            // Operation 2 releases one entries lease; the reply buffer is freed here only when the
            // status is zero.
            if (owl_call(2, release, release.Length, out var rp, out var rn) == 0)
                owl_free(rp);
        }
        var rc = owl_call(method, req, req.Length, out var resPtr, out var resLen);
        try
        {
            // Views the native buffer without copying, so the span must be fully deserialized
            // before the finally block frees it.
            var json = new ReadOnlySpan<byte>((void*)resPtr, resLen);
            if (rc != 0)
            {
                // A failed call still returns JSON with an error message, which becomes the
                // exception text; if that JSON deserializes to null, the message part is empty.
                var err = JsonSerializer.Deserialize(json, OwlWireContext.Default.WireError);
                throw new InvalidOperationException($"owl_call({method}) failed: {err?.Message}");
            }
            // The null-forgiving operator assumes the reply is not the JSON literal null; for
            // reference types, such a reply would pass through as null.
            return JsonSerializer.Deserialize(json, resType)!;
        }
        finally
        {
            // Runs after the return value or exception has been built, so the buffer is freed on
            // both paths.
            owl_free(resPtr);
        }
    }

    /// <summary>
    /// Returns the lease handle for this exact list instance, uploading the entries with operation
    /// 1 the first time the instance is seen. For example, passing one list to ComputeAssessment
    /// and then to Summarize uploads it once, and both calls send the same handle.
    /// </summary>
    private static long HandleFor(IReadOnlyList<JournalEntry> entries) => Leases
        .GetValue(entries, static key =>
        {
            // Any IReadOnlyList that is not already a List<JournalEntry> is copied into one,
            // because the load record takes a List.
            var load = JsonSerializer.SerializeToUtf8Bytes(new WireEntriesLoadReq((key as List<JournalEntry>)
                ?? new List<JournalEntry>((IReadOnlyList<JournalEntry>)key)), OwlWireContext.Default.WireEntriesLoadReq);
            // This nested Call also drains pending releases before the load request.
            return new EntriesLease { Handle = Call(1, load, OwlWireContext.Default.Int64) };
        })
        .Handle;

    private static byte[] Req<T>(T value, JsonTypeInfo<T> type) => JsonSerializer.SerializeToUtf8Bytes(value, type);

    // -- assessment ----------------------------------------------------------------

    public JournalAssessment ComputeAssessment(
        IReadOnlyList<JournalEntry> entries, DateTimeOffset now, double cpuHighFloor) =>
        Call(3, Req(new WireAssessReq(HandleFor(entries), now, cpuHighFloor), C.WireAssessReq), C.JournalAssessment);

    // -- verdict, reboot cluster + summary -------------------------------------------

    public JalviVan.Application.Models.Journal.Verdict EvaluateVerdict(
        IReadOnlyList<JournalEntry> entries, DateTimeOffset now, double? cpuHighFloor, bool korean) =>
        Call(4, Req(new WireVerdictFloorReq(HandleFor(entries), now, cpuHighFloor, korean), C.WireVerdictFloorReq), C.Verdict);

    /// <summary>
    /// Overload that sends a precomputed assessment as operation 5 instead of a CPU floor as
    /// operation 4.
    /// </summary>
    public JalviVan.Application.Models.Journal.Verdict EvaluateVerdict(
        IReadOnlyList<JournalEntry> entries, DateTimeOffset now, JournalAssessment assessment, bool korean) =>
        Call(5, Req(new WireVerdictAssessReq(HandleFor(entries), now, assessment, korean), C.WireVerdictAssessReq), C.Verdict);

    /// <summary>
    /// The reply is a freshly deserialized list, not a leased one, so passing it to another method
    /// uploads it under a new lease.
    /// </summary>
    public IReadOnlyList<JournalEntry> CollapseRebootCluster(IReadOnlyList<JournalEntry> entries) =>
        Call(6, Req(new WireHandleReq(HandleFor(entries)), C.WireHandleReq), C.ListJournalEntry);

    public IReadOnlyList<JournalSummaryItem> Summarize(IReadOnlyList<JournalEntry> entries) =>
        Call(7, Req(new WireHandleReq(HandleFor(entries)), C.WireHandleReq), C.ListJournalSummaryItem);

    // -- observed ----------------------------------------------------------------------

    public TimeSpan Observed(IReadOnlyList<JournalEntry> entries, DateTimeOffset now, TimeSpan window) =>
        TimeSpan.FromTicks(Call(8, Req(new WireObservedReq(HandleFor(entries), now, window.Ticks), C.WireObservedReq), C.Int64));

    // -- latency-watch evaluation ------------------------------------------------------

    public LatencyWatchVerdict EvaluateLatency(IReadOnlyList<JournalEntry> entries, DateTimeOffset now) =>
        Call(9, Req(new WireLatencyReq(HandleFor(entries), now), C.WireLatencyReq), C.LatencyWatchVerdict);

    // ================================================================================
    // Entry analysis — per-entry string classification, no entries lease
    // ================================================================================

    public JournalKindInfo ResolveKind(string kind) =>
        Call(10, Req(new WireKindReq(kind), C.WireKindReq), C.JournalKindInfo);

    /// <summary>
    /// The native reply is a plain integer cast to the enum, and C# accepts values outside the
    /// declared members.
    /// </summary>
    public JournalDisplayLevel EvaluateDisplay(EventSeverity catalogSeverity, string target, int spreadDays, int count) =>
        (JournalDisplayLevel)Call(11,
            Req(new WireDisplayReq(catalogSeverity, target, spreadDays, count), C.WireDisplayReq), C.Int32);

    public bool IsSystemHostTarget(string target) =>
        Call(12, Req(new WireNameReq(target), C.WireNameReq), C.Boolean);

    public BugcheckInfo ResolveBugcheck(string stopCode) =>
        Call(13, Req(new WireNameReq(stopCode), C.WireNameReq), C.BugcheckInfo);

    /// <summary>
    /// ToList copies the notes into a List for the wire record.
    /// </summary>
    public string CrashModuleLine(string appName, IReadOnlyList<string> notes, bool korean) =>
        Call(14, Req(new WireClueModuleReq(appName, notes.ToList(), korean), C.WireClueModuleReq), C.String);

    public string WheaSourceLine(IReadOnlyList<string> notes, bool korean) =>
        Call(15, Req(new WireClueNotesReq(notes.ToList(), korean), C.WireClueNotesReq), C.String);

    public string GpuTdrLine(IReadOnlyList<string> notes, IReadOnlyList<string> discreteGpuNames, bool korean) =>
        Call(16,
            Req(new WireClueTdrReq(notes.ToList(), discreteGpuNames.ToList(), korean), C.WireClueTdrReq), C.String);

    public bool IsUnknownAppName(string appName) =>
        Call(17, Req(new WireNameReq(appName), C.WireNameReq), C.Boolean);

    public string ClueFromNote(string note, string prefix) =>
        Call(18, Req(new WireClueFromNoteReq(note, prefix), C.WireClueFromNoteReq), C.String);

    /// <summary>
    /// Entries go by lease handle; the two timestamps and the language flag go by value.
    /// </summary>
    public string BuildBriefing(IReadOnlyList<JournalEntry> entries, DateTimeOffset installedAt, DateTimeOffset now, bool korean) =>
        Call(19, Req(new WireBriefingReq(HandleFor(entries), installedAt, now, korean), C.WireBriefingReq), C.String);

    public StartupCheckResult CompareStartup(OwlProbe saved, OwlProbe current) =>
        Call(20, Req(new WireStartupReq(saved, current), C.WireStartupReq), C.StartupCheckResult);

    /// <summary>
    /// Recent entries are sent by lease handle, while gear and hub depths are sent by value.
    /// </summary>
    public IReadOnlyList<GearRecapRow> GearRecap(
        IReadOnlyList<JournalEntry> recent, IReadOnlyList<GearEntry> gear, IReadOnlyDictionary<string, int>? hubDepths, bool korean)
    {
        // A null hubDepths stays null in the request rather than becoming an empty list.
        var body = new WireGearRecapReq(
            HandleFor(recent), gear.ToList(), hubDepths?.ToList(), korean);
        return Call(21, Req(body, C.WireGearRecapReq), C.ListGearRecapRow);
    }

    // ================================================================================
    // Care: decision calls over the same FFI. The care engine handle rides in the request body.
    // ================================================================================

    public CareSnapshot BuildCareSnapshot(
        DateTimeOffset now, bool sessionActive, int physicalCoreCount,
        double poolLoadPercent, int poolCoreCount, IReadOnlyList<CareProcessSample> processes,
        CareDesignations designations, IReadOnlySet<string>? exemptNames, double? pCoreLoadPercent, int? pCoreCount) =>
        Call(22, Req(new WireCareSnapshotReq(
            now, sessionActive, physicalCoreCount, poolLoadPercent, poolCoreCount, processes.ToList(),
            designations.ImportantPaths.ToList(), designations.ImportantNames.ToList(),
            designations.LessPaths.ToList(), designations.LessNames.ToList(),
            exemptNames?.ToList(), pCoreLoadPercent, pCoreCount), C.WireCareSnapshotReq), C.CareSnapshot);

    /// <summary>
    /// Name-only query that needs no entries lease or engine handle.
    /// </summary>
    public bool IsShellCritical(string name) =>
        Call(23, Req(new WireNameReq(name), C.WireNameReq), C.Boolean);

    /// <summary>
    /// The whole snapshot is serialized into the request; no handle is involved.
    /// </summary>
    public CareGates EvaluateCareGates(CareSnapshot snapshot) =>
        Call(24, Req(new WireCareGatesReq(snapshot), C.WireCareGatesReq), C.CareGates);

    /// <summary>
    /// Operation 25 creates a native engine; null dwell or hold values are sent as null ticks, not
    /// zero. The returned handle is kept by the NativeCareEngine wrapper.
    /// </summary>
    public ICareEngine CreateCareEngine(TimeSpan? armDwell, TimeSpan? restoreDwell, TimeSpan? minHold) =>
        new NativeCareEngine(Call(25, Req(new WireEngineCreateReq(
            armDwell?.Ticks, restoreDwell?.Ticks, minHold?.Ticks), C.WireEngineCreateReq), C.Int64));

    /// <summary>
    /// A JSON null reply deserializes to a null state.
    /// </summary>
    public CareProcessState? SuppressionTarget(CareTier tier, CareProcessState current, bool onAcPower) =>
        Call(29, Req(new WireSuppressReq(tier, current, onAcPower), C.WireSuppressReq), C.NullableCareProcessState);

    /// <summary>
    /// Sends all three states by value; as with SuppressionTarget, a null reply comes back as null.
    /// </summary>
    public CareProcessState? RestorePlan(CareProcessState baseline, CareProcessState applied, CareProcessState currentObserved) =>
        Call(30, Req(new WireRestorePlanReq(baseline, applied, currentObserved), C.WireRestorePlanReq), C.NullableCareProcessState);

    /// <summary>
    /// Current settings are copied into a new Dictionary, and the optimal pairs are sent as a list,
    /// so their order is kept in the request.
    /// </summary>
    public IReadOnlyList<CarePowerOwnership> PlanPowerApply(
        IReadOnlyDictionary<string, string> current,
        IReadOnlyList<KeyValuePair<string, string>> optimalInOrder,
        IReadOnlySet<string> alreadyOwned) =>
        Call(31, Req(new WirePowerApplyReq(
            new Dictionary<string, string>(current),
            optimalInOrder.ToList(),
            alreadyOwned.ToList()), C.WirePowerApplyReq), C.ListCarePowerOwnership);

    /// <summary>
    /// Both inputs are copied into new collections before serialization; the reply is a list of
    /// key-value pairs.
    /// </summary>
    public IReadOnlyList<KeyValuePair<string, string>> PlanPowerRestore(
        IReadOnlyList<CarePowerOwnership> owned,
        IReadOnlyDictionary<string, string> current) =>
        Call(32, Req(new WirePowerRestoreReq(
            owned.ToList(), new Dictionary<string, string>(current)), C.WirePowerRestoreReq), C.ListKeyValuePairStringString);

    /// <summary>
    /// Both lists are copied with ToList and sent by value; the reply is a list of names.
    /// </summary>
    public IReadOnlyList<string> CareUnseenNames(
        IReadOnlyList<CareAppEntry> designated, IReadOnlyList<CareSessionEntry> applied) =>
        Call(33, Req(new WireUnseenReq(designated.ToList(), applied.ToList()), C.WireUnseenReq), C.ListString);

    /// <summary>
    /// Wraps a native engine handle, and each call sends that handle with operation 26 or 27, so
    /// engine state persists natively between Evaluate calls.
    /// </summary>
    private sealed class NativeCareEngine : ICareEngine
    {
        private readonly long _handle;
        public NativeCareEngine(long handle) => _handle = handle;

        /// <summary>
        /// Sends the handle together with the full snapshot; the reply is the list of commands.
        /// </summary>
        public IReadOnlyList<CareCommand> Evaluate(CareSnapshot snapshot) =>
            Call(26, Req(new WireEngineEvalReq(_handle, snapshot), C.WireEngineEvalReq), C.ListCareCommand);

        /// <summary>
        /// The Boolean reply is deserialized and discarded, so only a nonzero status surfaces, as
        /// an exception.
        /// </summary>
        public void OnApplyResult(CareProcessId id, bool applied) =>
            Call(27, Req(new WireEngineApplyResultReq(_handle, id, applied), C.WireEngineApplyResultReq), C.Boolean);
    }
}
