namespace Zio;

/// <summary>An entry listed by <see cref="IFileSystemAsync.EnumerateItemsAsync"/>.</summary>
public class FileSystemItemAsync
{
    public UPath Path { get; set; }
}

/// <summary>Tells whether an enumerated item is kept.</summary>
public delegate bool SearchPredicateAsync(FileSystemItemAsync item);

/// <summary>Which entries <see cref="IFileSystemAsync.EnumeratePathsAsync"/> lists.</summary>
public enum SearchTarget
{
    Both,
    File,
    Directory,
}
