/*
 * FILE_NAME header record matched by the factory through IFC_FILE_NAME; it has index -1 and writes
 * one fixed line.
 */
using System.IO;

using Mirilix.IFC.Base;

namespace Mirilix.IFC.Header
{
    public class IFCFileName : IFCBasicObject
    {
        public const string IFC_FILE_NAME = "FILE_NAME";

        public IFCFileName():base(-1)
        {
        }

        public override void WriteToStream(Stream outputStream)
        {
            WriteLine("-->File name not implemented", outputStream, ";");
        }
    }
}
