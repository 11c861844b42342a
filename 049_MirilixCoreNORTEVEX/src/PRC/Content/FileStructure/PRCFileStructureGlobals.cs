using System.Collections.Generic;
using System.IO;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using Mirilix.Core.NORTEVEX.PRC.Types;
using Mirilix.Core.NORTEVEX.PRC.Types.Graphics;
using Mirilix.Core.NORTEVEX.PRC.Types.Misc;

namespace Mirilix.Core.NORTEVEX.PRC.Content.FileStructure
{
    /// <summary>
    /// Class for the PRC File Structure Globals entity
    /// </summary>
    public class PRCFileStructureGlobals : PRCDataType
    {   
        #region Properties

        /// <summary>
        /// Gets or sets the prc content base 
        /// </summary>
        public PRCContentPRCBase ContentPRCBase
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the number of referenced file structures
        /// </summary>
        public uint ReferencedFileStructureCount
        {
            get
            {
                return (uint)ReferencedFileStructureIds.Count;
            }
        }

        /// <summary>
        /// Gets the list referenced file structure ids
        /// </summary>
        public List<PRCUniqueId> ReferencedFileStructureIds
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the global prc data
        /// </summary>
        public PRCFileStructureInternalGlobalData GlobalData
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the user data
        /// </summary>
        public PRCUserData UserData
        {
            get;
            set;
        }

        #endregion
        
        /// <summary>
        /// Creates a new default uninitialized file structure globals
        /// </summary>
        public PRCFileStructureGlobals() 
            : base(303, false)
        {
        }

        /// <summary>
        /// Creates a new empty and istream only object
        /// </summary>
        public PRCFileStructureGlobals(PRCFileStructure pFileStructure) : this()
        {
            FileStructure = pFileStructure;

            ContentPRCBase = new PRCContentPRCBase(pFileStructure.ParentFile, IsReferenceable);
            List<PRCAttribute> attributes = new List<PRCAttribute>();
            List<PRCAttributeKeyValue> keyValues = new List<PRCAttributeKeyValue>();
            keyValues.Add(new PRCAttributeKeyValue(null, (int)PRCFile.AUTHORING_VERSION));
            attributes.Add(new PRCAttribute("__PRC_RESERVED_ATTRIBUTE_PRCInternalVersion", keyValues));
            ContentPRCBase.AttributeData = new PRCAttributeData(attributes);

            ReferencedFileStructureIds = new List<PRCUniqueId>();
            GlobalData = new PRCFileStructureInternalGlobalData(pFileStructure);
            UserData = new PRCUserData();
        }
        
        /// <summary>
        /// Reads in a global with a reader
        /// </summary>
        internal static PRCFileStructureGlobals Read(PRCReader prcReader)
        {
            uint type = prcReader.ReadUnsignedInteger(null);
            if (type != 303)
            {
                return null;
            }
            prcReader.WriteString("");
            
            prcReader.Indent("FileStructureGlobals");

            PRCFileStructureGlobals result = new PRCFileStructureGlobals();
            result.ContentPRCBase = PRCContentPRCBase.Read(prcReader, result.IsReferenceable, result);

            uint referencedCount = prcReader.ReadUnsignedInteger("ReferencedFilestructureCount");
            result.ReferencedFileStructureIds = new List<PRCUniqueId>();

            for(int i = 0; i < referencedCount; i++)
            {
                result.ReferencedFileStructureIds.Add(PRCUniqueId.ReadCompressed(prcReader));
            }

            result.GlobalData = PRCFileStructureInternalGlobalData.Read(prcReader);
            result.UserData = PRCUserData.Read(prcReader);

			prcReader.Dedent("FileStructureGlobals");
            return (result);
        }

        /// <summary>
        /// Writes a global with a writer
        /// </summary>
        public void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(303);
            ContentPRCBase.Write(pWriter, IsReferenceable);
            pWriter.WriteUnsignedInteger(ReferencedFileStructureCount);

            foreach(PRCUniqueId id in ReferencedFileStructureIds)
            {
                id.WriteCompressed(pWriter);
            }

            GlobalData.Write(pWriter);
            UserData.Write(pWriter);
        }

        #region Getters/Setters

        /// <summary>
        /// Modifies the global data and adds the given line pattern
        /// </summary>
        internal int AddLinePattern(PRCLinePattern pLinePattern)
        {
            GlobalData.LinePatterns.Add(pLinePattern);
            return GlobalData.LinePatterns.Count - 1;
        }

        #endregion
    }
}
