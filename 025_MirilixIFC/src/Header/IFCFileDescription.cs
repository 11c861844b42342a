/*
 * FILE_DESCRIPTION header record carrying the keyword the factory matches and index -1;
 * WriteToStream emits only one fixed text line through WriteLine.
 */
using System.IO;

using Mirilix.IFC.Base;

namespace Mirilix.IFC.Header
{
    public class IFCFileDescription : IFCBasicObject
    {
        public const string IFC_FILE_DESCRIPTION = "FILE_DESCRIPTION";

        public IFCFileDescription():base(-1)
        {
        }

        public override void WriteToStream(Stream outputStream)
        {
            WriteLine("-->File description not implemented", outputStream, ";");
        }
    }
}
