/*
 * Abstract base for asynchronous file systems. Each public method runs its path arguments through
 * Check, which throws on a null or empty full name, and then passes them unchanged to a matching
 * protected Impl method. A subclass therefore supplies only the Impl methods and never receives a
 * path that failed the check. The public methods give the token the default value that the
 * interface leaves out. Disposal runs the virtual DisposeAsync(bool) before IsDisposed is set,
 * ResolvePathAsync by default names this instance, and the debugger shows a short kind name built
 * from the type name.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Zio.FileSystems;

/// <summary>Base class of a file system: each method checks its paths, then calls its Impl method.</summary>
[DebuggerDisplay("{DebuggerDisplay(),nq}")]
public abstract class FileSystemAsync : IFileSystemAsync
{
    /// <summary>
    /// Becomes true only after DisposeAsync(true) has finished without throwing; the tests read it
    /// to see whether a wrapper disposed its fallback.
    /// </summary>
    public bool IsDisposed { get; private set; }

    /// <summary>
    /// Every call runs DisposeAsync(true), whether or not IsDisposed is already true.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        await DisposeAsync(true).ConfigureAwait(false);
        IsDisposed = true;
    }

    /// <summary>
    /// Hook for subclasses to release what they hold; disposing is true when reached from
    /// DisposeAsync, and the base does nothing and completes at once.
    /// </summary>
    protected virtual ValueTask DisposeAsync(bool disposing) => default;

    /// <summary>
    /// Text for the DebuggerDisplay attribute, where nq drops the quotes; overrides can add detail,
    /// and the default is just the kind name.
    /// </summary>
    protected virtual string DebuggerDisplay() => DebuggerKindName();

    /// <summary>
    /// Replaces every case-sensitive "FileSystem" in the runtime type name with "fs", then
    /// lowercases, so DiskFileSystemAsync gives "DiskfsAsync" and then "diskfsasync", and
    /// InnerFileSystem gives "innerfs"; other names are only lowercased.
    /// </summary>
    internal string DebuggerKindName() => GetType().Name.Replace("FileSystem", "fs").ToLowerInvariant();

    /// <summary>
    /// CallerArgumentExpression fills name with the caller's argument text, so Check(srcPath)
    /// reports "srcPath" as the bad parameter.
    /// </summary>
    private static UPath Check(UPath path, [CallerArgumentExpression(nameof(path))] string? name = null)
    {
        // A default UPath has a null FullName and throws ArgumentNullException, "" throws
        // ArgumentException, and any other string, relative or not, passes unchanged.
        ArgumentException.ThrowIfNullOrEmpty(path.FullName, name);
        return path;
    }

    /// <summary>
    /// Every public method below has this shape: check, then return the Impl ValueTask without
    /// awaiting it, so a Check failure is thrown from the call itself rather than stored in the
    /// returned task.
    /// </summary>
    public ValueTask CreateDirectoryAsync(UPath path, CancellationToken cancellationToken = default) => CreateDirectoryAsyncImpl(Check(path), cancellationToken);
    protected abstract ValueTask CreateDirectoryAsyncImpl(UPath path, CancellationToken cancellationToken);

    public ValueTask<bool> DirectoryExistsAsync(UPath path, CancellationToken cancellationToken = default) => DirectoryExistsAsyncImpl(Check(path), cancellationToken);
    protected abstract ValueTask<bool> DirectoryExistsAsyncImpl(UPath path, CancellationToken cancellationToken);

    /// <summary>
    /// Both paths are checked, source first, so a call with two bad paths reports srcPath.
    /// </summary>
    public ValueTask MoveDirectoryAsync(UPath srcPath, UPath destPath, CancellationToken cancellationToken = default) => MoveDirectoryAsyncImpl(Check(srcPath), Check(destPath), cancellationToken);
    protected abstract ValueTask MoveDirectoryAsyncImpl(UPath srcPath, UPath destPath, CancellationToken cancellationToken);

    public ValueTask DeleteDirectoryAsync(UPath path, bool isRecursive, CancellationToken cancellationToken = default) => DeleteDirectoryAsyncImpl(Check(path), isRecursive, cancellationToken);
    protected abstract ValueTask DeleteDirectoryAsyncImpl(UPath path, bool isRecursive, CancellationToken cancellationToken);

    public ValueTask CopyFileAsync(UPath srcPath, UPath destPath, bool overwrite, CancellationToken cancellationToken = default) => CopyFileAsyncImpl(Check(srcPath), Check(destPath), overwrite, cancellationToken);
    protected abstract ValueTask CopyFileAsyncImpl(UPath srcPath, UPath destPath, bool overwrite, CancellationToken cancellationToken);

    /// <summary>
    /// destBackupPath skips Check so that the null path can reach the Impl, where the disk stub
    /// turns it into no backup; an empty backup path also passes through unchecked.
    /// </summary>
    public ValueTask ReplaceFileAsync(UPath srcPath, UPath destPath, UPath destBackupPath, bool ignoreMetadataErrors, CancellationToken cancellationToken = default) => ReplaceFileAsyncImpl(Check(srcPath), Check(destPath), destBackupPath, ignoreMetadataErrors, cancellationToken);
    protected abstract ValueTask ReplaceFileAsyncImpl(UPath srcPath, UPath destPath, UPath destBackupPath, bool ignoreMetadataErrors, CancellationToken cancellationToken);

    public ValueTask<long> GetFileLengthAsync(UPath path, CancellationToken cancellationToken = default) => GetFileLengthAsyncImpl(Check(path), cancellationToken);
    protected abstract ValueTask<long> GetFileLengthAsyncImpl(UPath path, CancellationToken cancellationToken);

    public ValueTask<bool> FileExistsAsync(UPath path, CancellationToken cancellationToken = default) => FileExistsAsyncImpl(Check(path), cancellationToken);
    protected abstract ValueTask<bool> FileExistsAsyncImpl(UPath path, CancellationToken cancellationToken);

    public ValueTask MoveFileAsync(UPath srcPath, UPath destPath, CancellationToken cancellationToken = default) => MoveFileAsyncImpl(Check(srcPath), Check(destPath), cancellationToken);
    protected abstract ValueTask MoveFileAsyncImpl(UPath srcPath, UPath destPath, CancellationToken cancellationToken);

    public ValueTask DeleteFileAsync(UPath path, CancellationToken cancellationToken = default) => DeleteFileAsyncImpl(Check(path), cancellationToken);
    protected abstract ValueTask DeleteFileAsyncImpl(UPath path, CancellationToken cancellationToken);

    public ValueTask<Stream> OpenFileAsync(UPath path, FileMode mode, FileAccess access, FileShare share, CancellationToken cancellationToken = default) => OpenFileAsyncImpl(Check(path), mode, access, share, cancellationToken);
    protected abstract ValueTask<Stream> OpenFileAsyncImpl(UPath path, FileMode mode, FileAccess access, FileShare share, CancellationToken cancellationToken);

    public ValueTask<FileAttributes> GetAttributesAsync(UPath path, CancellationToken cancellationToken = default) => GetAttributesAsyncImpl(Check(path), cancellationToken);
    protected abstract ValueTask<FileAttributes> GetAttributesAsyncImpl(UPath path, CancellationToken cancellationToken);

    public ValueTask SetAttributesAsync(UPath path, FileAttributes attributes, CancellationToken cancellationToken = default) => SetAttributesAsyncImpl(Check(path), attributes, cancellationToken);
    protected abstract ValueTask SetAttributesAsyncImpl(UPath path, FileAttributes attributes, CancellationToken cancellationToken);

    public ValueTask<DateTime> GetCreationTimeAsync(UPath path, CancellationToken cancellationToken = default) => GetCreationTimeAsyncImpl(Check(path), cancellationToken);
    protected abstract ValueTask<DateTime> GetCreationTimeAsyncImpl(UPath path, CancellationToken cancellationToken);

    public ValueTask SetCreationTimeAsync(UPath path, DateTime time, CancellationToken cancellationToken = default) => SetCreationTimeAsyncImpl(Check(path), time, cancellationToken);
    protected abstract ValueTask SetCreationTimeAsyncImpl(UPath path, DateTime time, CancellationToken cancellationToken);

    public ValueTask<DateTime> GetLastAccessTimeAsync(UPath path, CancellationToken cancellationToken = default) => GetLastAccessTimeAsyncImpl(Check(path), cancellationToken);
    protected abstract ValueTask<DateTime> GetLastAccessTimeAsyncImpl(UPath path, CancellationToken cancellationToken);

    public ValueTask SetLastAccessTimeAsync(UPath path, DateTime time, CancellationToken cancellationToken = default) => SetLastAccessTimeAsyncImpl(Check(path), time, cancellationToken);
    protected abstract ValueTask SetLastAccessTimeAsyncImpl(UPath path, DateTime time, CancellationToken cancellationToken);

    public ValueTask<DateTime> GetLastWriteTimeAsync(UPath path, CancellationToken cancellationToken = default) => GetLastWriteTimeAsyncImpl(Check(path), cancellationToken);
    protected abstract ValueTask<DateTime> GetLastWriteTimeAsyncImpl(UPath path, CancellationToken cancellationToken);

    public ValueTask SetLastWriteTimeAsync(UPath path, DateTime time, CancellationToken cancellationToken = default) => SetLastWriteTimeAsyncImpl(Check(path), time, cancellationToken);
    protected abstract ValueTask SetLastWriteTimeAsyncImpl(UPath path, DateTime time, CancellationToken cancellationToken);

    /// <summary>
    /// The link's target is checked like the link itself, and it is a UPath of this file system,
    /// not an internal string.
    /// </summary>
    public ValueTask CreateSymbolicLinkAsync(UPath path, UPath pathToTarget, CancellationToken cancellationToken = default) => CreateSymbolicLinkAsyncImpl(Check(path), Check(pathToTarget), cancellationToken);
    protected abstract ValueTask CreateSymbolicLinkAsyncImpl(UPath path, UPath pathToTarget, CancellationToken cancellationToken);

    public ValueTask<(bool Success, UPath ResolvedPath)> TryResolveLinkTargetAsync(UPath linkPath, CancellationToken cancellationToken = default) => TryResolveLinkTargetAsyncImpl(Check(linkPath), cancellationToken);
    protected abstract ValueTask<(bool Success, UPath ResolvedPath)> TryResolveLinkTargetAsyncImpl(UPath linkPath, CancellationToken cancellationToken);

    /// <summary>
    /// Not an iterator, so Check throws as soon as this is called, before any enumeration starts;
    /// searchPattern and searchTarget are handed on unchecked.
    /// </summary>
    public IAsyncEnumerable<UPath> EnumeratePathsAsync(UPath path, string searchPattern, SearchOption searchOption, SearchTarget searchTarget, CancellationToken cancellationToken = default) => EnumeratePathsAsyncImpl(Check(path), searchPattern, searchOption, searchTarget, cancellationToken);
    protected abstract IAsyncEnumerable<UPath> EnumeratePathsAsyncImpl(UPath path, string searchPattern, SearchOption searchOption, SearchTarget searchTarget, CancellationToken cancellationToken);

    /// <summary>
    /// A null searchPredicate is allowed and forwarded as null; only path is checked.
    /// </summary>
    public IAsyncEnumerable<FileSystemItemAsync> EnumerateItemsAsync(UPath path, SearchOption searchOption, SearchPredicateAsync? searchPredicate, CancellationToken cancellationToken = default) => EnumerateItemsAsyncImpl(Check(path), searchOption, searchPredicate, cancellationToken);
    protected abstract IAsyncEnumerable<FileSystemItemAsync> EnumerateItemsAsyncImpl(UPath path, SearchOption searchOption, SearchPredicateAsync? searchPredicate, CancellationToken cancellationToken);

    public ValueTask<bool> CanWatchAsync(UPath path, CancellationToken cancellationToken = default) => CanWatchAsyncImpl(Check(path), cancellationToken);
    protected abstract ValueTask<bool> CanWatchAsyncImpl(UPath path, CancellationToken cancellationToken);

    /// <summary>
    /// WatchAsync does not consult CanWatchAsync; the two are separate calls.
    /// </summary>
    public ValueTask<IFileSystemWatcherAsync> WatchAsync(UPath path, CancellationToken cancellationToken = default) => WatchAsyncImpl(Check(path), cancellationToken);
    protected abstract ValueTask<IFileSystemWatcherAsync> WatchAsyncImpl(UPath path, CancellationToken cancellationToken);

    public ValueTask<string> ConvertPathToInternalAsync(UPath path, CancellationToken cancellationToken = default) => ConvertPathToInternalAsyncImpl(Check(path), cancellationToken);
    protected abstract ValueTask<string> ConvertPathToInternalAsyncImpl(UPath path, CancellationToken cancellationToken);

    /// <summary>
    /// The internal path is a plain string, so Check does not apply: only null is rejected, and an
    /// empty string reaches the Impl.
    /// </summary>
    public ValueTask<UPath> ConvertPathFromInternalAsync(string innerPath, CancellationToken cancellationToken = default) => ConvertPathFromInternalAsyncImpl(innerPath ?? throw new ArgumentNullException(nameof(innerPath)), cancellationToken);
    protected abstract ValueTask<UPath> ConvertPathFromInternalAsyncImpl(string innerPath, CancellationToken cancellationToken);

    /// <summary>
    /// Unlike the others, this method's Impl is virtual rather than abstract, so a file system that
    /// holds its own files need not override it.
    /// </summary>
    public ValueTask<(IFileSystemAsync FileSystem, UPath Path)> ResolvePathAsync(UPath path, CancellationToken cancellationToken = default) => ResolvePathAsyncImpl(Check(path), cancellationToken);

    /// <summary>
    /// By default this instance owns the path, returned as an already completed ValueTask. A file
    /// system that forwards to another can override this to return that other one with the
    /// translated path, as the tests expect for two stacked InnerFileSystem layers.
    /// </summary>
    protected virtual ValueTask<(IFileSystemAsync FileSystem, UPath Path)> ResolvePathAsyncImpl(UPath path, CancellationToken cancellationToken) => new((this, path));
}
