/*
 * Writes the DATA line and then the ENDSEC line at once, each through WriteLine with ';', so the
 * section it emits contains no entity lines.
 */
using Mirilix.IFC.Base;
using System.IO;

namespace Mirilix.IFC.Data
{
    public class IFCData : IFCBasicObject
    {
        public const string IFC_DATA = "DATA";

        public IFCData() : base(-1) { }

        public override void WriteToStream(Stream stream)
        {
            WriteLine(IFC_DATA, stream, ";");

            WriteLine(IFC_ENDSEC, stream, ";");
        }
    }
}
