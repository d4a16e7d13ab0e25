namespace JalviVan.Application.Models.Diagnosis;

/// <summary>The GPU driver's power management mode.</summary>
public enum GpuPowerMode
{
    Normal,
    Adaptive,
    OptimalPower,
    PreferMaximumPerformance,
}
