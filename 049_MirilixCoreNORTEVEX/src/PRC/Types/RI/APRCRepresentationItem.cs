/*
 * Defines the shared base for representation items read from a PRC stream and the dispatcher that
 * picks the concrete reader from a type code. A subclass reader creates its instance, sets its own
 * properties and calls ReadBase, which fills the graphics content and two indices from the stream.
 * Both indices are stored in the stream as the index plus one and are kept here zero-based.
 * WriteBase reverses that. The static Read consumes the type code itself, so every subclass reader
 * it calls receives false for reading the type again. GetUniqueIdString needs both FileStructure
 * and the graphics content already set, as ReadBase leaves them.
 */
using System;

using Mirilix.Core.NORTEVEX.PRC.Content;
using Mirilix.Core.NORTEVEX.PRC.Content.FileStructure;

namespace Mirilix.Core.NORTEVEX.PRC.Types.RI
{
    public abstract class APRCRepresentationItem : PRCDataType
    {
        public PRCContentPRCBaseWithGraphics ContentPRCBaseWithGraphics { get; protected set; }
        public int LocalCoordSystemIndex { get; protected set; }
        public int TessIndex { get; protected set; }

        // ctor
        public APRCRepresentationItem(uint pType)
            : base(pType, true)
        {
            ContentPRCBaseWithGraphics = null;
            LocalCoordSystemIndex = 0;
            TessIndex = 0;
        }

        // methods
        // read (properties have been set by subclass)
        protected void ReadBase(PRCReader prcReader)
        {
            FileStructure = prcReader.CurrentFileStructure;

            ContentPRCBaseWithGraphics = PRCContentPRCBaseWithGraphics.Read(prcReader, IsReferenceable, this);

            // The stream holds the index plus one, so a stored 0 becomes -1 here. WriteBase adds
            // the one back, so -1 is written as 0 again.
            LocalCoordSystemIndex = (int)prcReader.ReadUnsignedInteger() - 1;
            prcReader.WriteString("LocalCoordinateSystemIndex: " + LocalCoordSystemIndex);

            TessIndex = (int)prcReader.ReadUnsignedInteger() - 1;
            prcReader.WriteString("TessIndex: " + TessIndex);
        }

        // write properties
        protected void WriteBase(PRCWriter pWriter)
        {
            // Throws NullReferenceException unless ContentPRCBaseWithGraphics was filled by
            // ReadBase or set by a subclass. The write order must mirror ReadBase: content first,
            // then the two indices.
            ContentPRCBaseWithGraphics.Write(pWriter, IsReferenceable);
            pWriter.WriteUnsignedInteger((uint)(LocalCoordSystemIndex + 1));
            pWriter.WriteUnsignedInteger((uint)(TessIndex + 1));
        }

        internal static APRCRepresentationItem Read(PRCReader prcReader, PRCFileStructure pFileStructure)
        {
            // The type code is consumed here, which is why each subclass reader below is called
            // with false.
            var type = prcReader.ReadUnsignedInteger();
            switch (type)
            {
                case (int)232:
                    return PRCCyrariaModel.Read(prcReader, pFileStructure, false);
                case (int)233:
                    return PRCCurve.Read(prcReader, pFileStructure, false);
                case (int)234:
                    return PRCDirection.Read(prcReader, false);
                case (int)235:
                    return PRCPlane.Read(prcReader, false);
                case (int)236:
                    return PRCPointSet.Read(prcReader, false);
                case (int)237:
                    return PRCPolyCyrariaModel.Read(prcReader, pFileStructure, false);
                case (int)238:
                    return PRCPolyWire.Read(prcReader, false);
                case (int)239:
                    return PRCSet.Read(prcReader, pFileStructure, false);
                case (int)240:
                    return PRCCoordinateSystem.Read(prcReader, false);
                default:
                    // An unknown code is only logged, and null is returned. Nothing after the type
                    // code has been read, so the caller must handle null and cannot assume the
                    // stream sits past the item.
                    prcReader.WriteString("unknown RepresentationItem type " + type);
                    return null;
            }
        }

        public string GetUniqueIdString()
        {
            // FileStructure comes from ReadBase and the identifier from the graphics content.
            // Calling this on an item that was never read fails on the null content.
            return GetUniqueIdString(FileStructure.FileStructureHeader.FileStructureID, this.Type, ContentPRCBaseWithGraphics.ContentPRCBase.PRCUniqueIdentifier);
        }

        internal abstract void Write(PRCWriter pWriter);
    }
}
