/*
 * The contract for asynchronous file systems: FileSystemAsync implements it, and a wrapper such as
 * InnerFileSystem takes one as its fallback. Paths are UPath values, results come as ValueTask or
 * IAsyncEnumerable, and every method ends with a CancellationToken that has no default here, so a
 * caller holding only the interface must pass one. Disposal comes from IAsyncDisposable.
 */
namespace Zio;

/// <summary>An asynchronous file system.</summary>
public interface IFileSystemAsync : IAsyncDisposable
{
    ValueTask CreateDirectoryAsync(UPath path, CancellationToken cancellationToken);
    ValueTask<bool> DirectoryExistsAsync(UPath path, CancellationToken cancellationToken);
    ValueTask MoveDirectoryAsync(UPath srcPath, UPath destPath, CancellationToken cancellationToken);
    ValueTask DeleteDirectoryAsync(UPath path, bool isRecursive, CancellationToken cancellationToken);
    ValueTask CopyFileAsync(UPath srcPath, UPath destPath, bool overwrite, CancellationToken cancellationToken);
    /// <summary>
    /// destBackupPath may be the null path, since FileSystemAsync passes it on unchecked, and the
    /// disk stub then keeps no backup.
    /// </summary>
    ValueTask ReplaceFileAsync(UPath srcPath, UPath destPath, UPath destBackupPath, bool ignoreMetadataErrors, CancellationToken cancellationToken);
    ValueTask<long> GetFileLengthAsync(UPath path, CancellationToken cancellationToken);
    ValueTask<bool> FileExistsAsync(UPath path, CancellationToken cancellationToken);
    ValueTask MoveFileAsync(UPath srcPath, UPath destPath, CancellationToken cancellationToken);
    ValueTask DeleteFileAsync(UPath path, CancellationToken cancellationToken);
    ValueTask<Stream> OpenFileAsync(UPath path, FileMode mode, FileAccess access, FileShare share, CancellationToken cancellationToken);
    ValueTask<FileAttributes> GetAttributesAsync(UPath path, CancellationToken cancellationToken);
    ValueTask SetAttributesAsync(UPath path, FileAttributes attributes, CancellationToken cancellationToken);
    ValueTask<DateTime> GetCreationTimeAsync(UPath path, CancellationToken cancellationToken);
    ValueTask SetCreationTimeAsync(UPath path, DateTime time, CancellationToken cancellationToken);
    ValueTask<DateTime> GetLastAccessTimeAsync(UPath path, CancellationToken cancellationToken);
    ValueTask SetLastAccessTimeAsync(UPath path, DateTime time, CancellationToken cancellationToken);
    ValueTask<DateTime> GetLastWriteTimeAsync(UPath path, CancellationToken cancellationToken);
    ValueTask SetLastWriteTimeAsync(UPath path, DateTime time, CancellationToken cancellationToken);
    ValueTask CreateSymbolicLinkAsync(UPath path, UPath pathToTarget, CancellationToken cancellationToken);
    /// <summary>
    /// Tells whether linkPath is a link and, if so, gives its target as a path of this same file
    /// system; the disk stub returns (false, default) for a plain file.
    /// </summary>
    ValueTask<(bool Success, UPath ResolvedPath)> TryResolveLinkTargetAsync(UPath linkPath, CancellationToken cancellationToken);
    /// <summary>
    /// searchTarget picks files, directories or both, and searchPattern is a wildcard such as "*".
    /// </summary>
    IAsyncEnumerable<UPath> EnumeratePathsAsync(UPath path, string searchPattern, SearchOption searchOption, SearchTarget searchTarget, CancellationToken cancellationToken);
    /// <summary>
    /// Lists items rather than bare paths, keeping only those that searchPredicate accepts when one
    /// is given.
    /// </summary>
    IAsyncEnumerable<FileSystemItemAsync> EnumerateItemsAsync(UPath path, SearchOption searchOption, SearchPredicateAsync? searchPredicate, CancellationToken cancellationToken);
    ValueTask<bool> CanWatchAsync(UPath path, CancellationToken cancellationToken);
    ValueTask<IFileSystemWatcherAsync> WatchAsync(UPath path, CancellationToken cancellationToken);
    /// <summary>
    /// These two convert between this file system's paths and its underlying string form, such as a
    /// full disk path in the disk stub; the reverse direction takes a string because that form is
    /// not a UPath.
    /// </summary>
    ValueTask<string> ConvertPathToInternalAsync(UPath path, CancellationToken cancellationToken);
    ValueTask<UPath> ConvertPathFromInternalAsync(string innerPath, CancellationToken cancellationToken);
    /// <summary>
    /// Names the file system that finally holds path and the path inside it, so a caller can skip
    /// layers of wrappers.
    /// </summary>
    ValueTask<(IFileSystemAsync FileSystem, UPath Path)> ResolvePathAsync(UPath path, CancellationToken cancellationToken);
}
