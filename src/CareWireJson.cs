/*
 * Declares five immutable positional records that bundle process states, setting maps, ownership
 * lists, entry lists or an error message into single values.
 */
using System.Collections.Generic;
using JalviVan.Application.Care;
using JalviVan.Application.Models.Care;

namespace JalviVan.Application
{
    public sealed record WireRestorePlanReq(CareProcessState Baseline, CareProcessState Applied, CareProcessState CurrentObserved);
    /// <summary>
    /// OptimalInOrder is a list of pairs rather than a dictionary, so it keeps its order and may
    /// repeat keys.
    /// </summary>
    public sealed record WirePowerApplyReq(Dictionary<string, string> Current, List<KeyValuePair<string, string>> OptimalInOrder, List<string> AlreadyOwned);
    public sealed record WirePowerRestoreReq(List<CarePowerOwnership> Owned, Dictionary<string, string> Current);
    public sealed record WireUnseenReq(List<CareAppEntry> Designated, List<CareSessionEntry> Applied);
    public sealed record WireError(string Message);
}
