/*
 * Reads and writes the globals of a file structure: a type tag, a content base, the ids of
 * referenced file structures, the internal global data such as styles and line patterns, and user
 * data. The constructor that takes a file structure seeds the content base with a reserved
 * attribute holding PRCFile.SupportedInternalVersion, which the owner's GetPRCInternalVersion
 * later reads back. Read and Write walk the parts in the same order.
 */
using System.IO;
using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC.Content.Data;
using Mirilix.NORTEVEX.PRC.Content.Tessellation;
using Mirilix.NORTEVEX.PRC.Content.Tree;
using Mirilix.NORTEVEX.PRC.Types;
using Mirilix.NORTEVEX.PRC.Types.Graphics;
using Mirilix.NORTEVEX.PRC.Types.Misc;
using Mirilix.NORTEVEX.PRC.Content.Geometry;

namespace Mirilix.NORTEVEX.PRC.Content.FileStructure
{
	public class PRCFileStructureGlobals : PRCDataType
	{
        private PRCContentPRCBase _contentPRCBase;
	    private List<PRCUniqueId> _referencedFilestructureIds;
        private PRCFileStructureInternalGlobalData _globalData;   
        private PRCUserData _userData;

        public PRCContentPRCBase ContentPRCBase
		{
		    get { return _contentPRCBase; }
            set { _contentPRCBase = value; }
		}

		/// <summary>
		/// Derived from the list, so the count written always matches the number of ids written
		/// after it.
		/// </summary>
		public uint ReferencedFileStructureCount
		{
            get { return (uint)this.ReferencedFileStructureIds.Count; }
		}

        public List<PRCUniqueId> ReferencedFileStructureIds
        {
            get { return _referencedFilestructureIds; }
            private set { _referencedFilestructureIds = value; }
        }

        public PRCFileStructureInternalGlobalData GlobalData
        {
            get { return this._globalData; }
            set { this._globalData = value; }
        }
        
        public PRCUserData UserData
        {
            get { return this._userData; }
            set { this._userData = value; }
        }

        public PRCFileStructureGlobals():base((uint)PRC_TYPE.TF_GLOBALS, false)
        {

        }

        /// <summary>
        /// Chains to the default constructor for the type tag, then builds every part Write needs
        /// for a new, empty structure.
        /// </summary>
        public PRCFileStructureGlobals(PRCFileStructure pFileStructure)
            : this()
        {
            this.FileStructure = pFileStructure;
            this.ContentPRCBase = new PRCContentPRCBase(pFileStructure.ParentFile, this.IsReferenceable);

            List<PRCAttribute> attributes = new List<PRCAttribute>();
            List<PRCAttributeKeyValue> values = new List<PRCAttributeKeyValue>();
            // The version value is stored under a null key, which matches the GetValue(null)
            // lookup in GetPRCInternalVersion.
            values.Add(new PRCAttributeKeyValue(null, (int) PRCFile.SupportedInternalVersion));
            attributes.Add(new PRCAttribute("__PRC_RESERVED_ATTRIBUTE_PRCInternalVersion", values));
            this.ContentPRCBase.AttributeData = new PRCAttributeData(attributes);

            this.ReferencedFileStructureIds = new List<PRCUniqueId>();

            this.GlobalData = new PRCFileStructureInternalGlobalData(pFileStructure);
            this.UserData = new PRCUserData();
        }

        /// <summary>
        /// Returns null if the leading tag is not TF_GLOBALS. Otherwise the referenced ids are read
        /// as a count followed by that many unique ids; a count of 0 gives an empty list.
        /// </summary>
        internal static PRCFileStructureGlobals Read(PRCReader prcReader)
        {
            uint res = prcReader.ReadUnsignedInteger(); 
            if(res != (uint)PRC_TYPE.TF_GLOBALS)
            {
                return null;
            }
            prcReader.WriteString("");
            prcReader.Indent("FileStructureGlobals");

            PRCFileStructureGlobals fileStructureGlobals = new PRCFileStructureGlobals();
            fileStructureGlobals.ContentPRCBase = PRCContentPRCBase.Read(prcReader, 
                fileStructureGlobals.IsReferenceable, fileStructureGlobals);

            
            // Read the File Structures - filestructureidlist
            uint sizeReferencedFS = prcReader.ReadUnsignedInteger("ReferencedFilestructureCount");
            fileStructureGlobals.ReferencedFileStructureIds = new List<PRCUniqueId>();
            for (int j = 0; j < sizeReferencedFS; j++)
            {
                fileStructureGlobals.ReferencedFileStructureIds.Add(PRCUniqueId.Read(prcReader));
            }

            // Global data and user data follow the id list, in the same order Write uses.
            fileStructureGlobals.GlobalData = PRCFileStructureInternalGlobalData.Read(prcReader);
            fileStructureGlobals.UserData = PRCUserData.Read(prcReader);
            prcReader.Dedent("FileStructureGlobals");

            return fileStructureGlobals;
        }

        public void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger((uint)PRC_TYPE.TF_GLOBALS);

            this.ContentPRCBase.Write(pWriter, this.IsReferenceable);

            // Write the File Structures
            pWriter.WriteUnsignedInteger(this.ReferencedFileStructureCount);
            foreach (PRCUniqueId referencedFileStructureUID in this.ReferencedFileStructureIds)
            {
                referencedFileStructureUID.Write(pWriter);
            }

            this.GlobalData.Write(pWriter);
            this.UserData.Write(pWriter);            
        }

        /// <summary>
        /// Appends to the global line patterns and returns the new pattern's zero-based index; with
        /// 3 patterns already present, it returns 3.
        /// </summary>
        internal int AddLinePattern(PRCLinePattern pLinePattern)
        {
            _globalData.LinePatterns.Add(pLinePattern);
            return (this._globalData.LinePatterns.Count - 1);
        }

	}
}
