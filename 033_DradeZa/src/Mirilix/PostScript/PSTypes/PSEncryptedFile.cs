/*
 * Reads through a PSEexecReadStream built over either a PSString or another read stream, and reads
 * away the first four bytes of that stream, so the first later read returns the fifth byte.
 */
using Mirilix.PostScript.Streams;

namespace Mirilix.PostScript.PSTypes
{
	internal class PSEncryptedFile : PSFile
	{
	    public PSEncryptedFile(PSString pString)
            : base((PSReadStream)new PSEexecReadStream(pString))
		{
			this.ReadByteNoEOLCheck();
			this.ReadByteNoEOLCheck();
			this.ReadByteNoEOLCheck();
			this.ReadByteNoEOLCheck();
		}

        public PSEncryptedFile(PSInterpreter pInterpreter, PSReadStream pReadStream)
            : base((PSReadStream)new PSEexecReadStream(pReadStream.ReadStream))
        {
            // When the interpreter flag is set, six bytes are read from pReadStream itself, after
            // the base constructor has already wrapped its inner stream.
            if (pInterpreter.CharstringEexecEncryptionActivatedDuringFontParsing)
            {
                for (int i = 0; i < 6; ++i)
                    pReadStream.ReadByte();
            }

            this.ReadByteNoEOLCheck();
            this.ReadByteNoEOLCheck();
            this.ReadByteNoEOLCheck();
            this.ReadByteNoEOLCheck();
        }
	}
}
