/*
 * Exposes the library to native callers through two entry points. Owl_call takes a method id and a
 * UTF-8 JSON request, routes it to the journal, catalog or care code, and hands back a newly
 * allocated JSON reply that the caller must release with owl_free. Loaded entry lists live in a
 * handle table so later calls can name them by number: method 1 stores a list and returns its
 * handle, methods 3 to 9 read it, and method 2 drops it. Failures do not cross the native
 * boundary; they come back as an error reply with return code 1.
 */
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using JalviVan.Application;
using JalviVan.Application.Models.Journal;

namespace JalviVan.OwlVault;

/// <summary>
/// The two exports NativeOwlLogic calls: every request and reply is UTF-8 JSON through <see cref="OwlWireContext"/>.
/// </summary>
public static unsafe class OwlExports
{
    /// <summary>
    /// Source-generated type metadata for every request and reply type, used for all reads and
    /// writes.
    /// </summary>
    private static readonly OwlWireContext C = OwlWireContext.Default;

    /// <summary>Entry lists loaded by method 1, by handle.</summary>
    internal static readonly HandleTable<List<JournalEntry>> Entries = new("entries");

    /// <summary>0 with the reply JSON, or 1 with a <see cref="WireError"/> saying what failed.</summary>
    [UnmanagedCallersOnly(EntryPoint = "owl_call")]
    public static int OwlCall(int method, byte* req, int reqLen, nint* res, int* resLen)
    {
        byte[] reply;
        var rc = 0;
        // The catch turns any exception, including unknown ids, unknown handles and bad JSON, into
        // a WireError reply, since an exception leaving an UnmanagedCallersOnly method would end
        // the process.
        try
        {
            reply = Dispatch(method, new ReadOnlySpan<byte>(req, reqLen));
        }
        catch (Exception e)
        {
            reply = JsonSerializer.SerializeToUtf8Bytes(new WireError(e.Message), C.WireError);
            rc = 1;
        }
        // At least one byte is allocated, so an empty reply still yields a real buffer. The caller
        // owns it and must pass the pointer to owl_free, because it comes from NativeMemory.
        var buffer = (byte*)NativeMemory.Alloc((nuint)Math.Max(1, reply.Length));
        reply.CopyTo(new Span<byte>(buffer, reply.Length));
        *res = (nint)buffer;
        *resLen = reply.Length;
        // A result of 0 means res holds the method's reply, and 1 means it holds the error.
        return rc;
    }

    /// <summary>Frees a buffer that <see cref="OwlCall"/> returned.</summary>
    [UnmanagedCallersOnly(EntryPoint = "owl_free")]
    public static void OwlFree(nint ptr) => NativeMemory.Free((void*)ptr);

