namespace JalviVan.Application.Models.Diagnostics;

/// <summary>One detected gap between two consecutive events: when it began and how long it lasted, in µs.</summary>
public sealed record StallGap(DateTimeOffset At, double DurationMicroseconds);
