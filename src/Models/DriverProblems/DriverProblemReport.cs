namespace JalviVan.Application.Models.DriverProblems;

/// <summary>
/// 드라이버 문제 스캔 결과.
/// </summary>
public sealed record DriverProblemReport
{
    /// <summary>문제가 감지된 장치 목록.</summary>
    public required IReadOnlyList<DriverProblem> Problems { get; init; }

    /// <summary>문제 유무와 무관하게 스캔한 전체 장치 수.</summary>
    public required int ScannedDeviceCount { get; init; }

    /// <summary>실제 문제 장치 수(<see cref="Problems"/>.Count).</summary>
    public int ProblemCount => Problems.Count;

    /// <summary>메인보드 제조사. 수집 실패 시 빈 값.</summary>
    public string MainboardManufacturer { get; init; } = string.Empty;

    /// <summary>메인보드 제품명. 수집 실패 시 빈 값.</summary>
    public string MainboardProduct { get; init; } = string.Empty;

    /// <summary>스캔을 시도하지 않았거나 완전 미수집 상태(<see cref="ScannedDeviceCount"/> 0, 문제 없음)의 기본값.</summary>
    public static DriverProblemReport Empty => new()
    {
        Problems = [],
        ScannedDeviceCount = 0,
    };
}
