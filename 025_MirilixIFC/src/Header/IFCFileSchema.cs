/*
 * FILE_SCHEMA header record matched by the factory through IFC_FILE_SCHEMA, always created with
 * index -1, and it writes a single fixed line.
 */
using System.IO;

using Mirilix.IFC.Base;

namespace Mirilix.IFC.Header
{
    public class IFCFileSchema : IFCBasicObject
    {
        public const string IFC_FILE_SCHEMA = "FILE_SCHEMA";

        public IFCFileSchema():base(-1)
        {
        }

        public override void WriteToStream(Stream outputStream)
        {
            WriteLine("-->File schema not implemented", outputStream, ";");
        }
    }
}
