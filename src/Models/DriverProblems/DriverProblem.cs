namespace JalviVan.Application.Models.DriverProblems;

/// <summary>
/// 드라이버 문제가 감지된 장치 1건. 문제 라벨 없이 숫자 코드(ProblemCode)만 담는다.
/// </summary>
public sealed record DriverProblem
{
    /// <summary>장치 이름(Windows 보고 문자열).</summary>
    public required string Name { get; init; }

    /// <summary>장치 분류(예: USB, System, PCI bus).</summary>
    public required string DeviceClass { get; init; }

    /// <summary>ConfigManager 문제 코드(0 = 문제 없음).</summary>
    public required int ProblemCode { get; init; }

    /// <summary>장치 인스턴스 경로(원문).</summary>
    public required string InstanceId { get; init; }
}
