/*
 * Diagnoses USB power state, lists USB devices with their details, applies or reverts the
 * category, and toggles power management for one device named by its instance name.
 */
using JalviVan.Application.Models.Diagnosis;

namespace JalviVan.Application.Abstractions;

public interface IUsbPowerService
{
    Task<CategoryDiagnosisResult> GetStatusAsync(CancellationToken cancellationToken = default);
    Task<IReadOnlyList<UsbDeviceDetail>> GetDeviceDetailsAsync(CancellationToken cancellationToken = default);
    Task ApplyAsync(CancellationToken cancellationToken = default);
    Task RevertAsync(CancellationToken cancellationToken = default);
    Task SetDevicePowerManagementAsync(string instanceName, bool enable, CancellationToken cancellationToken = default);
}
