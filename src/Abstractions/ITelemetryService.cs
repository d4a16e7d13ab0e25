/*
 * Starts and stops telemetry, with a separate switch to enable it.
 */
namespace JalviVan.Application.Abstractions;

public interface ITelemetryService
{
    void Start();
    void Stop();
    void SetEnabled(bool enabled);
}
