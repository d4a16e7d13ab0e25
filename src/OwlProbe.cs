namespace JalviVan.Application;

/// <summary>What the app saw of the machine at one start-up.</summary>
public sealed record OwlProbe(string AppVersion, string OsBuild, string? GpuDriver, string? BiosVersion);

/// <summary>Whether anything changed since the saved probe, and the keys (app, os, gpu_driver, bios) that did.</summary>
public sealed record StartupCheckResult(bool Changed, List<string> ChangedKeys);
