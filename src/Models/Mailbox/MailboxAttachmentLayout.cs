namespace JalviVan.Application.Models.Mailbox;

/// <summary>
/// Grid layout numbers for mail attachments. A single attached image gets a
/// "big" tile, while several form a grid: 2 → one row of 2, 4 → 2x2,
/// 5 → 3+2… A lone attachment sizes to its own aspect inside a bounded box;
/// multiple ones share a fixed tile size. Pure math.
/// </summary>
public static class MailboxAttachmentLayout
{
    /// <summary>
    /// Width of the message content column; equals SingleMaxWidth, so a lone image can span the
    /// full column.
    /// </summary>
    public const double ContentWidth = 228;
    public const double Gap = 4;              // between grid cells and around the viewer image
    public const double SingleMaxWidth = 228; // a lone image never outgrows this (then shrinks)
    public const double SingleMaxHeight = 280;

    /// <summary>
    /// Zero and negative counts also get one column, so callers never divide by zero columns. Rows
    /// follow as count / columns rounded up: 5 gives 2 rows.
    /// </summary>
    public static int ColumnsFor(int count) =>
        count is <= 1 ? 1  // a single image rides on its own row (handled by the big tile)
        : count == 2 ? 2   // 2 next to each other
        : count == 4 ? 2   // a 2x2
        : 3;               // otherwise 3 per row (5 → 3+2, 7 → 3+3+1)

    /// <summary>More than one attachment → shown as a grid. Exactly one
    /// → shown big (its own aspect ratio), in a bounded box.</summary>
    public static bool IsGrid(int count) => count > 1;
}
