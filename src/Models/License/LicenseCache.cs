using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace JalviVan.Application.Models.License;

/// <summary>
/// Persisted shape of the activated license cache.
/// </summary>
public sealed record LicenseCache
{
    /// <summary>Retained access tokens.</summary>
    [JsonPropertyName("tokens")]
    public IReadOnlyList<string> Tokens { get; init; } = System.Array.Empty<string>();

    /// <summary>Last known timestamp recorded in the cache.</summary>
    [JsonPropertyName("last_known_time")]
    public DateTimeOffset? LastKnownTime { get; init; }

    /// <summary>Registered license key.</summary>
    [JsonPropertyName("registered_key")]
    public string? RegisteredKey { get; init; }

    [JsonPropertyName("activated_key")]
    public string? ActivatedKey { get; init; }
}

/// <summary>Bilingual (Korean/English) message returned by the license server.</summary>
public sealed record LicenseServerMessage(string? Ko, string? En)
{
    public const int MaxLength = 300;

    /// <summary>Language-aware pick: the requested language first, the other as a fallback.</summary>
    public string? For(string? language)
    {
        // A null language, or any tag not starting with "en", prefers Korean. For example, "en-US"
        // and "EN" both prefer English.
        var preferEnglish = language != null && language.StartsWith("en", System.StringComparison.OrdinalIgnoreCase);
        // If the preferred text is null or blank, the other language is used. Null is returned
        // only when both are null or blank.
        var raw = preferEnglish
            ? (string.IsNullOrWhiteSpace(En) ? Ko : En)
            : (string.IsNullOrWhiteSpace(Ko) ? En : Ko);
        return Tidy(raw);
    }

    private static string? Tidy(string? raw)
    {
        // A blank message returns null instead of an empty string, so callers can test for null
        // alone.
        if (string.IsNullOrWhiteSpace(raw)) return null;
        // Any run of whitespace, including newlines and tabs, collapses into a single space, and
        // leading and trailing whitespace is removed.
        var cleaned = string.Join(' ', raw.Split((char[]?)null, System.StringSplitOptions.RemoveEmptyEntries));
        // A truncated message is MaxLength characters plus the ellipsis, so at most 301
        // characters.
        return cleaned.Length <= MaxLength ? cleaned : cleaned[..MaxLength] + "…";
    }
}

/// <summary>Outcome of an activation/license operation carrying the server message.</summary>
public sealed record LicenseActionResult(
    LicenseClientStatus Status,
    LicenseServerMessage? ServerMessage = null);
