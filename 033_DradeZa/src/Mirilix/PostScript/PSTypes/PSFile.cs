/*
 * Wraps a PSReadStream as a PostScript file object and forwards each read to it; PSEncryptedFile
 * reuses it by passing a decrypting stream to the constructor.
 */
using Mirilix.PostScript.Streams;

namespace Mirilix.PostScript.PSTypes
{
	internal class PSFile : PSObject
	{
        protected PSReadStream m_oReadStream;

        internal PSFile(string pFileName)
        {

        }
        
        internal PSFile(PSReadStream pReadStream)
		{
			m_oReadStream = pReadStream;
		}

		public virtual int ReadByte()
		{
			return m_oReadStream.ReadByte();
		}

		public virtual int ReadByteNoEOLCheck()
		{
			return m_oReadStream.ReadByteNoEOLCheck();
		}

		public virtual string ReadLine()
		{
			return m_oReadStream.ReadLine();
		}

        internal PSReadStream ReadStream { get { return m_oReadStream; } }

	}

}
