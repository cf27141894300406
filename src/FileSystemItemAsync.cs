namespace Zio;

/// <summary>An entry that a file system lists.</summary>
public class FileSystemItemAsync
{
    public UPath Path { get; set; }
}

/// <summary>Tells whether an enumerated item is kept.</summary>
public delegate bool SearchPredicateAsync(FileSystemItemAsync item);

/// <summary>Which entries a path enumeration lists.</summary>
public enum SearchTarget
{
    Both,
    File,
    Directory,
}
