namespace JalviVan.Domain.Enums;

/// <summary>The kinds of action a detail row offers.</summary>
public enum DetailRowActionKind
{
    Apply,
    Revert,
    Toggle,
    Open,
}
