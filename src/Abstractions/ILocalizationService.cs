namespace JalviVan.Application.Abstractions;

/// <summary>Resolves a text key for the current UI language.</summary>
public interface ILocalizationService
{
    /// <summary>The text for <paramref name="key"/>, or null when the key is unknown.</summary>
    string? Get(string key);
}
