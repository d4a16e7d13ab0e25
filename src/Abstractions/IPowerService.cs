namespace JalviVan.Application.Abstractions;

/// <summary>
/// Power plan and power settings are separate categories, each with its own status, apply and
/// revert. The Care axes members also serve Care as its <see cref="ICarePowerIo"/>.
/// </summary>
public interface IPowerService : ICarePowerIo
{
    Task<Models.Diagnosis.CategoryDiagnosisResult> GetPowerPlanStatusAsync(
        CancellationToken cancellationToken = default);

    Task<Models.Diagnosis.CategoryDiagnosisResult> GetPowerSettingsStatusAsync(
        CancellationToken cancellationToken = default);

    Task<IReadOnlyList<Models.Diagnosis.PowerSettingDetail>> GetPowerSettingDetailsAsync(
        CancellationToken cancellationToken = default);

    Task ApplyPowerPlanAsync(CancellationToken cancellationToken = default);
    Task RevertPowerPlanAsync(CancellationToken cancellationToken = default);
    Task ApplyPowerSettingsAsync(CancellationToken cancellationToken = default);
    Task RevertPowerSettingsAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Applies or reverts only the single setting named by key, leaving the others as they are.
    /// </summary>
    Task ApplyPowerSettingAsync(string key, CancellationToken cancellationToken = default);
    Task RevertPowerSettingAsync(string key, CancellationToken cancellationToken = default);

    // The axes the Care automation manages, as key/value pairs. ReadCareAxesAsync
    // returns the current value per axis key; WriteCareAxisAsync writes one value by key.
    IReadOnlyList<KeyValuePair<string, string>> CareOptimalAxes { get; }

    /// <summary>
    /// Keys come from CareOptimalAxes, such as the CarePowerAxes constants; values are strings for
    /// every axis.
    /// </summary>
    Task<IReadOnlyDictionary<string, string>> ReadCareAxesAsync(
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Returns false when the value could not be written, so Care can record the axis as failed.
    /// </summary>
    Task<bool> WriteCareAxisAsync(
        string key,
        string value,
        CancellationToken cancellationToken = default);

    /// <summary>The Care axes' optimal values, as <see cref="CareOptimalAxes"/>.</summary>
    IReadOnlyList<KeyValuePair<string, string>> ICarePowerIo.Optimal => CareOptimalAxes;

    /// <summary>The current Care axes, as <see cref="ReadCareAxesAsync"/>.</summary>
    Task<IReadOnlyDictionary<string, string>> ICarePowerIo.ReadAsync(CancellationToken cancellationToken) =>
        ReadCareAxesAsync(cancellationToken);

    /// <summary>Writes each request in order through <see cref="WriteCareAxisAsync"/>; the keys that took.</summary>
    async Task<IReadOnlySet<string>> ICarePowerIo.WriteAsync(
        IReadOnlyList<KeyValuePair<string, string>> requests, CancellationToken cancellationToken)
    {
        var written = new HashSet<string>();
        foreach (var (key, value) in requests)
            if (await WriteCareAxisAsync(key, value, cancellationToken))
                written.Add(key);
        return written;
    }
}
