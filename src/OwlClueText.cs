/*
 * Declares immutable positional records that bundle inputs for clue, briefing, startup and gear
 * recap requests; most of them carry a Korean flag next to their data.
 */
using JalviVan.Application.Models.Journal;

namespace JalviVan.Application;

public sealed record WireClueModuleReq(string AppName, List<string> Notes, bool Korean);

public sealed record WireClueNotesReq(List<string> Notes, bool Korean);

public sealed record WireClueTdrReq(
    List<string> Notes, List<string> DiscreteGpuNames, bool Korean);

public sealed record WireClueFromNoteReq(string Note, string Prefix);

public sealed record WireBriefingReq(
    long Entries, DateTimeOffset InstalledAt, DateTimeOffset Now, bool Korean);

public sealed record WireStartupReq(OwlProbe Saved, OwlProbe Current);

/// <summary>
/// Record equality compares the List members by reference, so two requests holding equal contents
/// in different list instances are not equal.
/// </summary>
public sealed record WireGearRecapReq(
    long Recent,
    List<JalviVan.Application.Models.Gear.GearEntry> Gear,
    List<KeyValuePair<string, int>> HubDepths,
    bool Korean);
