namespace JalviVan.Application;

/// <summary>The process-wide owl logic backend — null until Install() is called.</summary>
public static class OwlBridge
{
    /// <summary>The installed owl logic backend; throws when nothing has been installed.</summary>
    public static IOwlLogic Current =>
        _current ?? throw new InvalidOperationException(
            "Owl brain not installed — OwlBridge.Install() must run at startup.");

    /// <summary>Install a logic backend (startup only — never swap under a running app).</summary>
    public static void Install(IOwlLogic logic) => _current = logic;

    /// <summary>
    /// Not volatile or locked: Install is expected to run once at startup, before any reader.
    /// </summary>
    private static IOwlLogic? _current;
}
