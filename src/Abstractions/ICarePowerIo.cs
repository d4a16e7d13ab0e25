namespace JalviVan.Application.Abstractions;

/// <summary>Reads and writes the power settings Care manages, handed in by the app.</summary>
public interface ICarePowerIo
{
    /// <summary>The current value of each axis, by key.</summary>
    Task<IReadOnlyDictionary<string, string>> ReadAsync(CancellationToken cancellationToken);

    /// <summary>The optimal value of each axis, in the order they are applied.</summary>
    IReadOnlyList<KeyValuePair<string, string>> Optimal { get; }

    /// <summary>Writes each pair and returns the keys whose write succeeded.</summary>
    Task<IReadOnlySet<string>> WriteAsync(IReadOnlyList<KeyValuePair<string, string>> requests, CancellationToken cancellationToken);
}
