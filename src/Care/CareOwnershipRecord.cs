using JalviVan.Application.Models.Care;

namespace JalviVan.Application.Care;

/// <summary>
/// One persisted ownership record: the process, what its class
/// was when first applied (the restore goal), and what JalviVan set it to.
/// </summary>
public sealed record CareOwnershipRecord(
    CareProcessId Id,
    CareProcessState Baseline,
    CareProcessState Applied);
