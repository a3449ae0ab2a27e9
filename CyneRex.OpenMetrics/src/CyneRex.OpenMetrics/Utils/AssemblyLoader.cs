using System.Reflection;

/// <summary>
/// Сборки, встроенные в ресурсы (имя ресурса = имя сборки).
/// </summary>
internal static class AssemblyLoader
{
    internal static Assembly? LoadFromResource(string name)
    {
        using var stream = typeof(AssemblyLoader).Assembly.GetManifestResourceStream(name);
        if (stream == null)
            return null;
        var data = new byte[stream.Length];
        stream.Read(data, 0, data.Length);
        return Assembly.Load(data);
    }
}

internal static partial class AssemblyResolver
{
    private sealed partial class AssemblyEntry
    {
        internal Assembly? GetAssembly() => assembly ??= Load(name);
    }
}
