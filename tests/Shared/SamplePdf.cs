using System.IO;
using System.Text;

namespace Mirilix.Tests
{
    // Writes a small PDF by hand for the engine's, the renderer's and the preview's tests: the given
    // objects numbered from 1 (the first is the catalog), their cross-reference table and trailer.
    internal static class SamplePdf
    {
        /// <param name="pShift">spaces put before the first object after the offsets were counted,
        /// as a damaged file's stale offsets are</param>
        /// <param name="pTrailer">more trailer entries (e.g. /Encrypt and /ID)</param>
        public static string Write(string pPath, string[] pObjects, int pShift = 0, string pTrailer = "")
        {
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new int[pObjects.Length];
            for (int i = 0; i < pObjects.Length; i++)
            {
                offsets[i] = pdf.Length;
                pdf.Append(' ', i == 0 ? pShift : 0).Append(i + 1).Append(" 0 obj\n").Append(pObjects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(pObjects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
            {
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            }
            pdf.Append("trailer\n<< /Size ").Append(pObjects.Length + 1).Append(" /Root 1 0 R").Append(pTrailer).Append(" >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            // Latin-1 keeps each char one byte, so binary stream data written as chars stays as is.
            File.WriteAllBytes(pPath, Encoding.GetEncoding("iso-8859-1").GetBytes(pdf.ToString()));
            return pPath;
        }

        // Writes pName, one of the PDFs embedded in the test assembly (tests/034_DradeZa/data), into pDir.
        public static string WriteEmbedded(string pDir, string pName)
        {
            string path = Path.Combine(pDir, pName);
            using (Stream resource = typeof(SamplePdf).Assembly.GetManifestResourceStream("Mirilix.Tests.Pdf." + pName))
            using (Stream file = File.Create(path))
            {
                resource.CopyTo(file);
            }
            return path;
        }
    }
}
