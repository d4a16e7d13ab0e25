namespace JalviVan.Application.Models.Monitoring;

// Why a process must not be ended by this app.
public enum KillBlock
{
    /// <summary>
    /// None means the process may be ended by this app.
    /// </summary>
    None,
    WindowsCritical,
    Self,
}
