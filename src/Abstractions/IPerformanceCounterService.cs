using JalviVan.Application.Models.Monitoring;

namespace JalviVan.Application.Abstractions;

// Reads hardware load counters. LastErrorMessage says why the counters
// could not be opened.
public interface IPerformanceCounterService : IDisposable
{
    /// <summary>
    /// IsReady is false until InitializeAsync has opened the counters; ReadSnapshot should wait
    /// until then.
    /// </summary>
    bool IsReady { get; }
    string LastErrorMessage { get; }

    // Discover the instances and open the counters.
    Task<bool> InitializeAsync(CancellationToken cancellationToken = default);

    // One read of every open counter.
    PerformanceSnapshot ReadSnapshot();
}
