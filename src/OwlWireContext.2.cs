using System.Collections.Generic;
using System.Text.Json.Serialization;
using JalviVan.Application.Models.Journal;

namespace JalviVan.Application;

/// <summary>
/// Source-generated JSON serializer context for the worker's
/// line-delimited protocol. Runs under <c>PublishTrimmed=true</c> where
/// reflection-based serializer metadata gets stripped — every wire DTO
/// and every appservice payload type that the worker reads or writes
/// must be declared here so the source generator emits a typed
/// <c>JsonTypeInfo&lt;T&gt;</c> the runtime can find at AOT time.
///
/// <para>Adding a new command or AppService action means
/// adding its request/response type here too — the generator silently
/// drops types it doesn't see, which would surface as a runtime
/// <c>InvalidOperationException: The JsonTypeInfo for type ... has not
/// been specified through the JsonContextOptions</c> on the very first
/// command that uses it.</para>
/// </summary>
[JsonSourceGenerationOptions(NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals)]

// Wire request and error types.
[JsonSerializable(typeof(WireEntriesLoadReq))]
[JsonSerializable(typeof(WireHandleReq))]
[JsonSerializable(typeof(WireAssessReq))]
[JsonSerializable(typeof(WireVerdictFloorReq))]
[JsonSerializable(typeof(WireVerdictAssessReq))]
[JsonSerializable(typeof(WireObservedReq))]
[JsonSerializable(typeof(WireLatencyReq))]
[JsonSerializable(typeof(WireKindReq))]
[JsonSerializable(typeof(WireDisplayReq))]
[JsonSerializable(typeof(WireNameReq))]
[JsonSerializable(typeof(WireClueModuleReq))]
[JsonSerializable(typeof(WireClueNotesReq))]
[JsonSerializable(typeof(WireClueTdrReq))]
[JsonSerializable(typeof(WireClueFromNoteReq))]
[JsonSerializable(typeof(WireBriefingReq))]
[JsonSerializable(typeof(WireStartupReq))]
[JsonSerializable(typeof(WireGearRecapReq))]
[JsonSerializable(typeof(WireCareSnapshotReq))]
[JsonSerializable(typeof(WireCareGatesReq))]
[JsonSerializable(typeof(WireEngineCreateReq))]
[JsonSerializable(typeof(WireEngineEvalReq))]
[JsonSerializable(typeof(WireEngineApplyResultReq))]
[JsonSerializable(typeof(WireSuppressReq))]
[JsonSerializable(typeof(WireRestorePlanReq))]
[JsonSerializable(typeof(WirePowerApplyReq))]
[JsonSerializable(typeof(WirePowerRestoreReq))]
[JsonSerializable(typeof(WireUnseenReq))]
[JsonSerializable(typeof(WireError))]

// Primitives the wire layer returns directly.
[JsonSerializable(typeof(long))]
[JsonSerializable(typeof(bool))]
[JsonSerializable(typeof(int))]
[JsonSerializable(typeof(string))]

// JournalAppService payloads.
[JsonSerializable(typeof(JournalAssessment))]
[JsonSerializable(typeof(Verdict))]
[JsonSerializable(typeof(List<JournalEntry>))]
[JsonSerializable(typeof(List<JournalSummaryItem>))]
[JsonSerializable(typeof(LatencyWatchVerdict))]
[JsonSerializable(typeof(JournalKindInfo))]
[JsonSerializable(typeof(BugcheckInfo))]
[JsonSerializable(typeof(StartupCheckResult))]

// GearAppService payloads.
[JsonSerializable(typeof(List<JalviVan.Application.Models.Gear.GearRecapRow>))]

// EcoPower payloads.
[JsonSerializable(typeof(JalviVan.Application.Models.Care.CareSnapshot))]
[JsonSerializable(typeof(CareGates))]
[JsonSerializable(typeof(List<JalviVan.Application.Models.Care.CareCommand>))]
[JsonSerializable(typeof(JalviVan.Application.Models.Care.CareProcessState?))]
[JsonSerializable(typeof(List<JalviVan.Application.Care.CarePowerOwnership>))]

// Generic collection types.
[JsonSerializable(typeof(List<KeyValuePair<string, string>>))]
[JsonSerializable(typeof(List<string>))]
public sealed partial class OwlWireContext : JsonSerializerContext;
