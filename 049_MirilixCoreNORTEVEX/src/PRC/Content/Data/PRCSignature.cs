using System.Linq;

namespace Mirilix.Core.NORTEVEX.PRC.Content.Data
{
    /// <summary>
    ///     <para>PRC signature class, the signature is a sequence of 3 characters, PRC is the signature we are recognizing.
    ///     </para>
    /// </summary>
    public class PRCSignature
    {
        public char[] SignatureCharacters
        {
            get { return m_SignatureCharacters; }
        }

        protected char[] m_SignatureCharacters = new char[3] {'P', 'R', 'C'};

        /// <summary>
        ///     Initializes a new instance of the <see cref="PRCSignature" /> class.
        /// </summary>
        public PRCSignature()
        {
        }

        /// <summary>
        ///     Write the Signature to a BitStream
        /// </summary>
        /// <param name="pWriter">The PRCWriter </param>
        public static void Write(PRCWriter pWriter)
        {
            // Write signature directly to BitStream
            // The signature emulate a character

            pWriter.WriteCharacter('P');
            pWriter.WriteCharacter('R');
            pWriter.WriteCharacter('C');
        }

        /// <summary>
        ///     Read the PRC Signature from a BitStream
        /// </summary>
        /// <param name="prcReader">The PRCReader </param>
        /// <returns> A new Signature</returns>
        public static PRCSignature Read(PRCReader prcReader)
        {
            PRCSignature signature = new PRCSignature();
            byte[] bytes = prcReader.ReadBytes(3);

            if (bytes == null || bytes.Length != 3)
                return null;

            signature.SignatureCharacters[0] = (char) bytes[0];
            signature.SignatureCharacters[1] = (char) bytes[1];
            signature.SignatureCharacters[2] = (char) bytes[2];

            return signature;
        }
    }
}
