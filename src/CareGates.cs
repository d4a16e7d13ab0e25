/*
 * A record holding the two boolean care gate results, full and P-core.
 */
namespace JalviVan.Application;

public sealed record CareGates(bool FullGate, bool PCoreGate);
