using System;
using System.IO;
using ICSharpCode.SharpZipLib.Checksum;

namespace DradeZa.Remote
{
    /// <summary>
    /// A file stream over a local copy of a remote (Studio) document, with the CRC the server holds
    /// for it. Opened writeable it (re)writes the copy; opened read-only it reads an existing copy.
    /// A shared stream lets other documents open the same file meanwhile.
    /// </summary>
    public class TempFileStream : FileStream
    {
        private readonly string m_sCRC;
        private readonly bool m_bShared;
        private readonly bool m_bFlag;

        public TempFileStream(string pFilePath, bool pWriteable, bool pShared)
            : this(pFilePath, null, pWriteable, pShared)
        {
        }

        /// <param name="pCRC">The expected CRC-32 of the file as a hex string (as the server sends it); may be null.</param>
        /// <param name="pFlag">One more flag one caller passes (true); its meaning is not shown by the callers, it is kept for Clone.</param>
        public TempFileStream(string pFilePath, string pCRC, bool pWriteable, bool pShared, bool pFlag = false)
            : base(pFilePath,
                   pWriteable ? FileMode.Create : FileMode.Open,
                   pWriteable ? FileAccess.ReadWrite : FileAccess.Read,
                   pShared ? (FileShare.ReadWrite | FileShare.Delete) : FileShare.Read)
        {
            m_sCRC = pCRC;
            m_bShared = pShared;
            m_bFlag = pFlag;
        }

        /// <summary>The expected CRC given when the stream was opened.</summary>
        public string CRC
        {
            get { return m_sCRC; }
        }

        /// <summary>
        /// True when the file's CRC-32 equals the expected one (or when none was given, as there is
        /// nothing to check against). The stream position is kept.
        /// </summary>
        public bool CheckCRC()
        {
            if (string.IsNullOrEmpty(m_sCRC))
                return true;

            uint uExpected;
            try
            {
                uExpected = Convert.ToUInt32(m_sCRC.Trim(), 16);
            }
            catch (FormatException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }

            long lPos = Position;
            try
            {
                Position = 0;
                var crc = new Crc32();
                byte[] buffer = new byte[81920];
                int n;
                while ((n = Read(buffer, 0, buffer.Length)) > 0)
                {
                    crc.Update(new ArraySegment<byte>(buffer, 0, n));
                }
                return (uint)crc.Value == uExpected;
            }
            finally
            {
                Position = lPos;
            }
        }

        /// <summary>
        /// Closes the stream; with pCheckCRC the file is checked against the expected CRC first.
        /// </summary>
        /// <returns>false when the file was checked and does not match its CRC</returns>
        public bool Close(bool pCheckCRC)
        {
            bool bValid = !pCheckCRC || CheckCRC();
            Close();
            return bValid;
        }

        /// <summary>
        /// A second read-only stream over the same file (for a copy of the document that reads it
        /// independently of this one).
        /// </summary>
        public TempFileStream Clone()
        {
            return new TempFileStream(Name, m_sCRC, false, m_bShared, m_bFlag);
        }
    }
}
