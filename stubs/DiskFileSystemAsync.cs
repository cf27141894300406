// Stand-in for the fallback file system that a caller hands in: it maps each path onto a folder
// given as a full path ("/a/b" is "<folder>/a/b") and works with System.IO.
#pragma warning disable CS1998
using Zio;
using Zio.FileSystems;

namespace Stubs;

public sealed class DiskFileSystemAsync(string folder) : FileSystemAsync
{
    private string ToDisk(UPath path) => folder + path.FullName;

    private UPath FromDisk(string path) => path[folder.Length..];

    protected override async ValueTask CreateDirectoryAsyncImpl(UPath path, CancellationToken cancellationToken) => Directory.CreateDirectory(ToDisk(path));
    protected override async ValueTask<bool> DirectoryExistsAsyncImpl(UPath path, CancellationToken cancellationToken) => Directory.Exists(ToDisk(path));
    protected override async ValueTask MoveDirectoryAsyncImpl(UPath srcPath, UPath destPath, CancellationToken cancellationToken) => Directory.Move(ToDisk(srcPath), ToDisk(destPath));
    protected override async ValueTask DeleteDirectoryAsyncImpl(UPath path, bool isRecursive, CancellationToken cancellationToken) => Directory.Delete(ToDisk(path), isRecursive);
    protected override async ValueTask CopyFileAsyncImpl(UPath srcPath, UPath destPath, bool overwrite, CancellationToken cancellationToken) => File.Copy(ToDisk(srcPath), ToDisk(destPath), overwrite);
    protected override async ValueTask ReplaceFileAsyncImpl(UPath srcPath, UPath destPath, UPath destBackupPath, bool ignoreMetadataErrors, CancellationToken cancellationToken) => File.Replace(ToDisk(srcPath), ToDisk(destPath), destBackupPath.IsNull ? null : ToDisk(destBackupPath), ignoreMetadataErrors);
    protected override async ValueTask<long> GetFileLengthAsyncImpl(UPath path, CancellationToken cancellationToken) => new FileInfo(ToDisk(path)).Length;
    protected override async ValueTask<bool> FileExistsAsyncImpl(UPath path, CancellationToken cancellationToken) => File.Exists(ToDisk(path));
    protected override async ValueTask MoveFileAsyncImpl(UPath srcPath, UPath destPath, CancellationToken cancellationToken) => File.Move(ToDisk(srcPath), ToDisk(destPath));
    protected override async ValueTask DeleteFileAsyncImpl(UPath path, CancellationToken cancellationToken) => File.Delete(ToDisk(path));
    protected override async ValueTask<Stream> OpenFileAsyncImpl(UPath path, FileMode mode, FileAccess access, FileShare share, CancellationToken cancellationToken) => new FileStream(ToDisk(path), mode, access, share);
    protected override async ValueTask<FileAttributes> GetAttributesAsyncImpl(UPath path, CancellationToken cancellationToken) => File.GetAttributes(ToDisk(path));
    protected override async ValueTask SetAttributesAsyncImpl(UPath path, FileAttributes attributes, CancellationToken cancellationToken) => File.SetAttributes(ToDisk(path), attributes);
    protected override async ValueTask<DateTime> GetCreationTimeAsyncImpl(UPath path, CancellationToken cancellationToken) => File.GetCreationTime(ToDisk(path));
    protected override async ValueTask SetCreationTimeAsyncImpl(UPath path, DateTime time, CancellationToken cancellationToken) => File.SetCreationTime(ToDisk(path), time);
    protected override async ValueTask<DateTime> GetLastAccessTimeAsyncImpl(UPath path, CancellationToken cancellationToken) => File.GetLastAccessTime(ToDisk(path));
    protected override async ValueTask SetLastAccessTimeAsyncImpl(UPath path, DateTime time, CancellationToken cancellationToken) => File.SetLastAccessTime(ToDisk(path), time);
    protected override async ValueTask<DateTime> GetLastWriteTimeAsyncImpl(UPath path, CancellationToken cancellationToken) => File.GetLastWriteTime(ToDisk(path));
    protected override async ValueTask SetLastWriteTimeAsyncImpl(UPath path, DateTime time, CancellationToken cancellationToken) => File.SetLastWriteTime(ToDisk(path), time);
    protected override async ValueTask CreateSymbolicLinkAsyncImpl(UPath path, UPath pathToTarget, CancellationToken cancellationToken) => File.CreateSymbolicLink(ToDisk(path), ToDisk(pathToTarget));

    protected override async ValueTask<(bool Success, UPath ResolvedPath)> TryResolveLinkTargetAsyncImpl(UPath linkPath, CancellationToken cancellationToken) =>
        new FileInfo(ToDisk(linkPath)).LinkTarget is { } target ? (true, FromDisk(target)) : (false, default);

    protected override IAsyncEnumerable<UPath> EnumeratePathsAsyncImpl(UPath path, string searchPattern, SearchOption searchOption, SearchTarget searchTarget, CancellationToken cancellationToken) =>
        new DirectoryInfo(ToDisk(path)).EnumerateFileSystemInfos(searchPattern, searchOption)
            .Where(info => searchTarget == SearchTarget.Both || (searchTarget == SearchTarget.Directory) == info is DirectoryInfo)
            .Select(info => FromDisk(info.FullName))
            .ToAsyncEnumerable();

    protected override IAsyncEnumerable<FileSystemItemAsync> EnumerateItemsAsyncImpl(UPath path, SearchOption searchOption, SearchPredicateAsync? searchPredicate, CancellationToken cancellationToken) =>
        EnumeratePathsAsyncImpl(path, "*", searchOption, SearchTarget.Both, cancellationToken)
            .Select(entry => new FileSystemItemAsync { Path = entry })
            .Where(item => searchPredicate?.Invoke(item) ?? true);

    protected override async ValueTask<bool> CanWatchAsyncImpl(UPath path, CancellationToken cancellationToken) => Directory.Exists(ToDisk(path));
    protected override async ValueTask<IFileSystemWatcherAsync> WatchAsyncImpl(UPath path, CancellationToken cancellationToken) => new Watcher(path);
    protected override async ValueTask<string> ConvertPathToInternalAsyncImpl(UPath path, CancellationToken cancellationToken) => ToDisk(path);
    protected override async ValueTask<UPath> ConvertPathFromInternalAsyncImpl(string innerPath, CancellationToken cancellationToken) => FromDisk(innerPath);

    private sealed record Watcher(UPath Path) : IFileSystemWatcherAsync
    {
        public void Dispose()
        {
        }
    }
}
