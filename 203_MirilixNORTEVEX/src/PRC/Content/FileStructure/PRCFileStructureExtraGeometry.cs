/*
 * Reads and writes the extra geometry section: a type tag, a content base, a counted list of
 * PRCExtraGeometry contexts and user data. Read fills a default-constructed instance in that order
 * and Write emits the same order, so the two must stay in step. The constructor taking a file
 * structure builds an empty content base and user data, so a new section can be written straight
 * away.
 */
using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC.Content.Data;
using Mirilix.NORTEVEX.PRC.Content.Tessellation;
using Mirilix.NORTEVEX.PRC.Types;
using Mirilix.NORTEVEX.PRC.Types.Misc;

namespace Mirilix.NORTEVEX.PRC.Content.FileStructure
{
    /// <summary>
    /// Extra Geometry for JavaScript and Help features
    /// </summary>
    public class PRCFileStructureExtraGeometry : PRCDataType
    {
        private PRCContentPRCBase _contentPRCBase;

        private uint _contextCount;
        private PRCExtraGeometry[] _contexts;
        private PRCUserData _userData;

        public PRCContentPRCBase ContentPRCBase
        {
            get { return this._contentPRCBase; }
            private set { this._contentPRCBase = value; }
        }

        public uint ContextCount
        {
            get { return this._contextCount; }
            private set { this._contextCount = value; }
        }

        public PRCExtraGeometry[] Contexts
        {
            get { return this._contexts; }
            private set { this._contexts = value; }
        }

        public PRCUserData UserData
        {
            get { return this._userData; }
            private set { this._userData = value; }
        }

        /// <summary>
        /// Leaves every part null for Read to fill. Both constructors mark the section as not
        /// referenceable.
        /// </summary>
        public PRCFileStructureExtraGeometry():
            base((uint) PRC_TYPE.TF_GEOMETRY_EXTRA, false)
        {
            this.ContentPRCBase = null;
            this.ContextCount = 0;
            this.Contexts = null;
            this.UserData = null;
        }

        public PRCFileStructureExtraGeometry(PRCFileStructure pFileStructure) :
            base((uint) PRC_TYPE.TF_GEOMETRY_EXTRA, false)
        {
            this.FileStructure = pFileStructure;
            this.ContentPRCBase = new PRCContentPRCBase(pFileStructure.ParentFile, this.IsReferenceable);
            this.ContextCount = 0;
            this.Contexts = null;
            this.UserData = new PRCUserData();
        }

        /// <summary>
        /// Returns null when the first unsigned integer is not the extra geometry tag; the tag has
        /// been consumed either way.
        /// </summary>
        public static PRCFileStructureExtraGeometry Read(PRCReader prcReader)
        {
            if (prcReader.ReadUnsignedInteger() != (uint) PRC_TYPE.TF_GEOMETRY_EXTRA)
            {
                return null;
            }
            prcReader.WriteString("");
            prcReader.Indent("FileStructureExtraGeometry");

            PRCFileStructureExtraGeometry fileStructureExtraGeometry = new PRCFileStructureExtraGeometry();
            // The content base reader receives this instance and its referenceable flag.
            fileStructureExtraGeometry.ContentPRCBase = PRCContentPRCBase.Read(prcReader,
                                                                               fileStructureExtraGeometry.IsReferenceable,
                                                                               fileStructureExtraGeometry);
            fileStructureExtraGeometry.ContextCount = prcReader.ReadUnsignedInteger("ContextCount");
            List<PRCExtraGeometry> contexts = new List<PRCExtraGeometry>();

            // Reads exactly ContextCount contexts; a count of 0 gives an empty array, not null.
            for (int j = 0; j < fileStructureExtraGeometry.ContextCount; j++)
            {
                contexts.Add(PRCExtraGeometry.Read(prcReader));
            }
            fileStructureExtraGeometry.Contexts = contexts.ToArray();

            fileStructureExtraGeometry.UserData = PRCUserData.Read(prcReader);
            prcReader.Dedent("FileStructureExtraGeometry");

            return fileStructureExtraGeometry;
        }

        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger((uint) PRC_TYPE.TF_GEOMETRY_EXTRA);
            this.ContentPRCBase.Write(pWriter, this.IsReferenceable);
            pWriter.WriteUnsignedInteger(this.ContextCount);

            // Loops up to ContextCount, so Contexts must hold at least that many entries. The file
            // structure constructor sets 0 and null, which writes no contexts.
            for (int i = 0; i < this.ContextCount; i++)
            {
                this.Contexts[i].Write(pWriter);
            }

            this.UserData.Write(pWriter);
        }
    }
}
