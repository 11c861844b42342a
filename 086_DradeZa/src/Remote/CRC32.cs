using System;
using System.IO;
using ICSharpCode.SharpZipLib.Checksum;

namespace Mirilix.Core.Utilities.IO
{
    /// <summary>
    /// CRC32 of a file: the IEEE 802.3 CRC32 (ISO 3309) that ICRC32Algorithm names, computed by
    /// SharpZipLib's Crc32 as the Brewery's stamps do. The string form is the server's: eight
    /// lowercase hex digits (see 087 SessionMarkupStorage), e.g. 0x1A2B gives "00001a2b".
    /// </summary>
    public static class CRC32
    {
        /// <summary>The CRC32 of the file's bytes as eight lowercase hex digits.</summary>
        public static string CRCString(string pFileName)
        {
            using (var stream = new FileStream(pFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return unchecked((uint)CalculateCRCStream(stream)).ToString("x8");
            }
        }

        /// <summary>The CRC32 of the bytes as eight lowercase hex digits.</summary>
        public static string CRCString(byte[] pBytes)
        {
            return Compute(pBytes).ToString("x8");
        }

        /// <summary>The CRC32 of the stream's bytes from its position to its end, as eight lowercase hex digits.</summary>
        public static string CRCString(Stream pStream)
        {
            return unchecked((uint)CalculateCRCStream(pStream)).ToString("x8");
        }

        /// <summary>True when the file exists and its CRC32 string is the one given.</summary>
        public static bool CRCCheck(string pFileName, string pCRC)
        {
            return File.Exists(pFileName) && string.Equals(CRCString(pFileName), pCRC, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The CRC32 of the file's bytes, as the signed value the server keeps.</summary>
        public static int CalculateCRC(string pFileName)
        {
            using (var stream = new FileStream(pFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return CalculateCRCStream(stream);
            }
        }

        /// <summary>The CRC32 of the bytes, as the signed value the server keeps.</summary>
        public static int CalculateCRC(byte[] pBytes)
        {
            return unchecked((int)Compute(pBytes));
        }

        /// <summary>The CRC32 of the bytes (format it "x8" for the server's string form).</summary>
        public static uint Compute(byte[] pBytes)
        {
            var crc = new Crc32();
            crc.Update(pBytes);
            return (uint)crc.Value;
        }

        /// <summary>The CRC32 of the stream's bytes from its position to its end, as the signed value the server keeps.</summary>
        public static int CalculateCRCStream(Stream pStream)
        {
            var crc = new Crc32();
            var buffer = new byte[81920];
            int read;
            while ((read = pStream.Read(buffer, 0, buffer.Length)) > 0)
            {
                crc.Update(new ArraySegment<byte>(buffer, 0, read));
            }
            return unchecked((int)crc.Value);
        }
    }
}