    /// <summary>
    /// Each id picks both the request type to parse and the reply type to write. An id with no arm,
    /// such as 28 or anything above 33, throws and comes back as an error reply. Method 1 copies
    /// the posted entries into a new list, with a null list becoming empty.
    /// </summary>
    private static byte[] Dispatch(int method, ReadOnlySpan<byte> req) => method switch
    {
        1 => Reply(Entries.Add(new List<JournalEntry>(Read(req, C.WireEntriesLoadReq).Entries ?? [])), C.Int64),
        2 => Reply(Entries.Remove(Read(req, C.WireHandleReq).Handle), C.Boolean),
        3 => Reply(JournalCore.Assess(Read(req, C.WireAssessReq)), C.JournalAssessment),
        4 => Reply(JournalCore.Verdict(Read(req, C.WireVerdictFloorReq)), C.Verdict),
        5 => Reply(JournalCore.Verdict(Read(req, C.WireVerdictAssessReq)), C.Verdict),
        6 => Reply(JournalCore.CollapseRebootCluster(Entries.Get(Read(req, C.WireHandleReq).Handle)), C.ListJournalEntry),
        7 => Reply(JournalCore.Summarize(Entries.Get(Read(req, C.WireHandleReq).Handle)), C.ListJournalSummaryItem),
        8 => Reply(JournalCore.Observed(Read(req, C.WireObservedReq)), C.Int64),
        9 => Reply(JournalCore.Latency(Read(req, C.WireLatencyReq)), C.LatencyWatchVerdict),
        10 => Reply(KindCatalog.Resolve(Read(req, C.WireKindReq).Kind), C.JournalKindInfo),
        11 => Reply(CatalogCore.Display(Read(req, C.WireDisplayReq)), C.Int32),
        12 => Reply(CatalogCore.IsSystemHost(Read(req, C.WireNameReq).Name), C.Boolean),
        13 => Reply(CatalogCore.Bugcheck(Read(req, C.WireNameReq).Name), C.BugcheckInfo),
        14 => Reply(CatalogCore.CrashModuleLine(Read(req, C.WireClueModuleReq)), C.String),
        15 => Reply(CatalogCore.WheaSourceLine(Read(req, C.WireClueNotesReq)), C.String),
        16 => Reply(CatalogCore.GpuTdrLine(Read(req, C.WireClueTdrReq)), C.String),
        17 => Reply(CatalogCore.IsUnknownApp(Read(req, C.WireNameReq).Name), C.Boolean),
        18 => Reply(CatalogCore.ClueFromNote(Read(req, C.WireClueFromNoteReq)), C.String),
        19 => Reply(CatalogCore.Briefing(Read(req, C.WireBriefingReq)), C.String),
        20 => Reply(CatalogCore.Startup(Read(req, C.WireStartupReq)), C.StartupCheckResult),
        21 => Reply(CatalogCore.GearRecap(Read(req, C.WireGearRecapReq)), C.ListGearRecapRow),
        22 => Reply(CareCore.Snapshot(Read(req, C.WireCareSnapshotReq)), C.CareSnapshot),
        23 => Reply(CareCore.IsShellCritical(Read(req, C.WireNameReq).Name), C.Boolean),
        24 => Reply(CareCore.Gates(Read(req, C.WireCareGatesReq).Snapshot), C.CareGates),
        25 => Reply(CareCore.CreateEngine(Read(req, C.WireEngineCreateReq)), C.Int64),
        26 => Reply(CareCore.Evaluate(Read(req, C.WireEngineEvalReq)), C.ListCareCommand),
        27 => Reply(CareCore.ApplyResult(Read(req, C.WireEngineApplyResultReq)), C.Boolean),
        29 => Reply(CareCore.SuppressionTarget(Read(req, C.WireSuppressReq)), C.NullableCareProcessState),
        30 => Reply(CareCore.RestorePlan(Read(req, C.WireRestorePlanReq)), C.NullableCareProcessState),
        31 => Reply(CareCore.PowerApply(Read(req, C.WirePowerApplyReq)), C.ListCarePowerOwnership),
        32 => Reply(CareCore.PowerRestore(Read(req, C.WirePowerRestoreReq)), C.ListKeyValuePairStringString),
        33 => Reply(CareCore.Unseen(Read(req, C.WireUnseenReq)), C.ListString),
        _ => throw new InvalidOperationException($"unknown method id {method}"),
    };

    /// <summary>
    /// A null JSON body and any JsonException both become an InvalidOperationException naming the
    /// request type, and that message is what the error reply carries.
    /// </summary>
    private static T Read<T>(ReadOnlySpan<byte> req, JsonTypeInfo<T> type)
    {
        try
        {
            return JsonSerializer.Deserialize(req, type) ?? throw new JsonException("the body is null");
        }
        catch (JsonException e)
        {
            throw new InvalidOperationException($"the {typeof(T).Name} request does not parse: {e.Message}");
        }
    }

    private static byte[] Reply<T>(T value, JsonTypeInfo<T> type) => JsonSerializer.SerializeToUtf8Bytes(value, type);
}

/// <summary>Native state by <c>long</c> handle, safe for calls from several threads.</summary>
internal sealed class HandleTable<T>(string what) where T : class
{
    private readonly ConcurrentDictionary<long, T> _items = new();
    private long _next;

    public long Add(T item)
    {
        // Handles start at 1 and only go up, so a removed handle is never handed out again and 0
        // never names an item.
        var handle = Interlocked.Increment(ref _next);
        _items[handle] = item;
        return handle;
    }

    /// <summary>
    /// An unknown or already removed handle throws, which owl_call reports as an error reply.
    /// </summary>
    public T Get(long handle) =>
        _items.TryGetValue(handle, out var item) ? item : throw new InvalidOperationException($"unknown {what} handle {handle}");

    /// <summary>
    /// Returns false for a handle that is not present, so removing twice returns false the second
    /// time rather than throwing.
    /// </summary>
    public bool Remove(long handle) => _items.TryRemove(handle, out _);
}
