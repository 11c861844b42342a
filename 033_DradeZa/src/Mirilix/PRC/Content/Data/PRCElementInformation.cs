/*
 * Reads a flag and, only when it is set, a graphic context, then writes the same items back in
 * that order; reading wraps the work in a named Indent/Dedent scope.
 */
using Mirilix.PRC.Types;

namespace Mirilix.PRC.Content.Data
{
    public class PRCElementInformation
    {
        public bool HasGraphics { get; private set; }
        public uint GraphicsCount { get; private set; }
        public PRCGraphicsData Graphics { get; private set; }
        
        public PRCElementInformation()
        {
            //STAGE I
            HasGraphics = false;
            // Neither reading nor writing changes this value, so it stays 1.
            GraphicsCount = 1;

            Graphics = null;
        }

        internal static PRCElementInformation ReadElementData(PRCReader binaryReadFile)
        {
            binaryReadFile.Indent("ElementInformation");
            PRCElementInformation result = new PRCElementInformation();

            //STAGE I
            result.HasGraphics = binaryReadFile.ReadBoolean("HasGraphics");

            // When the flag is false, Graphics stays null.
            if (result.HasGraphics)
                result.Graphics = binaryReadFile.ReadGraphicContext();

            binaryReadFile.Dedent("ElementInformation");
            return result;
        }

        internal void Write(PRCWriter binaryWriteFile)
        {
            //STAGE I
            binaryWriteFile.WriteBoolean(HasGraphics);

            // Needs Graphics to be set whenever HasGraphics is true; apart from the constructor,
            // only ReadElementData assigns either of them.
            if (HasGraphics)
                binaryWriteFile.WriteGraphicContext(Graphics);
        }
    }
}
