using System;
using System.Collections.Generic;
using JalviVan.Application.Models.Care;
using JalviVan.Domain.Enums;

namespace JalviVan.Application;

// Request bodies for the care engine entry points. All are sealed records with
// value equality over their members.

/// <summary>RunCycle request body: snapshot to evaluate plus the policy lists.</summary>
public sealed record WireCareSnapshotReq(
    DateTimeOffset Now,
    bool SessionActive,
    int PhysicalCoreCount,
    double PoolLoadPercent,
    int PoolCoreCount,
    List<CareProcessSample>? Processes,
    List<string>? ImportantPaths,
    List<string>? ImportantNames,
    List<string>? LessPaths,
    List<string>? LessNames,
    List<string>? ExemptNames,
    double? PCoreLoadPercent,
    int? PCoreCount);

/// <summary>Gates request body: snapshot whose world gates are evaluated.</summary>
public sealed record WireCareGatesReq(CareSnapshot Snapshot);

/// <summary>CreateEngine request body: optional knob overrides.</summary>
public sealed record WireEngineCreateReq(long? ArmDwellTicks, long? RestoreDwellTicks, long? MinHoldTicks);

/// <summary>EngineEvaluate request body: the engine handle plus the tick's snapshot.</summary>
public sealed record WireEngineEvalReq(long Engine, CareSnapshot Snapshot);

/// <summary>EngineRecordApplyResult request body: the observed confirmation.</summary>
public sealed record WireEngineApplyResultReq(long Engine, CareProcessId Id, bool Applied);

/// <summary>MayAuthorizeForegroundSuppression request body.</summary>
public sealed record WireSuppressReq(CareTier Tier, CareProcessState Current, bool OnAcPower);
