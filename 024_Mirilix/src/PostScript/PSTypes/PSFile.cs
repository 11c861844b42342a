/*
 * Represents a PostScript file object whose byte and line reads all go to a wrapped PSReadStream;
 * PSEncryptedFile supplies its decrypting stream through the stream-taking constructor.
 */
using Mirilix.PostScript;
using Mirilix.PostScript.Streams;

namespace Mirilix.PostScript.PSTypes
{
    public class PSFile : PSObject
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

		internal PSReadStream ReadStream 
		{ 
			get 
			{
				return m_oReadStream;
			}
		}
    }
}
