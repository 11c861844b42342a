/*
 * Reads and writes the extra geometry section of a file structure, tagged with type 307: a content
 * base, a count-prefixed list of extra geometry contexts and user data. Write emits them in the
 * same order Read consumes them. The parameterless constructor leaves everything null for Read to
 * fill, while the file-structure constructor builds an empty section that can be written at once.
 */
using System;
using System.Collections.Generic;

using Mirilix.PRC.Types;
using Mirilix.PRC.Content.Data;
using Mirilix.PRC.Utilities;

namespace Mirilix.PRC.Content.FileStructure
{
    /// <summary>
    /// PRC format file structure data. Essentially a container
    /// for PRC entities.
    /// </summary>
    public class PRCFileStructureExtraGeometry : PRCDataType
    {
        public PRCContentPRCBase ContentPRCBase { get; private set; }
        public UInt32 ContextCount { get; private set; }
        public PRCExtraGeometry[] Contexts { get; private set; }
        public PRCUserData UserData { get; private set; }
            
        #region Constructors & Destructors

        /// <summary>
        /// Type 307 and not referenceable; the flag is handed to the content base on both read and
        /// write.
        /// </summary>
        public PRCFileStructureExtraGeometry() : base(307u, false)
        {
            this.ContentPRCBase = null;
            this.ContextCount = 0;
            this.Contexts = null;
            this.UserData = null;
        }

        public PRCFileStructureExtraGeometry(PRCFileStructure pFileStructure) :
            base(307u, false)
        {
            this.FileStructure = pFileStructure;

            // The content base is created against the owning structure's parent file, so
            // FileStructure must be set first, as the line above does.
            this.ContentPRCBase = new PRCContentPRCBase(this.FileStructure.ParentFile, this.IsReferenceable, null);
            // With no contexts, Write emits a zero count and never touches the null Contexts
            // array.
            this.ContextCount = 0;
            this.Contexts = null;
            this.UserData = new PRCUserData();
        }

        #endregion // Constructors & Destructors

        #region Reading & Writing

        public static PRCFileStructureExtraGeometry Read(PRCReader prcReader)
        {
            UInt32 type = prcReader.ReadUnsignedInteger(null);
            // The tag is consumed even when it does not match, and the caller receives null
            // instead of an exception.
            if (type != 307u)
            {
                return null;
            }

            prcReader.WriteString("");
            prcReader.Indent("FileStructureExtraGeometry");

            PRCFileStructureExtraGeometry prcFSExtraGeometry = new PRCFileStructureExtraGeometry();

            // The section being built is passed to the content base as its owner.
            prcFSExtraGeometry.ContentPRCBase = PRCContentPRCBase.Read(prcReader, prcFSExtraGeometry.IsReferenceable, prcFSExtraGeometry);
            
            prcFSExtraGeometry.ContextCount = prcReader.ReadUnsignedInteger("ContextCount");

            List<PRCExtraGeometry> contexts = new List<PRCExtraGeometry>();
            for (int iii = 0; iii < prcFSExtraGeometry.ContextCount; ++iii)
            {
                contexts.Add(PRCExtraGeometry.Read(prcReader));
            }
            prcFSExtraGeometry.Contexts = contexts.ToArray();

            prcFSExtraGeometry.UserData = PRCUserData.Read(prcReader);

            prcReader.Dedent("FileStructureExtraGeometry");

            return prcFSExtraGeometry;
        }

        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(307u);

            this.ContentPRCBase.Write(pWriter, this.IsReferenceable);

            pWriter.WriteUnsignedInteger(this.ContextCount);
            for (int iii = 0; iii < this.ContextCount; ++iii)
            {
                this.Contexts[iii].Write(pWriter);
            }

            this.UserData.Write(pWriter);
        }

        #endregion // Reading & Writing
    }
}
