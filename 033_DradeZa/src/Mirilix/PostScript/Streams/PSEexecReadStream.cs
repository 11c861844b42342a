/*
 * Decrypts PostScript eexec data byte by byte while reading from an underlying stream. Each output
 * byte is the input byte XORed with the key's high byte. The key then advances from the encrypted
 * input byte, so bytes must be read in order from the start. ReadByte also folds CR LF into a
 * single CR. DecryptCharString decrypts a whole string at once with its own fresh key.
 */
using System.IO;

namespace Mirilix.PostScript.Streams
{
    internal class PSEexecReadStream : PSReadStream
    {
        /// <summary>
        /// This key is shared by ReadByte and ReadByteNoEOLCheck, so both continue one cipher
        /// sequence.
        /// </summary>
        private ushort m_nCipherKey;

        public PSEexecReadStream(Stream pStream) : base(pStream)
        {
            this.m_nCipherKey = 55665;
        }

        public PSEexecReadStream(Mirilix.PostScript.PSTypes.PSString pString) : base(pString)
        {
            this.m_nCipherKey = 4330;
        }

        public override int ReadByte()
        {
            int num = this.m_oStream.ReadByte();
            if (num == -1)
            {
                return -1;
            }
            // With the starting key 55665 (0xD971), the first byte is XORed with 0xD9.
            byte num2 = (byte) (num ^ (this.m_nCipherKey >> 8));
            this.m_nCipherKey = (ushort) ((((num + this.m_nCipherKey) * 0xce6d) + 0x58bf) & 0xffff);
            // A decrypted LF right after a CR is skipped by reading the next byte, so CR LF yields
            // one CR.
            if ((num2 == 10) && this.m_bCarriageReturn)
            {
                return this.ReadByte();
            }
            if (num2 == 13)
            {
                this.m_bCarriageReturn = true;
                return num2;
            }
            this.m_bCarriageReturn = false;
            return num2;
        }

        public override int ReadByteNoEOLCheck()
        {
            int num = this.m_oStream.ReadByte();
            if (num == -1)
            {
                return -1;
            }
            byte num2 = (byte) (num ^ (this.m_nCipherKey >> 8));
            this.m_nCipherKey = (ushort) ((((num + this.m_nCipherKey) * 0xce6d) + 0x58bf) & 0xffff);
            return num2;
        }

        public static Stream DecryptCharString(Mirilix.PostScript.PSTypes.PSString pString, int pLenIV)
        {
            ushort num = 4330;
            byte[] buffer = new byte[pString.Decoded.Length];
            for (int i = 0; i < buffer.Length; i++)
            {
                int num3 = pString.Decoded[i];
                byte num4 = (byte) (num3 ^ (num >> 8));
                num = (ushort) ((((num3 + num) * 0xce6d) + 0x58bf) & 0xffff);
                buffer[i] = num4;
            }
            // Starting at pLenIV skips that many leading decrypted bytes.
            return new MemoryStream(buffer) { Position = pLenIV };
        }
    }
}
