namespace JalviVan.Application.Models.Care;

/// <summary>Множества путей и имён важных и менее важных приложений.</summary>
public sealed record CareDesignations(
    IReadOnlySet<string> ImportantPaths,
    IReadOnlySet<string> ImportantNames,
    IReadOnlySet<string> LessPaths,
    IReadOnlySet<string> LessNames)
{
    /// <summary>
    /// <c>update.exe</c> — общий лаунчер (Squirrel). Его путь не закрепляется за заявкой,
    /// если заявка сопоставляется по другому имени.
    /// </summary>
    private static readonly HashSet<string> HuskLauncherNames = new(StringComparer.OrdinalIgnoreCase)
    {
        "update.exe",
    };
    /// <summary>
    /// Имена хостов и лаунчеров, по которым приложение нельзя опознать: в набор имён они не попадают.
    /// </summary>
    private static readonly HashSet<string> NameIdentityIneligible = new(StringComparer.OrdinalIgnoreCase)
    {
        "update.exe", "cmd.exe", "powershell.exe", "pwsh.exe", "conhost.exe", "java.exe", "javaw.exe",
        "python.exe", "pythonw.exe", "node.exe", "dotnet.exe", "wscript.exe", "cscript.exe", "rundll32.exe", "msedgewebview2.exe",
    };

    /// <summary>Собирает множества путей и имён из заявок обоих режимов.</summary>
    public static CareDesignations From(IEnumerable<CareAppEntry> important, IEnumerable<CareAppEntry> lessImportant)
    {
        var importantPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        var importantNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        // Each tier gets its own sets, so one entry may sit in both important and less important
        // sets; nothing here resolves that overlap.
        Fill(important, importantPaths, importantNames);
        var lessPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        var lessNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        Fill(lessImportant, lessPaths, lessNames);
        return new CareDesignations(importantPaths, importantNames, lessPaths, lessNames);
    }

    /// <summary>Раскладывает заявки по множествам путей и имён.</summary>
    private static void Fill(IEnumerable<CareAppEntry> entries, HashSet<string> paths, HashSet<string> names)
    {
        // Duplicates are absorbed by the case-insensitive sets; an empty list yields empty sets.
        foreach (var e in entries)
        {
            // Lowercased so the launcher check and the comparison with the match name agree on
            // case; e.g. "C:\App\Update.exe" gives "update.exe".
            var file    = Path.GetFileName(e.Path).Trim().ToLowerInvariant();
            // A host name is kept out of the name set but the entry's path still goes into the
            // path set, so such an app is recognized by path only.
            var matched = e.EffectiveMatchName;

            // Путь лаунчера не добавляется, если заявка сопоставляется по другому имени.
            if (!(HuskLauncherNames.Contains(file) && matched != file))
                paths.Add(e.Path);

            // Имена хостов и лаунчеров в набор имён не попадают.
            if (!NameIdentityIneligible.Contains(matched))
                names.Add(matched);
        }
    }
}
