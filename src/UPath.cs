namespace Zio;

/// <summary>A path held as its full name; <c>default</c> is the null path.</summary>
public readonly record struct UPath(string FullName)
{
    public bool IsNull => FullName is null;

    public static implicit operator UPath(string path) => new(path);

    public override string ToString() => FullName;
}
