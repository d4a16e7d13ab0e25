/*
 * Holds one process's top GPU engine load, engine type, and dedicated VRAM.
 */
namespace JalviVan.Application.Models.Monitoring;

public sealed record GpuProcessUsage(int Pid, double MaxEnginePercent, string TopEngineType, long DedicatedVramBytes);
