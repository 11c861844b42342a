/*
 * Holds the three-character signature at the start of a PRC stream. Write always emits the
 * characters 'P', 'R', 'C', whatever an instance holds, while Read copies three raw bytes into a
 * new instance.
 */
namespace Mirilix.NORTEVEX.PRC.Content.Data
{
    public class PRCSignature
    {
        /// <summary>
        /// Each instance gets its own array preset to 'P', 'R', 'C'; the property returns this same
        /// array, so Read and callers change it in place.
        /// </summary>
        protected char[] m_SignatureCharacters = new char[] { 'P', 'R', 'C' };
        public char[] SignatureCharacters
        {
            get
            {
                return m_SignatureCharacters;
            }
        }

        public PRCSignature()
        {
        }

        public static void Write(PRCWriter pWriter)
        {
            pWriter.WriteCharacter('P');
            pWriter.WriteCharacter('R');
            pWriter.WriteCharacter('C');
        }

        public static PRCSignature Read(PRCReader prcReader)
        {
            PRCSignature result = new PRCSignature();
            byte[] bytes = prcReader.ReadBytes(3);
            // A short read gives null instead of a signature; the bytes are stored as read, with
            // no comparison against 'P', 'R', 'C'.
            if (bytes == null || bytes.Length != 3)
            {
                return null;
            }
            result.SignatureCharacters[0] = (char)bytes[0];
            result.SignatureCharacters[1] = (char)bytes[1];
            result.SignatureCharacters[2] = (char)bytes[2];
            return result;
        }
    }
}
