namespace JalviVan.Application.Models.Diagnosis;

/// <summary>
/// Result returned from a sound fix action, with a success flag and a message.
/// </summary>
public sealed record SoundActionResult(bool Success, string Message)
{
    /// <summary>
    /// Always sets Success to true.
    /// </summary>
    public static SoundActionResult Ok(string message) => new(true, message);

    /// <summary>
    /// Only the Success flag differs from Ok.
    /// </summary>
    public static SoundActionResult Fail(string message) => new(false, message);
}
