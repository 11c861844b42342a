using System.IO;

namespace Mirilix.Core.Utilities.IO
{
    /// <summary>
    /// CRC32 of a file, as the IEEE 802.3 CRC32 (ISO 3309; reflected polynomial 0xEDB88320,
    /// seed and final xor 0xFFFFFFFF) that ICRC32Algorithm names. The string form is the server's:
    /// eight lowercase hex digits (see 087 SessionMarkupStorage), e.g. 0x1A2B gives "00001a2b".
    /// </summary>
    public static class CRC32
    {
        private static readonly uint[] s_Table = BuildTable();

        private static uint[] BuildTable()
        {
            var table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[i] = c;
            }
            return table;
        }

        /// <summary>The CRC32 of the file's bytes as eight lowercase hex digits.</summary>
        public static string CRCString(string pFileName)
        {
            uint crc = 0xFFFFFFFFu;
            var buffer = new byte[81920];
            using (var stream = new FileStream(pFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    for (int i = 0; i < read; i++)
                        crc = s_Table[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
                }
            }
            return (crc ^ 0xFFFFFFFFu).ToString("x8");
        }
    }
}
