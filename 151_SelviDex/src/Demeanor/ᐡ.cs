/// <summary>
/// The hidden strings of the stamp preview's control names.
/// </summary>
internal static class ᐡ
{
    // Hidden strings are not decoded here: the text is returned as it is given.
    internal static string ᐁ(string a) { return a; }
}
