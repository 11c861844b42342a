namespace DradeZa
{
    /// <summary>
    /// Marks a built-in text of the engine for translation: Default gives the text in the
    /// default (English) language, as written at the call. The preferences use it for the
    /// first value of their default strings; the translated resources replace them later.
    /// </summary>
    internal static class L
    {
        internal static string Default(string pText)
        {
            return pText;
        }
    }
}
