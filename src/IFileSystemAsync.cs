namespace Zio;

/// <summary>An asynchronous file system.</summary>
public interface IFileSystemAsync : IAsyncDisposable
{
    ValueTask CreateDirectoryAsync(UPath path, CancellationToken cancellationToken = default);
    ValueTask<bool> DirectoryExistsAsync(UPath path, CancellationToken cancellationToken = default);
    ValueTask MoveDirectoryAsync(UPath srcPath, UPath destPath, CancellationToken cancellationToken = default);
    ValueTask DeleteDirectoryAsync(UPath path, bool isRecursive, CancellationToken cancellationToken = default);
    ValueTask CopyFileAsync(UPath srcPath, UPath destPath, bool overwrite, CancellationToken cancellationToken = default);
    ValueTask ReplaceFileAsync(UPath srcPath, UPath destPath, UPath destBackupPath, bool ignoreMetadataErrors, CancellationToken cancellationToken = default);
    ValueTask<long> GetFileLengthAsync(UPath path, CancellationToken cancellationToken = default);
    ValueTask<bool> FileExistsAsync(UPath path, CancellationToken cancellationToken = default);
    ValueTask MoveFileAsync(UPath srcPath, UPath destPath, CancellationToken cancellationToken = default);
    ValueTask DeleteFileAsync(UPath path, CancellationToken cancellationToken = default);
    ValueTask<Stream> OpenFileAsync(UPath path, FileMode mode, FileAccess access, FileShare share, CancellationToken cancellationToken = default);
    ValueTask<FileAttributes> GetAttributesAsync(UPath path, CancellationToken cancellationToken = default);
    ValueTask SetAttributesAsync(UPath path, FileAttributes attributes, CancellationToken cancellationToken = default);
    ValueTask<DateTime> GetCreationTimeAsync(UPath path, CancellationToken cancellationToken = default);
    ValueTask SetCreationTimeAsync(UPath path, DateTime time, CancellationToken cancellationToken = default);
    ValueTask<DateTime> GetLastAccessTimeAsync(UPath path, CancellationToken cancellationToken = default);
    ValueTask SetLastAccessTimeAsync(UPath path, DateTime time, CancellationToken cancellationToken = default);
    ValueTask<DateTime> GetLastWriteTimeAsync(UPath path, CancellationToken cancellationToken = default);
    ValueTask SetLastWriteTimeAsync(UPath path, DateTime time, CancellationToken cancellationToken = default);
    ValueTask CreateSymbolicLinkAsync(UPath path, UPath pathToTarget, CancellationToken cancellationToken = default);
    ValueTask<(bool Success, UPath ResolvedPath)> TryResolveLinkTargetAsync(UPath linkPath, CancellationToken cancellationToken = default);
    IAsyncEnumerable<UPath> EnumeratePathsAsync(UPath path, string searchPattern, SearchOption searchOption, SearchTarget searchTarget, CancellationToken cancellationToken = default);
    IAsyncEnumerable<FileSystemItemAsync> EnumerateItemsAsync(UPath path, SearchOption searchOption, SearchPredicateAsync? searchPredicate, CancellationToken cancellationToken = default);
    ValueTask<bool> CanWatchAsync(UPath path, CancellationToken cancellationToken = default);
    ValueTask<IFileSystemWatcherAsync> WatchAsync(UPath path, CancellationToken cancellationToken = default);
    ValueTask<string> ConvertPathToInternalAsync(UPath path, CancellationToken cancellationToken = default);
    ValueTask<UPath> ConvertPathFromInternalAsync(string innerPath, CancellationToken cancellationToken = default);
    ValueTask<(IFileSystemAsync FileSystem, UPath Path)> ResolvePathAsync(UPath path, CancellationToken cancellationToken = default);
}
