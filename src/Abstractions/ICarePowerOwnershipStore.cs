using JalviVan.Application.Care;

namespace JalviVan.Application.Abstractions;

/// <summary>The persisted ledger of power settings Care changed, handed in by the app.</summary>
public interface ICarePowerOwnershipStore
{
    IReadOnlyList<CarePowerOwnership> Load();
    void Save(IReadOnlyList<CarePowerOwnership> owned);
    void Clear();
}
