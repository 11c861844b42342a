using System.Collections.Generic;
using System.IO;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using Mirilix.Core.NORTEVEX.PRC.Types;

namespace Mirilix.Core.NORTEVEX.PRC.Content.FileStructure
{
    /// <summary>
    /// Container class for the different extra geometric entities
    /// e.g. images and pdf
    /// </summary>
    public class PRCFileStructureExtraGeometry : PRCDataType
    {
        #region Properties

        /// <summary>
        /// Gets the prc content of this file structure extra 
        /// </summary>
        public PRCContentPRCBase ContentPRCBase
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the number of extra geometry contexts in this file
        /// structure extra geometry
        /// </summary>
        public uint ContextCount
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the extra geometry contexts in this file structure extra geometry
        /// </summary>
        public PRCExtraGeometry[] Contexts
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the uninterpreted user data
        /// </summary>
        public PRCUserData UserData
        {
            get;
            private set;
        }

        #endregion

        /// <summary>
        /// Creates a new default uninitialized file structure extra geometry
        /// </summary>
        public PRCFileStructureExtraGeometry()
            : base(307, false)
        {
            ContentPRCBase = null;
            ContextCount = 0;
            Contexts = null;
            UserData = null;
        }

        /// <summary>
        /// Creates a new empty PRC File Structure Extra Geometry that can
        /// be filled with extra geometry
        /// </summary>
        public PRCFileStructureExtraGeometry(PRCFileStructure pFileStructure) : base(307, false)
        {
            FileStructure = pFileStructure;
            ContentPRCBase = new PRCContentPRCBase(pFileStructure.ParentFile, IsReferenceable);
            ContextCount = 0;
            Contexts = null;
            UserData = new PRCUserData();
        }

        /// <summary>
        /// Reads in a PRC File Structure Extra Geometry with a PRC Reader
        /// </summary>
        public static PRCFileStructureExtraGeometry Read(PRCReader prcReader)
        {
            uint typeID = prcReader.ReadUnsignedInteger(null);
            if (typeID != 307)
            {
                return null;
            }
            prcReader.WriteString("");

            prcReader.Indent("FileStructureExtraGeometry");

            PRCFileStructureExtraGeometry result = new PRCFileStructureExtraGeometry();
            result.ContentPRCBase = PRCContentPRCBase.Read(prcReader, result.IsReferenceable, result);

            result.ContextCount = prcReader.ReadUnsignedInteger("ContextCount");
            var contexts = new List<PRCExtraGeometry>();
            for (int i = 0; i < result.ContextCount; i++)
            {
                contexts.Add(PRCExtraGeometry.Read(prcReader));
            }
            result.Contexts = contexts.ToArray();

            result.UserData = PRCUserData.Read(prcReader);

            prcReader.Dedent("FileStructureExtraGeometry");
            return result;
        }

        /// <summary>
        /// Writes this extra geometry with the given PRC Writer
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(307);
            ContentPRCBase.Write(pWriter, IsReferenceable);
            pWriter.WriteUnsignedInteger(ContextCount);
            for (int i = 0; i < ContextCount; i++)
            {
                Contexts[i].Write(pWriter);
            }
            UserData.Write(pWriter);
        }
    }
}
