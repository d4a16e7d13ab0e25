using JalviVan.Application.Care;

namespace JalviVan.Application.Abstractions;

/// <summary>The persisted ledger of processes Care changed, handed in by the app.</summary>
public interface ICareOwnershipStore
{
    IReadOnlyList<CareOwnershipRecord> Load();
    void Save(IReadOnlyList<CareOwnershipRecord> records);
    void Clear();
}
