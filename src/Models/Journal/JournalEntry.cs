using System;
using System.Text.Json.Serialization;

namespace JalviVan.Application.Models.Journal;

/// <summary>
/// One tuning-evidence event (Ko-primary journal). A single JSONL line; the C/T/S markers live only
/// in the display text; data files never carry markers.
/// </summary>
public sealed record JournalEntry
{
    /// <summary>Occurrence time.</summary>
    [JsonPropertyName("t")]
    public DateTimeOffset Timestamp { get; init; }

    /// <summary>Catalog key (e.g. <c>audit_take_fail</c>), never a display label.</summary>
    [JsonPropertyName("kind")]
    public string Kind { get; init; } = string.Empty;

    /// <summary>Target identity — fixed key token, stable rename-log name, not translated.</summary>
    [JsonPropertyName("target")]
    public string? Target { get; init; }

    /// <summary>Kind-specific numeric (startup ms / reading count / RSS bytes).</summary>
    [JsonPropertyName("value")]
    public double Value { get; init; }

    /// <summary>Single-line detail, no internal newlines.</summary>
    [JsonPropertyName("note")]
    public string? Note { get; init; }
}
