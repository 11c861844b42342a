using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;

namespace Mirilix.Tests.Part100
{
    // Reads back what the engine saved: the file's streams, Flate ones inflated (past their two
    // byte zlib header), one after another.
    internal static class SavedPdf
    {
        public static string Streams(string pPath)
        {
            Encoding latin1 = Encoding.GetEncoding("iso-8859-1");
            var text = new StringBuilder();
            foreach (Match m in Regex.Matches(latin1.GetString(File.ReadAllBytes(pPath)), @"<<([^<>]*)>>\s*stream\r?\n(.*?)endstream", RegexOptions.Singleline))
            {
                byte[] data = latin1.GetBytes(m.Groups[2].Value);
                if (!m.Groups[1].Value.Contains("/FlateDecode"))
                {
                    text.Append(m.Groups[2].Value);
                    continue;
                }
                using (var inflate = new DeflateStream(new MemoryStream(data, 2, data.Length - 2), CompressionMode.Decompress))
                using (var reader = new StreamReader(inflate, latin1))
                {
                    text.Append(reader.ReadToEnd()).Append('\n');
                }
            }
            return text.ToString();
        }
    }
}
