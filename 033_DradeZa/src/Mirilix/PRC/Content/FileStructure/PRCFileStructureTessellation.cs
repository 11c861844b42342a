/*
 * Holds a file structure's tessellation section: a content base, a list of tessellations and user
 * data. Read checks the entity type id, then reads each tessellation through APRCTessBase.ReadFile
 * and checks a cancellation flag before each one. Write emits the type id, content base, count,
 * tessellations and user data in that order. The AddTessellation overloads append a mesh as a
 * plain or compressed 3D tessellation, or a line set as a wire tessellation, and return the new
 * entry's index.
 */
#region

using System;
using System.Collections.Generic;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Content.Data;
using Mirilix.PRC.Types;
using Mirilix.PRC.Types.Tess;

#endregion

namespace Mirilix.PRC.Content.FileStructure
{
    /// <summary>
    ///   PDF 32000-2008 Specification Section 13.6.3.3.2 Table 347 (entEFileStructureTessellation)
    /// </summary>
    public class PRCFileStructureTessellation : PRCDataType
    {
        #region Fields

        /// <summary>
        /// Written first by Write and compared by Read, which returns null for any other value.
        /// </summary>
        private const uint TypeId = 305;

        /// <summary>
        /// The two entity ids that the mesh overload of AddTessellation accepts. Any other id adds
        /// nothing.
        /// </summary>
        private const uint Tess3DTypeId = 172;

        private const uint Tess3DCompressedTypeId = 173;

        #endregion

        #region Properties

        public PRCContentPRCBase ContentPRCBase { get; private set; }

        /// <summary>
        /// Derived from the list, so the written count always matches the tessellations written
        /// after it.
        /// </summary>
        public uint TessellationCount
        {
            get { return (uint)this.Tessellations.Count; }
        }

        public List<APRCTessBase> Tessellations { get; private set; }

        public PRCUserData UserData { get; private set; }

        #endregion

        #region Public Constructors

        /// <summary>
        /// Used by Read, which assigns the content base, tessellation list and user data.
        /// </summary>
        public PRCFileStructureTessellation()
            : base(TypeId, false)
        {
            this.ContentPRCBase = null;
            this.Tessellations = new List<APRCTessBase>();
        }

        public PRCFileStructureTessellation(PRCFileStructure pFileStructure)
            : base(TypeId, false)
        {
            FileStructure = pFileStructure;

            ContentPRCBase = new PRCContentPRCBase(pFileStructure.ParentFile, IsReferenceable, null);
            this.Tessellations = new List<APRCTessBase>();
            this.UserData = new PRCUserData();
        }

        #endregion

        #region Public Methods and Operators

        public static PRCFileStructureTessellation Read(PRCReader prcReader, ref bool pLoadCancelled)
        {
            // The type id is consumed even on a mismatch, so a null return leaves the reader past
            // it.
            int nextEntityType = (int)prcReader.ReadUnsignedInteger();
            if (nextEntityType != TypeId)
            {
                return null;
            }

            prcReader.WriteString("");
            prcReader.Indent("FileStructureTessellation");

            PRCFileStructureTessellation retr = new PRCFileStructureTessellation();

            retr.ContentPRCBase = PRCContentPRCBase.Read(prcReader, retr.IsReferenceable, retr);

            uint tessCount = prcReader.ReadUnsignedInteger("TessellationCount");

            retr.Tessellations = new List<APRCTessBase>();

            for (int i = 0; i < tessCount; ++i)
            {
                // Each tessellation gets a numbered label in the reader's output before it is
                // read.
                prcReader.WriteString("Tessellation " + i);
                // The flag is checked before each tessellation. When it is set, Read returns null
                // partway through the section, without Dedent and with the tessellations read so
                // far discarded.
                if (pLoadCancelled)
                {
                    return null;
                }
                // A tessellation that throws is logged to the reader output and the error is passed
                // on, since the stream position is no longer reliable after a partial read.
                try
                {
                    retr.Tessellations.Add(APRCTessBase.ReadFile(prcReader));
                }
                catch (Exception e)
                {
                    prcReader.WriteString(e.Message);
                    throw;
                }
            }

            // User data follows the last tessellation, matching the order in Write.
            retr.UserData = PRCUserData.Read(prcReader);

            prcReader.Dedent("FileStructureTessellation");

            return retr;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Mirrors Read: type id, content base, count, each tessellation, user data.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(TypeId);
            this.ContentPRCBase.Write(pWriter, this.IsReferenceable);
            pWriter.WriteUnsignedInteger(this.TessellationCount);
            foreach (APRCTessBase tess in this.Tessellations)
            {
                tess.Write(pWriter);
            }
            this.UserData.Write(pWriter);
        }

        internal int AddTessellation(Part3DMesh pMesh, uint entityId)
        {
            // The index is the count before the append. For example, with three tessellations and
            // entityId 173, a compressed tessellation is added at index 3 and 3 is returned.
            long tessId = this.TessellationCount;

            switch (entityId)
            {
                case Tess3DTypeId:
                    this.Tessellations.Add(new PRCTess3D(pMesh));
                    break;
                case Tess3DCompressedTypeId:
                    this.Tessellations.Add(new PRCTess3DCompressed(pMesh));
                    break;
                default:
                    // An unknown entity id returns -1 and leaves the list unchanged.
                    return -1;
            }

            return (int)tessId;
        }

        /// <summary>
        /// Always appends a wire tessellation and returns its index, taken as the count before the
        /// append.
        /// </summary>
        internal int AddTessellation(Part3DLines pLines)
        {
            long tessId = this.TessellationCount;

            this.Tessellations.Add(new PRCTess3DWire(pLines));

            return (int)tessId;
        }

        #endregion
    }
}
