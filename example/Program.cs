using Stubs;
using Zio;
using Zio.FileSystems;

var folder = Directory.CreateTempSubdirectory().FullName;
var disk = new DiskFileSystemAsync(folder);
// Creating /inner first gives paths like /a, which fs places at /inner/a, an existing folder to
// land in.
await disk.CreateDirectoryAsync("/inner");
var fs = new InnerFileSystem(disk);

await fs.CreateDirectoryAsync("/d");
// Prints the same directory twice: once as /d through fs, and once as /inner/d straight from the
// disk stub.
Console.WriteLine($"create /d: {await fs.DirectoryExistsAsync("/d")}, fallback's /inner/d: {await disk.DirectoryExistsAsync("/inner/d")}");
await fs.MoveDirectoryAsync("/d", "/e");
Console.WriteLine($"move /d to /e: {await fs.DirectoryExistsAsync("/e")}");
await fs.DeleteDirectoryAsync("/e", false);
Console.WriteLine($"delete /e, exists: {await fs.DirectoryExistsAsync("/e")}");

await using (var stream = await fs.OpenFileAsync("/a", FileMode.Create, FileAccess.ReadWrite, FileShare.None))
{
    stream.Write("hello"u8);
    stream.Position = 0;
    Console.WriteLine($"write and read /a: {new StreamReader(stream).ReadToEnd()}, length {await fs.GetFileLengthAsync("/a")}, exists {await fs.FileExistsAsync("/a")}");
}

await fs.CopyFileAsync("/a", "/b", false);
await fs.MoveFileAsync("/b", "/c");
Console.WriteLine($"copy /a to /b, move to /c: {await fs.FileExistsAsync("/c")}");
await fs.ReplaceFileAsync("/c", "/a", "/backup", false);
Console.WriteLine($"replace /a with /c, backup: {await fs.FileExistsAsync("/backup")}");
await fs.DeleteFileAsync("/backup");
Console.WriteLine($"delete /backup, exists: {await fs.FileExistsAsync("/backup")}");

var time = new DateTime(2020, 1, 2);
await fs.SetAttributesAsync("/a", FileAttributes.ReadOnly);
await fs.SetCreationTimeAsync("/a", time);
await fs.SetLastAccessTimeAsync("/a", time.AddDays(1));
await fs.SetLastWriteTimeAsync("/a", time.AddDays(2));
Console.WriteLine($"/a: {await fs.GetAttributesAsync("/a")}, created {await fs.GetCreationTimeAsync("/a")}, accessed {await fs.GetLastAccessTimeAsync("/a")}, written {await fs.GetLastWriteTimeAsync("/a")}");

await fs.CreateSymbolicLinkAsync("/link", "/a");
Console.WriteLine($"resolve /link: {await fs.TryResolveLinkTargetAsync("/link")}, /a: {await fs.TryResolveLinkTargetAsync("/a")}");
Console.WriteLine($"files: {string.Join(' ', await fs.EnumeratePathsAsync("/", "*", SearchOption.AllDirectories, SearchTarget.File).ToArrayAsync())}");
// The predicate compares against "/inner/a", the fallback's form of /a, rather than "/a".
Console.WriteLine($"items but /a: {string.Join(' ', await fs.EnumerateItemsAsync("/", SearchOption.AllDirectories, item => item.Path != "/inner/a").Select(item => item.Path).ToArrayAsync())}");

using var watcher = await fs.WatchAsync("/");
Console.WriteLine($"can watch /: {await fs.CanWatchAsync("/")}, watcher's path: {watcher.Path}");
var internalPath = await fs.ConvertPathToInternalAsync("/a");
Console.WriteLine($"/a to internal: {internalPath}, back: {await fs.ConvertPathFromInternalAsync(internalPath)}");
// Wrapping fs once more stacks two layers, so /a should resolve to /inner/inner/a inside disk
// itself.
var resolved = await new InnerFileSystem(fs).ResolvePathAsync("/a");
Console.WriteLine($"resolve /a two levels down: {resolved.Path}, in the disk file system: {resolved.FileSystem == disk}");

try
{
    // default(UPath) has a null FullName, which the path check rejects with ArgumentNullException.
    await fs.FileExistsAsync(default(UPath));
}
catch (ArgumentNullException error)
{
    Console.WriteLine($"null path: {error.Message}");
}

try
{
    // A null fallback is expected to fail with InvalidOperationException once an operation needs
    // it.
    await new InnerFileSystem(null!).FileExistsAsync("/a");
}
catch (InvalidOperationException error)
{
    Console.WriteLine($"null fallback: {error.Message}");
}

Console.WriteLine($"debugger text: {fs.Text}");
await fs.DisposeAsync();
Console.WriteLine($"owned fallback disposed: {disk.IsDisposed}");
Directory.Delete(folder, true);

/// <summary>Places every path under /inner in its fallback.</summary>
public class InnerFileSystem(IFileSystemAsync fallback, bool owned = true) : ComposeFileSystemAsync(fallback, owned)
{
    /// <summary>
    /// Exposes the protected DebuggerDisplay text so this script and the tests can read it.
    /// </summary>
    public string Text => DebuggerDisplay();

    /// <summary>
    /// Prefixes the full name, so "/a" becomes "/inner/a" and the root "/" becomes "/inner/".
    /// </summary>
    protected override UPath ConvertPathToDelegate(UPath path) => "/inner" + path.FullName;

    /// <summary>
    /// Drops the first six characters, the length of "/inner", without checking what they are, so
    /// "/inner/a" gives "/a".
    /// </summary>
    protected override UPath ConvertPathFromDelegate(UPath path) => path.FullName["/inner".Length..];
}
