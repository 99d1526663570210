/*
 * xUnit tests that pin down expected results for parsing directory-listing lines, picking a
 * MemTotal value, splitting whitespace-separated fields, and building or splitting slash paths
 * with PathUtil.
 */
using System;
using a;
using AdbControl;
using Quadelio.MawWalkerApp.Utils;
using Xunit;

namespace Quadelio.Tests;

public class ParserTests
{
    [Fact]
    public void ListingLinesBecomeEntriesOfTheirKind()
    {
        var file = af.hz("/sdcard/", "-rw-rw---- 1 root sdcard_rw 2048000 2024-03-05 14:07 my song.mp3");
        // The size column of 2048000 is expected as 2000L, which is 2048000 / 1024, and the
        // filename keeps its inner space.
        Assert.Equal(("/sdcard/", "my song.mp3", RunStyle.File, 2000L), (file.ParentPath, file.Filename, file.Type, file.SizeInKb));
        Assert.Equal(new DateTime(2024, 3, 5, 14, 7, 0), file.LastModifiedTime);
        Assert.Equal(RunStyle.Dir, af.hz("/", "drwxrwx--x 3 root sdcard_rw 4096 2024-03-05 14:07 Download").Type);
        // The ".." line must give RunStyle.Directory, not the RunStyle.Dir of an ordinary folder.
        Assert.Equal(RunStyle.Directory, af.hz("/", "drwxrwx--x 3 root sdcard_rw 4096 2024-03-05 14:07 ..").Type);
        Assert.Equal(RunStyle.文件, af.hz("/", "lrwxrwxrwx 1 root root 21 2024-03-05 14:07 sdcard -> /storage/self/primary").Type);
        // A total line and an error line must give null rather than an entry.
        Assert.Null(af.hz("/", "total 24"));
        Assert.Null(af.hz("/", "ls: /x: No such file or directory"));
    }

    [Fact]
    public void MemTotalLineGivesItsDigits()
    {
        var match = af.hz("MemFree:  100 kB\nMemTotal:        8388608 kB\nSwap: 0 kB");
        // Only the MemTotal digits count, not the earlier MemFree value.
        Assert.Equal("8388608", aj.ii(match.Value, a.Resources.ahr()));
    }

    [Fact]
    public void FieldsSplitOnAnyWhitespace()
    {
        // Tabs, repeated spaces and outer spaces must yield no empty fields.
        Assert.Equal(new[] { "u0_a100", "com.example", "1.5", "40000" }, af.ia("  u0_a100\tcom.example   1.5 40000 "));
    }

    [Theory]
    [InlineData("/sdcard/Download", "/sdcard/")]
    [InlineData("/sdcard/Download/", "/sdcard/")]
    [InlineData("/sdcard", "/")]
    [InlineData("/", "/")]
    public void ParentPathEndsInSlash(string path, string parent)
    {
        // A trailing slash on the input is ignored, and the parent of root is root.
        Assert.Equal(parent, PathUtil.GetParentPath(path));
    }

    [Fact]
    public void PathsJoinWithOneSlash()
    {
        Assert.Equal("/sdcard/a.txt", PathUtil.MaWBackSplash("/sdcard/", "a.txt"));
        // Whether or not the directory ends in a slash, exactly one separator is expected.
        Assert.Equal("/sdcard/a.txt", PathUtil.MaWBackSplash("/sdcard", "a.txt"));
        Assert.Equal("/a.txt", PathUtil.MaWBackSplash("/", "a.txt"));
        Assert.Equal("b c.apk", PathUtil.GetFilename("/tmp/x/b c.apk"));
    }
}
