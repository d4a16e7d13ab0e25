namespace JalviVan.Domain.Enums;

/// <summary>The diagnosis categories the services report on and the cards show.</summary>
public enum DiagnosisCategory
{
    PowerPlan,
    PowerSettings,
    Sound,
    SystemSounds,
    Network,
    UsbPower,
    NvidiaHdAudio,
    NvidiaLowLatency,
    NvidiaPowerManagement,
    ProcessScheduling,
}
