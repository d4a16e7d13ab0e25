/*
 * Contract for the NVIDIA HD audio category: a diagnosis status read plus apply and revert
 * operations, each cancellable.
 */
using JalviVan.Application.Models.Diagnosis;

namespace JalviVan.Application.Abstractions;

public interface INvidiaHdAudioService
{
    Task<CategoryDiagnosisResult> GetStatusAsync(CancellationToken cancellationToken = default);
    Task ApplyAsync(CancellationToken cancellationToken = default);
    Task RevertAsync(CancellationToken cancellationToken = default);
}
