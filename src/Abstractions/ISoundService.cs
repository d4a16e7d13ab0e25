/*
 * Contract for sound diagnosis and device control: two category statuses, a device list,
 * per-device changes that each return a SoundActionResult, opening the sound control panel, and
 * category-wide apply and revert. Per-device calls take different keys: enable, default and volume
 * take a device id, while exclusive mode, enhancement and rename take a registry path.
 */
using JalviVan.Application.Models.Diagnosis;

namespace JalviVan.Application.Abstractions;

public interface ISoundService
{
    Task<CategoryDiagnosisResult> GetSoundStatusAsync(CancellationToken cancellationToken = default);
    Task<CategoryDiagnosisResult> GetSystemSoundsStatusAsync(CancellationToken cancellationToken = default);
    Task<IReadOnlyList<SoundDeviceDetail>> GetSoundDevicesAsync(CancellationToken cancellationToken = default);

    Task<SoundActionResult> SetDeviceEnabledAsync(string deviceId, bool enable, CancellationToken cancellationToken = default);
    Task<SoundActionResult> SetDeviceExclusiveAsync(string regPath, bool enable, CancellationToken cancellationToken = default);
    Task<SoundActionResult> SetDeviceEnhancementAsync(string regPath, bool enable, CancellationToken cancellationToken = default);
    Task<SoundActionResult> SetDefaultDeviceAsync(string deviceId, bool communicationsOnly, CancellationToken cancellationToken = default);
    Task<SoundActionResult> SetDeviceVolumeAsync(string deviceId, int volumePercent, CancellationToken cancellationToken = default);
    Task<SoundActionResult> RenameDeviceAsync(string regPath, string newName, CancellationToken cancellationToken = default);

    Task OpenSoundControlPanelAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Sound and system sounds are separate categories, each with its own status read and its own
    /// apply and revert pair.
    /// </summary>
    Task ApplySoundAsync(CancellationToken cancellationToken = default);
    Task RevertSoundAsync(CancellationToken cancellationToken = default);
    Task ApplySystemSoundsAsync(CancellationToken cancellationToken = default);
    Task RevertSystemSoundsAsync(CancellationToken cancellationToken = default);
}
