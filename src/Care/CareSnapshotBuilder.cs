/*
 * Both Build overloads end in a single bridge call. The path-only overload first wraps its two
 * path sets into designations with empty name sets. The designations overload then passes
 * everything on, handing over the samples as a list.
 */
using JalviVan.Application.Models.Care;

namespace JalviVan.Application.Care;

/// <summary>
/// Turns a raw process sample into the Care snapshot contract; the decisions
/// are delegated to <c>OwlBridge.Current</c>.
/// </summary>
public static class CareSnapshotBuilder
{
    /// <summary>
    /// Whether <paramref name="name"/> is on the shell-critical allowlist.
    /// </summary>
    public static bool IsShellCritical(string name) =>
        OwlBridge.Current.IsShellCritical(name);

    /// <summary>
    /// This is the shared, never-mutated set that fills the name halves of designations built from
    /// paths alone.
    /// </summary>
    private static readonly IReadOnlySet<string> EmptyNames = new HashSet<string>();

    /// <summary>
    /// This overload is for callers that designate only by path; exempt names and P-core figures
    /// are passed on unchanged.
    /// </summary>
    public static CareSnapshot Build(
        DateTimeOffset now,
        bool sessionActive,
        int physicalCoreCount,
        double poolLoadPercent,
        int poolCoreCount,
        IReadOnlyCollection<CareProcessSample> processes,
        IReadOnlySet<string> importantPaths,
        IReadOnlySet<string> lessImportantPaths,
        IReadOnlySet<string>? exemptNames = null,
        double? pCoreLoadPercent = null,
        int? pCoreCount = null) =>
        Build(now, sessionActive, physicalCoreCount, poolLoadPercent, poolCoreCount,
            processes,
            new CareDesignations(importantPaths, EmptyNames, lessImportantPaths, EmptyNames),
            exemptNames, pCoreLoadPercent, pCoreCount);

    /// <summary>
    /// A collection that already is a read-only list is reused as is; any other collection is
    /// copied with ToList.
    /// </summary>
    public static CareSnapshot Build(
        DateTimeOffset now,
        bool sessionActive,
        int physicalCoreCount,
        double poolLoadPercent,
        int poolCoreCount,
        IReadOnlyCollection<CareProcessSample> processes,
        CareDesignations designations,
        IReadOnlySet<string>? exemptNames = null,
        double? pCoreLoadPercent = null,
        int? pCoreCount = null) =>
        OwlBridge.Current.BuildCareSnapshot(
            now, sessionActive, physicalCoreCount, poolLoadPercent, poolCoreCount,
            processes as IReadOnlyList<CareProcessSample> ?? processes.ToList(),
            designations, exemptNames, pCoreLoadPercent, pCoreCount);
}
