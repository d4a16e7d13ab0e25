namespace JalviVan.Application.Care;

/// <summary>
/// Exact names the feed never touches, matched case-insensitively. Per-instance, never static: the feed, its harness and
/// any other host each get their own, and a test's exemption cannot leak into the next.
/// </summary>
public sealed class CareExemptions
{
    private readonly HashSet<string> _exempt = new(StringComparer.OrdinalIgnoreCase);

    public CareExemptions() { }

    public CareExemptions(IEnumerable<string> exemptNames)
    {
        foreach (string n in exemptNames)
            if (!string.IsNullOrWhiteSpace(n)) _exempt.Add(n.Trim());
    }

    public IReadOnlySet<string> ExemptNames => _exempt;

    /// <summary>
    /// The lookup is not trimmed, so a name with stray spaces will not match a stored exemption.
    /// </summary>
    public bool IsExempt(string name) => _exempt.Contains(name);

    public void Exempt(string name) { if (!string.IsNullOrWhiteSpace(name)) _exempt.Add(name.Trim()); }

    public void Release(string name) => _exempt.Remove(name);
}
