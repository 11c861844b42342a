/// <summary>
/// The hidden strings of the stamp channel's font table.
/// </summary>
internal static class ᑝ
{
    // Hidden strings are not decoded here: the text is returned as it is given.
    internal static string ᐁ(string a) { return a; }
}
