/// <summary>
/// The code of both assemblies reads its hidden strings through here, without naming a
/// namespace. Their table is not part of the source, so every id resolves to an empty string.
/// </summary>
public static class StringResolver
{
    public static string GetString(int id)
    {
        return string.Empty;
    }
}
