/*
 * Steps of a busy capture: WarmUp and four Capture stages, with None for no step.
 */
namespace JalviVan.Application.Models.Journal;

public enum BusyCaptureStep
{
    None,
    WarmUp,
    CaptureBusy,
    CaptureBaseline,
    CapturePressure,
    CaptureGpu,
}
