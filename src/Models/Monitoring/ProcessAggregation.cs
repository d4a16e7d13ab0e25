/*
 * Merges per-process usage samples into display groups. Processes flagged as apps are collapsed by
 * image path, compared case-insensitively, and their CPU, working set, thread and handle counts
 * are summed. Every other process becomes its own single-member group. App groups come first in
 * the result, followed by the remaining processes in sample order.
 */
namespace JalviVan.Application.Models.Monitoring;

public sealed record ProcessGroup(
    string Name,
    double CpuPercent,
    long WorkingSetBytes,
    IReadOnlyList<int> Pids,
    bool IsApp,
    bool IsSystem,
    string? ImagePath,
    int ThreadCount = 0,
    int HandleCount = 0);

public static class ProcessAggregation
{
    public static List<ProcessGroup> Aggregate(IReadOnlyList<ProcessUsage> sample)
    {
        // Any process that shares an app's image path joins that app's group, even if it is not
        // flagged as an app itself.
        var appPaths = sample
            .Where(p => p.IsApp && !string.IsNullOrEmpty(p.ImagePath))
            .Select(p => p.ImagePath!)
            .ToHashSet(StringComparer.OrdinalIgnoreCase);

        var result = new List<ProcessGroup>();

        var byPath = sample
            .Where(p => p.ImagePath is not null && appPaths.Contains(p.ImagePath))
            .GroupBy(p => p.ImagePath!, StringComparer.OrdinalIgnoreCase);

        foreach (var group in byPath)
        {
            // Sorting by Pid means the lowest Pid supplies the group's Name and ImagePath; for
            // example, Pids 900 and 120 give Pids [120, 900].
            var members = group.OrderBy(p => p.Pid).ToList();
            result.Add(new ProcessGroup(
                Name: members[0].Name,
                CpuPercent: members.Sum(p => p.CpuPercent),
                WorkingSetBytes: members.Sum(p => p.WorkingSetBytes),
                Pids: members.Select(p => p.Pid).ToList(),
                IsApp: true,
                IsSystem: false,
                ImagePath: members[0].ImagePath,
                ThreadCount: members.Sum(p => p.ThreadCount),
                HandleCount: members.Sum(p => p.HandleCount)));
        }

        foreach (var p in sample.Where(p => p.ImagePath is null || !appPaths.Contains(p.ImagePath)))
        {
            result.Add(new ProcessGroup(
                Name: p.Name,
                CpuPercent: p.CpuPercent,
                WorkingSetBytes: p.WorkingSetBytes,
                Pids: new[] { p.Pid },
                IsApp: p.IsApp,
                IsSystem: p.IsSystem,
                ImagePath: p.ImagePath,
                ThreadCount: p.ThreadCount,
                HandleCount: p.HandleCount));
        }

        return result;
    }
}
