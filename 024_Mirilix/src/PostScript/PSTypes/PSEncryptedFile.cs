/*
 * Reads a stream through the eexec-decrypting reader and, while it is being built, discards the
 * first four bytes read from that reader, first skipping six raw header bytes when the interpreter
 * calls for them.
 */
using Mirilix.Fonts;
using Mirilix.PostScript;
using Mirilix.PostScript.Streams;

namespace Mirilix.PostScript.PSTypes
{
	public class PSEncryptedFile : PSFile
	{
		public PSEncryptedFile(PSString pString)
			: base(new PSEexecReadStream(pString))
		{
			ReadByteNoEOLCheck();
			ReadByteNoEOLCheck();
			ReadByteNoEOLCheck();
			ReadByteNoEOLCheck();
		}

		public PSEncryptedFile(PSInterpreter pInterpreter, PSReadStream pReadStream)
			: base(new PSEexecReadStream(pReadStream.Stream))
		{
			if (pInterpreter.Uses6ByteHeader == true)
			{
				for (int iIter = 0; iIter < 6; iIter++)
				{
					pReadStream.ReadByte();
				}
			}

			ReadByteNoEOLCheck();
			ReadByteNoEOLCheck();
			ReadByteNoEOLCheck();
			ReadByteNoEOLCheck();
		}
	}
}
