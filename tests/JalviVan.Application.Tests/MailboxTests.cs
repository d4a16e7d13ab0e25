/*
 * Tests the mailbox helpers that handle data from the other side. They cover text and file-name
 * sanitizing, an extension allow-list, image detection from leading bytes, merging the server
 * thread with the local outbox, and counting unread replies. They also cover attachment grid
 * columns, sanity checks on server-sent limits, and cleaning of the environment record. Each test
 * drives a static helper or record directly, with no I/O.
 */
using JalviVan.Application.Models.Mailbox;

namespace JalviVan.Application.Tests;

public sealed class MailboxTests
{
    [Fact]
    public void PeerTextAndFileNamesAreMadeSafe()
    {
        // U+202E, U+200B and the bell character are removed and CRLF becomes LF. Tab and LF
        // survive.
        Assert.Equal("hi\nthere\tok", MailboxText.Sanitize("h\u202Ei\r\nthe\u200Bre\tok\u0007"));
        Assert.Equal("abc", MailboxText.Sanitize("abcdef", maxLength: 3));
        // Directory parts are dropped and '?' becomes '_'. A name made only of dots and spaces
        // falls back to "file", and trailing dots and spaces are trimmed.
        Assert.Equal("evil_.exe", MailboxText.SanitizeFileName(@"..\..\evil?.exe"));
        Assert.Equal("file", MailboxText.SanitizeFileName(" ... "));
        Assert.Equal("report", MailboxText.SanitizeFileName("report . "));
        // A 130-character stem plus ".jpeg" clips to 115 characters plus ".jpeg", 120 in all, so
        // the extension is kept while the stem is shortened.
        Assert.Equal(new string('a', 115) + ".jpeg", MailboxText.SanitizeFileName(new string('a', 130) + ".jpeg"));
        // The allow-list ignores extension case. An executable and a name ending in a bare dot are
        // both refused.
        Assert.True(MailboxText.IsAllowedFileName("shot.PNG"));
        Assert.False(MailboxText.IsAllowedFileName("setup.exe"));
        Assert.False(MailboxText.IsAllowedFileName("archive."));
    }

    /// <summary>
    /// A RIFF header passes only with WEBP in bytes 8 to 11. A three-byte input fails even though
    /// it begins like the second case, so short input is refused.
    /// </summary>
    [Theory]
    [InlineData(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 0 }, true)]
    [InlineData(new byte[] { 0xFF, 0xD8, 0xFF, 0, 0, 0, 0, 0, 0, 0, 0, 0 }, true)]
    [InlineData(new byte[] { (byte)'R', (byte)'I', (byte)'F', (byte)'F', 0, 0, 0, 0, (byte)'W', (byte)'E', (byte)'B', (byte)'P' }, true)]
    [InlineData(new byte[] { (byte)'R', (byte)'I', (byte)'F', (byte)'F', 0, 0, 0, 0, (byte)'W', (byte)'A', (byte)'V', (byte)'E' }, false)]
    [InlineData(new byte[] { 0xFF, 0xD8, 0xFF }, false)]
    public void ImageIsJudgedByItsMagicBytes(byte[] bytes, bool image) => Assert.Equal(image, MailboxImageFormat.LooksLikeImage(bytes));

    [Fact]
    public void ThreadMergeDropsAcknowledgedOutboxCopiesAndCountsUnread()
    {
        var t = new DateTime(2026, 5, 1, 9, 0, 0, DateTimeKind.Utc);
        var sent = new MailboxMessage("s1", "c1", MailboxDirection.FromUser, "hello", t, MailboxSendStatus.Sent);
        var reply = new MailboxMessage("s2", "", MailboxDirection.FromCalnevia, "hi", t.AddMinutes(5), MailboxSendStatus.Sent);
        // pending has no server id yet, and reply has no client id.
        var pending = new MailboxMessage("", "c2", MailboxDirection.FromUser, "more", t.AddMinutes(1), MailboxSendStatus.Sent);

        // The outbox copy of sent carries c1, which the server list already holds, so it is
        // dropped. The rest come out in time order: sent at 9:00, pending at 9:01, reply at 9:05.
        var merged = MailboxThread.Merge([reply, sent], [sent with { Id = "" }, pending]);

        Assert.Equal(["c1", "c2", ""], merged.Select(m => m.ClientMsgId));
        // With the read mark at 9:02, only the 9:05 reply is unread. With the mark at 9:05 it
        // counts as read, so a message stamped exactly at the mark is not unread.
        Assert.Equal(1, MailboxThread.CountUnread(merged, t.AddMinutes(2)));
        Assert.Equal(0, MailboxThread.CountUnread(merged, t.AddMinutes(5)));
    }

    [Fact]
    public void AttachmentGridColumns()
    {
        // Zero and one images use one column, two and three fill a single row, four becomes a 2×2
        // grid and five uses three columns.
        Assert.Equal([1, 1, 2, 3, 2, 3], new[] { 0, 1, 2, 3, 4, 5 }.Select(MailboxAttachmentLayout.ColumnsFor));
        Assert.False(MailboxAttachmentLayout.IsGrid(1));
        Assert.True(MailboxAttachmentLayout.IsGrid(2));
    }

    [Fact]
    public void LimitsFromTheServerMustBeSane()
    {
        Assert.True(MailboxLimits.Default.IsSane);
        Assert.False((MailboxLimits.Default with { MaxAttachmentsPerMessage = 0 }).IsSane);
        Assert.False((MailboxLimits.Default with { MinPollSeconds = 90, MaxPollSeconds = 60 }).IsSane);
        // 10L << 20 is 10 MiB (10485760 bytes). This positional set of values is expected to fail
        // the sanity check.
        Assert.False(new MailboxLimits(50, 10L << 20, 5).IsSane);
    }

    [Fact]
    public void EnvironmentFieldsAreSanitizedAndClipped()
    {
        // Text fields lose control and bidi characters and their padding, null becomes empty, and
        // long values are clipped. The bool flag is left as it was.
        var env = new MailboxEnv(" 1.2\u202E ", null, new string('x', 200), "RTX\r\n", true) { Plus = "  " }.Sanitized();

        // The 200-character Cpu is clipped to 120. The bidi mark on AppVersion and the trailing
        // CRLF on Gpu are stripped, and the blank Plus becomes empty.
        Assert.Equal(("1.2", "", 120, "RTX", ""), (env.AppVersion, env.Os, env.Cpu!.Length, env.Gpu, env.Plus));
        Assert.True(env.OwlAwake);
    }
}
