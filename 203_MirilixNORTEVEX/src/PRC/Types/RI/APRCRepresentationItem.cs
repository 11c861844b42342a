/*
 * Base for representation items. It dispatches on a type tag to the matching subclass reader and
 * handles the fields every item shares. A subclass reader calls ReadBase first, which captures the
 * reader's current file structure, the graphics-bearing base content, and two indexes that are
 * stored one-based and kept zero-based. WriteBase writes the same fields back in the same order.
 * GetUniqueIdString builds a hex string from the file structure id, the item type and the item's
 * unique identifier.
 */
using System;
using System.IO;
using Mirilix.NORTEVEX.PRC.Content;
using Mirilix.NORTEVEX.PRC.Content.Data;
using Mirilix.NORTEVEX.PRC.Content.FileStructure;
using Mirilix.NORTEVEX.PRC.Content.These;
using Mirilix.NORTEVEX.PRC.Types;

namespace Mirilix.NORTEVEX.PRC.Types.RI
{
    public abstract class APRCRepresentationItem : PRCDataType
    {
        internal static APRCRepresentationItem Read(PRCReader prcReader, PRCFileStructure pFileStructure)
        {
            // The tag is consumed here, so every subclass reader is called with pReadType false to
            // avoid reading it twice. An unrecognised tag returns null with only the tag consumed.
            switch (prcReader.ReadUnsignedInteger(null))
            {
                case PRCType.RI_CYRARIA_MODEL:
                    return PRCCyrariaModel.Read(prcReader, pFileStructure, false);
                case PRCType.RI_CURVE:
                    return PRCCurve.Read(prcReader, pFileStructure, false);
                case PRCType.RI_DIRECTION:
                    return PRCDirection.Read(prcReader, false);
                case PRCType.RI_PLANE:
                    return PRCPlane.Read(prcReader, false);
                case PRCType.RI_POINT_SET:
                    return PRCPointSet.Read(prcReader, false);
                case PRCType.RI_POLY_CYRARIA_MODEL:
                    return PRCPolyCyrariaModel.Read(prcReader, pFileStructure, false);
                case PRCType.RI_POLY_WIRE:
                    return PRCPolyWire.Read(prcReader, false);
                case PRCType.RI_SET:
                    return PRCSet.Read(prcReader, pFileStructure, false);
                case PRCType.RI_COORDINATE_SYSTEM:
                    return PRCCoordinateSystem.Read(prcReader, false);
                default:
                    return null;
            }
        }

        public PRCContentPRCBaseWithGraphics ContentPRCBaseWithGraphics { get; protected set; }

        public int LocalCoordSystemIndex { get; protected set; }

        public int TessIndex { get; protected set; }


        public APRCRepresentationItem(uint pType) : base(pType, true)
        {
            ContentPRCBaseWithGraphics = null;
            LocalCoordSystemIndex = 0;
            TessIndex = 0;
        }

        protected void ReadBase(PRCReader prcReader)
        {
            // Set from the reader, replacing any value assigned before this call.
            this.FileStructure = prcReader.CurrentFileStructure;
            this.ContentPRCBaseWithGraphics = PRCContentPRCBaseWithGraphics.Read(prcReader, IsReferenceable, this);
            // A stored 0 gives -1 for no coordinate system, and stored 3 gives 2; TessIndex below
            // is converted the same way.
            this.LocalCoordSystemIndex = (int)prcReader.ReadUnsignedInteger() - 1;
        prcReader.WriteString("LocalCoordinateSystemIndex: " + LocalCoordSystemIndex);
            this.TessIndex = (int)prcReader.ReadUnsignedInteger() - 1;
            prcReader.WriteString("TessIndex: " + TessIndex);

        }

        internal abstract void Write(PRCWriter pWriter);


        protected void WriteBase(PRCWriter pWriter)
        {
            ContentPRCBaseWithGraphics.Write(pWriter, IsReferenceable);
            // Adding one reverses ReadBase, so -1 is written as 0.
            pWriter.WriteUnsignedInteger((uint)(LocalCoordSystemIndex + 1));
            pWriter.WriteUnsignedInteger((uint)(TessIndex + 1));
        }



        public string GetUniqueIdString()
        {
            var memoryStream = new MemoryStream();

            var bitWriter = new PRCWriter(memoryStream);

            // Needs FileStructure with its header, and ContentPRCBaseWithGraphics, to be set as
            // ReadBase leaves them.
            FileStructure.FileStructureHeader.FileStructureID.Write(bitWriter);
            bitWriter.WriteUnsignedInteger(Type);
            bitWriter.WriteUnsignedInteger(ContentPRCBaseWithGraphics.ContentPRCBase.PRCUniqueIdentifier);
            bitWriter.Close();

            string uniqueID = "";
            byte[] data = memoryStream.ToArray();

            // Only ByteCount bytes are encoded, each as two lowercase hex digits, so bytes 0x0A
            // and 0xFF give "0aff".
            for (int i = 0; i < bitWriter.ByteCount; ++i)
            {
                uniqueID += data[i].ToString("x2");
            }

            return uniqueID;
        }
    }
}
