/*
 * xUnit tests that run InnerFileSystem over the disk stub, expecting each call through _fs to land
 * under /inner in a fresh temp folder. xUnit builds a new instance for every test, so the
 * constructor seeds each test with a directory /d and an empty file /a, as seen through _fs, and
 * Dispose deletes the folder afterwards. Assertions read results through _fs and, where the path
 * mapping matters, through raw disk paths or _disk.
 */
using Stubs;
using Xunit;
using Zio;

namespace Tests;

public sealed class ComposeFileSystemAsyncTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory().FullName;
    private readonly DiskFileSystemAsync _disk;
    private readonly InnerFileSystem _fs;

    public ComposeFileSystemAsyncTests()
    {
        // Seeds the disk under /inner, so /d and /a already exist when seen through _fs.
        Directory.CreateDirectory(_folder + "/inner/d");
        File.WriteAllText(_folder + "/inner/a", "");
        // owned defaults to true, so disposing _fs in DisposesOnlyAnOwnedFallback also disposes
        // _disk.
        _fs = new InnerFileSystem(_disk = new DiskFileSystemAsync(_folder));
    }

    public void Dispose() => Directory.Delete(_folder, true);

    [Fact]
    public async Task Directories()
    {
        await _fs.CreateDirectoryAsync("/d/e");
        await _fs.MoveDirectoryAsync("/d/e", "/e");
        Assert.True(await _fs.DirectoryExistsAsync("/e"));
        await _fs.DeleteDirectoryAsync("/e", false);
        Assert.False(await _fs.DirectoryExistsAsync("/e"));
    }

    [Fact]
    public async Task Files()
    {
        await using (var stream = await _fs.OpenFileAsync("/b", FileMode.Create, FileAccess.Write, FileShare.None))
        {
            stream.WriteByte(7);
        }

        // Reading the raw disk file under /inner shows that "/b" was mapped before it was opened.
        Assert.Equal([7], File.ReadAllBytes(_folder + "/inner/b"));
        Assert.Equal(1, await _fs.GetFileLengthAsync("/b"));
        await _fs.CopyFileAsync("/b", "/c", false);
        await _fs.MoveFileAsync("/c", "/d/c");
        // /d/c takes the place of /a, and the old /a is kept as /backup.
        await _fs.ReplaceFileAsync("/d/c", "/a", "/backup", false);
        Assert.True(await _fs.FileExistsAsync("/backup"));
        // A default backup path means no backup; it gets past the path check because that
        // parameter is not checked.
        await _fs.ReplaceFileAsync("/b", "/backup", default, false);
        await _fs.DeleteFileAsync("/a");
        Assert.False(await _fs.FileExistsAsync("/a"));
    }

    [Fact]
    public async Task AttributesAndTimes()
    {
        var time = new DateTime(2020, 1, 2);
        await _fs.SetAttributesAsync("/a", FileAttributes.ReadOnly);
        await _fs.SetCreationTimeAsync("/a", time);
        await _fs.SetLastAccessTimeAsync("/a", time.AddDays(1));
        await _fs.SetLastWriteTimeAsync("/a", time.AddDays(2));
        Assert.Equal(FileAttributes.ReadOnly, await _fs.GetAttributesAsync("/a"));
        Assert.Equal(File.GetCreationTime(_folder + "/inner/a"), await _fs.GetCreationTimeAsync("/a"));
        Assert.Equal(time.AddDays(1), await _fs.GetLastAccessTimeAsync("/a"));
        Assert.Equal(time.AddDays(2), await _fs.GetLastWriteTimeAsync("/a"));
    }

    [Fact]
    public async Task SymbolicLinks()
    {
        await _fs.CreateSymbolicLinkAsync("/link", "/a");
        // The link's disk target is expected to come back as "/a" in _fs's form, not as
        // "/inner/a".
        Assert.Equal((true, "/a"), await _fs.TryResolveLinkTargetAsync("/link"));
        Assert.Equal((false, default), await _fs.TryResolveLinkTargetAsync("/a"));
    }

    [Fact]
    public async Task EnumeratesPathsAndItems()
    {
        // /inner/d is a directory, so SearchTarget.File leaves only /a.
        Assert.Equal(["/a"], await _fs.EnumeratePathsAsync("/", "*", SearchOption.AllDirectories, SearchTarget.File).ToArrayAsync());
        // The predicate sees the fallback's path "/inner/d", while the listed results are expected
        // in _fs's form, "/d".
        var items = _fs.EnumerateItemsAsync("/", SearchOption.AllDirectories, item => item.Path == "/inner/d");
        Assert.Equal(["/d"], await items.Select(item => item.Path).ToArrayAsync());
    }

    [Fact]
    public async Task Watching()
    {
        Assert.True(await _fs.CanWatchAsync("/d"));
        using var watcher = await _fs.WatchAsync("/d");
        // The watcher is expected to keep the fallback's path, "/inner/d", not "/d".
        Assert.Equal("/inner/d", watcher.Path);
    }

    [Fact]
    public async Task ConvertsInternalPaths()
    {
        Assert.Equal(_folder + "/inner/a", await _fs.ConvertPathToInternalAsync("/a"));
        Assert.Equal("/a", await _fs.ConvertPathFromInternalAsync(_folder + "/inner/a"));
    }

    [Fact]
    public async Task ResolvesDownTheChain() =>
        Assert.Equal((_disk, "/inner/inner/a"), await new InnerFileSystem(_fs).ResolvePathAsync("/a"));

    [Fact]
    public async Task NullFallback()
    {
        // With no fallback, ResolvePathAsync still answers with the wrapper itself, other
        // operations throw InvalidOperationException, and DisposeAsync must not throw.
        var alone = new InnerFileSystem(null!);
        Assert.Equal((alone, "/a"), await alone.ResolvePathAsync("/a"));
        await Assert.ThrowsAsync<InvalidOperationException>(() => alone.FileExistsAsync("/a").AsTask());
        await alone.DisposeAsync();
    }

    [Fact]
    public async Task DisposesOnlyAnOwnedFallback()
    {
        // A wrapper built with owned false must leave _disk undisposed.
        await new InnerFileSystem(_disk, false).DisposeAsync();
        Assert.False(_disk.IsDisposed);
        await _fs.DisposeAsync();
        Assert.True(_disk.IsDisposed);
    }

    [Fact]
    public async Task NullAndEmptyPathsThrow()
    {
        // ThrowsAsync requires the exact type, so these two tell ArgumentNullException for the
        // null path apart from ArgumentException for "".
        await Assert.ThrowsAsync<ArgumentNullException>(() => _fs.FileExistsAsync(default).AsTask());
        await Assert.ThrowsAsync<ArgumentException>(() => _fs.FileExistsAsync("").AsTask());
    }

    /// <summary>
    /// Both kind names come from DebuggerKindName, InnerFileSystem giving "innerfs" and
    /// DiskFileSystemAsync giving "diskfsasync".
    /// </summary>
    [Fact]
    public void DebuggerTextNamesTheFallbackKind() => Assert.Equal("innerfs (Fallback: diskfsasync)", _fs.Text);
}
