namespace Zio;

/// <summary>Watches a path of the file system that made it.</summary>
public interface IFileSystemWatcherAsync : IDisposable
{
    UPath Path { get; }
}
