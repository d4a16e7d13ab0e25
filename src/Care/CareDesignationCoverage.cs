using System.Collections.Generic;
using System.Linq;
using JalviVan.Application.Models.Care;
using JalviVan.Domain;

namespace JalviVan.Application.Care;

/// <summary>
/// Compares designated Care programs with the applied session entries.
/// </summary>
public static class CareDesignationCoverage
{
    /// <summary>
    /// Designated names that have no match among the applied entries.
    /// </summary>
    /// <param name="designated">Designated program names (exe names).</param>
    /// <param name="applied">Applied program entries.</param>
    public static IReadOnlyList<string> UnseenNames(
        IEnumerable<CareAppEntry> designated,
        IReadOnlyList<CareSessionEntry> applied) => OwlBridge.Current.CareUnseenNames(designated as IReadOnlyList<CareAppEntry> ?? designated.ToList(), applied);
}
