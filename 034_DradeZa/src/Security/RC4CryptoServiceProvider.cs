/*
 * Runs the RC4 stream cipher in place: ProcessKey builds a 256-byte permutation from the key, then
 * each ComputeData overload steps two indices, swaps box entries and XORs one keystream byte into
 * each data byte, so one call both encrypts and decrypts.
 */
using DradeZa.PDFTypes;

namespace DradeZa.Security
{
    class RC4CryptoServiceProvider
    {
        private const long BOXLEN = 256;

        public RC4CryptoServiceProvider()
        {
        }

        public void ComputeData(byte[] pInput, byte[] pKey)
        {
            // Byte indices wrap at 256 by themselves, so 255 + 1 becomes 0.
            byte i = 0;
            byte j = 0;

            byte[] nLocBox = ProcessKey(pKey);

            int nCount = pInput.Length;

            for (long x = 0; x < nCount; x++)
            {
                i += 1;
                j += (byte)(nLocBox[i]);

                byte tempSwapByte = nLocBox[i];
                nLocBox[i] = nLocBox[j];
                nLocBox[j] = tempSwapByte;

                byte dataByte = pInput[x];
                // The byte cast wraps the sum, so 200 + 100 selects entry 44.
                byte k = nLocBox[(byte)(nLocBox[i] + nLocBox[j])];

                // final transformation
                pInput[x] = (byte)(dataByte ^ k);
            }
        }

        public void ComputeData(PDFBlockStream pInput, byte[] pKey)
        {
            byte i = 0;
            byte j = 0;

            byte[] nLocBox = ProcessKey(pKey);

            // The delegate captures i, j and the box, so the keystream state carries across bytes
            // in the order the stream supplies them.
            pInput.ProcessDataInOrder(delegate (ref byte dataByte)
            {
                i += 1;
                j += (byte)(nLocBox[i]);

                byte tempSwapByte = nLocBox[i];
                nLocBox[i] = nLocBox[j];
                nLocBox[j] = tempSwapByte;

                byte tempDataByte = dataByte;
                byte k = nLocBox[(byte)(nLocBox[i] + nLocBox[j])];

                // final transformation
                dataByte = (byte)(tempDataByte ^ k);
            });
        }

        private byte[] ProcessKey(byte[] pKey)
        {
            long keyLen = pKey.Length;

            byte[] nLocBox = new byte[BOXLEN];
            for (long x = 0; x < BOXLEN; x++)
            {
                nLocBox[x] = (byte)(x);
            }

            long y = 0;
            for (long x = 0; x < BOXLEN; x++)
            {
                // Key bytes repeat cyclically, so a 5-byte key reuses pKey[0] at x = 5, and an
                // empty key makes the modulo divide by zero.
                y = (y + (long)(nLocBox[x]) + (long)(pKey[x % keyLen])) % BOXLEN;

                byte tempSwapByte = nLocBox[x];
                nLocBox[x] = nLocBox[y];
                nLocBox[y] = tempSwapByte;
            }

            return nLocBox;
        }
    }
}
