namespace JalviVan.Application.Models.Monitoring;

using System.Collections.Generic;

/// <summary>
/// Pure guard for destructive process actions. Prevents Kill from being pointed at the
/// tool itself or at a core Windows process (system-wide instability).
/// </summary>
public static class ProcessKillGuard
{
    // Lowercase, without ".exe". Compared after stripping .exe and case-insensitively.
    private static readonly HashSet<string> CriticalNames = new(StringComparer.OrdinalIgnoreCase)
    {
        "idle", "system", "secure system", "registry", "memory compression",
        "smss", "csrss", "wininit", "winlogon", "services", "lsass", "lsaiso",
    };

    /// <summary>
    /// Self is checked first, so the tool's own pid reports Self even if critical.
    /// </summary>
    public static KillBlock Evaluate(int pid, string processName, int selfPid)
    {
        if (pid == selfPid)
            return KillBlock.Self;

        // Pids 0 and 4 are blocked regardless of the reported name.
        if (pid == 0 || pid == 4)
            return KillBlock.WindowsCritical;

        string n = Normalize(processName);
        // An empty or null name is not blocked by name; only the pid checks apply.
        if (n.Length == 0)
            return KillBlock.None;

        return CriticalNames.Contains(n) ? KillBlock.WindowsCritical : KillBlock.None;
    }

    private static string Normalize(string processName)
    {
        // Trim; if it ends with ".exe" (case-insensitive), strip the last 4 characters.
        string n = processName?.Trim() ?? string.Empty;
        // "lsass.EXE " becomes "lsass"; only one ".exe" suffix is removed.
        return n.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) ? n[..^4] : n;
    }
}
