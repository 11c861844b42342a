/*
 * Holds a file structure's global section: a content base carrying one reserved attribute with the
 * internal version, a list of referenced file structure ids, the internal global data tables and
 * user data. ReadFile checks the leading entity type id and then reads the parts in a fixed order,
 * and Write emits the type id and the same parts in the same order, so the two must change
 * together. The Add methods append styles, materials, colors and line patterns to the global data
 * and return the zero-based index that callers use to refer to the new entry.
 */
#region

using System.Collections.Generic;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Content.Data;
using Mirilix.PRC.Exceptions;
using Mirilix.PRC.Types;
using Mirilix.PRC.Types.Graphics;
using Mirilix.PRC.Types.Misc;
using SlimDX;
using SlimDX.Direct3D9;

#endregion

namespace Mirilix.PRC.Content.FileStructure
{
    /// <summary>
    ///   PDF 32000-2008 Specification Section 13.6.3.1 Table 343 (entEFileStructureGlobals)
    /// </summary>
    public class PRCFileStructureGlobals : PRCDataType
    {
        #region Fields

        /// <summary>
        /// Written first by Write and compared by ReadFile; any other value at the stream position
        /// makes ReadFile return null.
        /// </summary>
        private const uint TypeId = 303;

        #endregion

        #region Properties

        public PRCContentPRCBase ContentPRCBase { get; set; }

        public uint ReferencedFileStructureCount
        {
            // Derived from the id list, so the count Write emits always matches the number of ids
            // written after it.
            get { return (uint)ReferencedFileStructureIds.Count; }
        }

        public List<PRCUniqueId> ReferencedFileStructureIds { get; private set; }

        public PRCFileStructureInternalGlobalData GlobalData { get; set; }

        public PRCUserData UserData { get; set; }

        #endregion

        #region Public Constructors

        /// <summary>
        /// ReadFile uses this constructor and then assigns the content base, id list, global data
        /// and user data itself.
        /// </summary>
        public PRCFileStructureGlobals()
            : base(TypeId, false) { }

        /// <summary>
        /// Builds an empty section for writing, taking the owning file from
        /// pFileStructure.ParentFile and passing the same file structure to the global data.
        /// </summary>
        public PRCFileStructureGlobals(PRCFileStructure pFileStructure)
            : this()
        {
            FileStructure = pFileStructure;

            ContentPRCBase = new PRCContentPRCBase(pFileStructure.ParentFile, IsReferenceable, null);
            List<PRCAttribute> aList = new List<PRCAttribute>();
            List<PRCAttributeKeyValue> bList = new List<PRCAttributeKeyValue>();
            // The attribute has one value, PRCFile.InternalVersion cast to int, stored under the
            // reserved name on the next line.
            bList.Add(new PRCAttributeKeyValue(null, (int)PRCFile.InternalVersion));
            aList.Add(new PRCAttribute("__PRC_RESERVED_ATTRIBUTE_PRCInternalVersion", bList));
            ContentPRCBase.AttributeData = new PRCAttributeData(aList);
            ReferencedFileStructureIds = new List<PRCUniqueId>();
            GlobalData = new PRCFileStructureInternalGlobalData(pFileStructure);
            UserData = new PRCUserData();
        }

        #endregion

        #region Public Methods and Operators

        internal static PRCFileStructureGlobals ReadFile(PRCReader prcReader)
        {
            // This integer is consumed even when it does not match, so a null return leaves the
            // reader past the type id.
            uint entityType = prcReader.ReadUnsignedInteger();

            if (entityType != TypeId)
            {
                return null;
            }

            // An empty string goes to the reader's output before the indented section, which
            // Dedent closes at the end.
            prcReader.WriteString("");
            prcReader.Indent("FileStructureGlobals");

            PRCFileStructureGlobals retr = new PRCFileStructureGlobals();
            // The new object is passed to the content base read.
            retr.ContentPRCBase = PRCContentPRCBase.Read(prcReader, retr.IsReferenceable, retr);

            // The count comes before the ids; a count of zero leaves an empty list.
            uint refCount = prcReader.ReadUnsignedInteger("ReferencedFilestructureCount");
            retr.ReferencedFileStructureIds = new List<PRCUniqueId>();
            for (int i = 0; i < refCount; i++)
            {
                retr.ReferencedFileStructureIds.Add(PRCUniqueId.ReadUniqueId(prcReader));
            }

            // Global data and then user data must follow the ids, matching the order in Write.
            retr.GlobalData = PRCFileStructureInternalGlobalData.Read(prcReader);
            retr.UserData = PRCUserData.Read(prcReader);

            prcReader.Dedent("FileStructureGlobals");

            return retr;
        }

        /// <summary>
        /// Mirrors ReadFile: type id, content base, count, ids, global data, user data.
        /// </summary>
        public void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(TypeId);
            ContentPRCBase.Write(pWriter, IsReferenceable);
            pWriter.WriteUnsignedInteger(ReferencedFileStructureCount);
            foreach (var id in ReferencedFileStructureIds)
            {
                id.Write(pWriter);
            }
            GlobalData.Write(pWriter);
            UserData.Write(pWriter);
        }

        /// <summary>
        /// Nothing is deduplicated; the index is the list count minus one after the add, so the
        /// first style gets 0 and the second gets 1.
        /// </summary>
        internal int AddStyle(Shader3D pShader)
        {
            this.GlobalData.Styles.Add(new PRCStyle(this, pShader));
            return this.GlobalData.Styles.Count - 1;
        }

        internal int AddMaterial(Material pMat)
        {
            this.GlobalData.Materials.Add(new PRCGenericMaterial(this, pMat));
            return this.GlobalData.Materials.Count - 1;
        }

        /// <summary>
        /// The alpha component is dropped by ToColor3, and AddColor returns the existing index for
        /// a color it has already been given, so two Color4 values that differ only in alpha share
        /// one entry.
        /// </summary>
        internal int AddColorToGlobalData(Color4 pColor)
        {
            return this.GlobalData.AddColor(pColor.ToColor3());
        }

        internal int AddLinePattern(PRCLinePattern pLinePattern)
        {
            this.GlobalData.LinePatterns.Add(pLinePattern);
            return this.GlobalData.LinePatterns.Count - 1;
        }

        #endregion
    }
}
