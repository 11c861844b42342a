using System.IO;

namespace CalvoNia.Utils
{
    public static class EscapeCharsUtil
    {
        /// <summary>
        /// Replaces each invalid file-name character with "-", so "a/b:c" becomes "a-b-c". A null
        /// filename throws.
        /// </summary>
        public static string GetFilenameEscaped(string filename)
        {
            //Get a list of invalid filename characters
            char[] invalids = Path.GetInvalidFileNameChars();

            //Split the filename into an array, joining it on the invalid characters
            var none_hidden = string.Join("-", filename.Split(invalids));

            return none_hidden;

        }
    }
}
