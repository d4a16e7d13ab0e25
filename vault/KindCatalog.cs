/*
 * Maps each journal kind key to Korean and English labels, a severity and hover text. Resolve is
 * the one lookup: the verdict uses it for both severity and issue labels, and it is exported as
 * method 10. Keys missing from the table still resolve, as Benign, with a label built from the key
 * itself.
 */
using JalviVan.Application.Models.Diagnostics;
using JalviVan.Application.Models.Journal;

namespace JalviVan.OwlVault;

/// <summary>Method 10: the labels, severity and hovers of every journal kind.</summary>
internal static class KindCatalog
{
    /// <summary>
    /// Keys match exactly and case-sensitively. Sample kinds and device and gear events are Benign.
    /// Bugcheck, unexpected_shutdown and whea_error are Danger, which the verdict counts as
    /// concerns, and the remaining event kinds are Caution, which it counts as watch points.
    /// </summary>
    private static readonly Dictionary<string, JournalKindInfo> Kinds = new()
    {
        ["latency_sample"] = Benign("지연 측정", "Latency sample", "5분 동안 가장 긴 DPC·ISR 지연", "The longest DPC and ISR latency in five minutes"),
        ["thermal_sample"] = Benign("온도·부하 측정", "Thermal sample", "CPU·GPU 온도와 부하, 메모리 사용률", "CPU and GPU temperature and load, memory use"),
        ["device_attach"] = Benign("장치 연결", "Device attached", "장치가 연결됐어요", "A device was plugged in"),
        ["device_detach"] = Benign("장치 분리", "Device detached", "장치가 분리됐어요", "A device was removed"),
        ["gear_relock"] = Benign("장비 절전 다시 잠금", "Gear power relocked", "등록 장비의 절전 설정을 다시 잠갔어요", "The marked gear's power setting was locked again"),
        ["proc_busy_sample"] = Benign("바쁠 때 프로세스", "Busy processes", "CPU가 바쁠 때 많이 쓴 프로세스", "Processes using the CPU while it was busy"),
        ["proc_base_sample"] = Benign("평소 프로세스", "Baseline processes", "평소에 CPU를 쓰는 프로세스", "Processes using the CPU at rest"),
        ["proc_ram_sample"] = Benign("메모리 상위 프로세스", "Top memory processes", "메모리를 많이 쓰는 프로세스", "Processes holding the most memory"),
        ["proc_ram_pressure_sample"] = Benign("메모리 압박 시 프로세스", "Processes under memory pressure", "메모리가 빠듯할 때 많이 쓴 프로세스", "Processes holding memory while it was tight"),
        ["proc_gpu_sample"] = Benign("GPU 상위 프로세스", "Top GPU processes", "GPU를 많이 쓰는 프로세스", "Processes using the GPU most"),
        ["proc_vram_sample"] = Benign("VRAM 상위 프로세스", "Top VRAM processes", "그래픽 메모리를 많이 쓰는 프로세스", "Processes holding the most video memory"),
        ["proc_thread_sample"] = Benign("스레드 많은 프로세스", "Processes with many threads", "스레드가 유난히 많은 프로세스", "Processes with unusually many threads"),
        ["proc_handle_sample"] = Benign("핸들 많은 프로세스", "Processes with many handles", "핸들이 유난히 많은 프로세스", "Processes with unusually many handles"),
        ["proc_ctx_sample"] = Benign("측정 당시 상황", "Capture context", "측정 당시 CPU·메모리·GPU 상태", "CPU, memory and GPU state at the capture"),
        ["audit_take_fail"] = new("장치 점검 실패", "Device audit failed", EventSeverity.Caution,
            "장치 절전 설정을 읽지 못했어요", "The device's power settings could not be read"),
        ["bugcheck"] = new("블루스크린", "Blue screen", EventSeverity.Danger,
            "Windows가 오류로 멈추고 다시 시작했어요", "Windows stopped on an error and restarted"),
        ["unexpected_shutdown"] = new("예기치 않은 종료", "Unexpected shutdown", EventSeverity.Danger,
            "정상 종료 없이 전원이 꺼졌어요", "The PC went off without shutting down"),
        ["whea_error"] = new("하드웨어 오류", "Hardware error", EventSeverity.Danger,
            "CPU·메모리·PCIe 같은 하드웨어가 오류를 보고했어요", "Hardware such as the CPU, memory or PCIe reported an error"),
        ["app_crash"] = new("앱 충돌", "App crash", EventSeverity.Caution,
            "앱이 오류로 종료됐어요", "An app closed on an error"),
        ["app_hang"] = new("앱 응답 없음", "App hang", EventSeverity.Caution,
            "앱이 응답하지 않아 닫혔어요", "An app stopped responding and was closed"),
        ["gpu_tdr"] = new("그래픽 드라이버 재시작", "Graphics driver reset", EventSeverity.Caution,
            "그래픽 드라이버가 멈춰 다시 시작됐어요", "The graphics driver stopped responding and was restarted"),
    };

    /// <summary>
    /// Builds a Benign entry, so only the labels and hovers differ between these kinds.
    /// </summary>
    private static JournalKindInfo Benign(string ko, string en, string hoverKo, string hoverEn) =>
        new(ko, en, EventSeverity.Benign, hoverKo, hoverEn);

    /// <summary>An unknown key falls back to its tail (after the first '_', '_' read as a space) in both labels, Benign.</summary>
    public static JournalKindInfo Resolve(string kind)
    {
        if (Kinds.TryGetValue(kind, out var info)) return info;
        // Example: "fan_stall_alert" gives "stall alert", and a key with no underscore is used
        // whole.
        var cut = kind.IndexOf('_');
        var tail = (cut < 0 ? kind : kind[(cut + 1)..]).Replace('_', ' ');
        // Both labels get the same tail, so an unknown kind reads the same in Korean and English,
        // and being Benign keeps it out of the verdict's issues.
        return new JournalKindInfo(tail, tail, EventSeverity.Benign);
    }
}
