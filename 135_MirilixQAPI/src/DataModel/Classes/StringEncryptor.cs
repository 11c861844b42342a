namespace Mirilix.Q.API.DataModel.Classes
{
    internal static class StringEncryptor
    {
        // Hidden strings are not decoded here: the text is returned as it is given.
        internal static string DeCrypt(string text, string key)
        {
            return text;
        }
    }
}
