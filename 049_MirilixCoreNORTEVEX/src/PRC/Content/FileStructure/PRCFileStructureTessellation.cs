/*
 * Represents the tessellation section of a file structure, tagged with type 305, and converts it
 * to and from the PRC stream. Read and Write handle the parts in the same order, so the layout
 * stays symmetric. Read also checks a cancellation flag owned by the caller and returns null as
 * soon as it is set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Mirilix.Core.NORTEVEX.PRC.Types;
using Mirilix.Core.NORTEVEX.PRC.Types.Tess;

namespace Mirilix.Core.NORTEVEX.PRC.Content.FileStructure
{
    /// <summary>
    /// Tessellation section: type tag, base content, the tessellations, then user data.
    /// </summary>
    [DebuggerDisplay("Tessellation Count = {TessellationCount}")]
    public class PRCFileStructureTessellation : PRCDataType
    {
        #region private variables

        private PRCContentPRCBase myContentPRCBase;

        private List<APRCTessBase> myTessellations;

        private PRCUserData myUserData;
        #endregion

        #region properties

        public PRCContentPRCBase ContentPRCBase
        {
            get { return myContentPRCBase; }
            private set { myContentPRCBase = value; }
        }

        public uint TessellationCount
        {
            // Derived from the list on each call, so the count Write emits always matches the
            // entries that follow it.
            get { return (uint) Tessellations.Count; }
        }

        public List<APRCTessBase> Tessellations
        {
            get { return myTessellations; }
            private set { myTessellations = value; }
        }

        public PRCUserData UserData
        {
            get { return myUserData; }
            private set { myUserData = value; }
        }
        #endregion

        /// <summary>
        /// Used by Read, which fills ContentPRCBase and UserData afterwards; UserData stays unset
        /// here.
        /// </summary>
        public PRCFileStructureTessellation() : base(305u, false)
        {
            this.ContentPRCBase = null;
            this.Tessellations = new List<APRCTessBase>();
        }

        public PRCFileStructureTessellation(PRCFileStructure pFileStructure)
            : base(305u, false)
        {
            this.FileStructure = pFileStructure;
            // The base content is built against the parent file and the referenceable flag set by
            // the base constructor.
            this.ContentPRCBase = new PRCContentPRCBase(pFileStructure.ParentFile, this.IsReferenceable, null);
            this.Tessellations = new List<APRCTessBase>();
            this.UserData = new PRCUserData();
        }

        /// <summary>
        /// Reads a block from the passed file.
        /// </summary>
        ///<param name="prcReader">File to read the block from.</param>
        /// <param name="pLoadCancelled"></param>
        /// <returns>The block read from the file.</returns>
        public static PRCFileStructureTessellation Read(PRCReader prcReader, ref bool pLoadCancelled)
        {
            // The tag is consumed before the check, so on a mismatch the caller gets null with the
            // stream already past the tag.
            uint classType = prcReader.ReadUnsignedInteger(null);

            if (classType != 305u)
            {
                return null;
            }

            prcReader.WriteString("");

            prcReader.Indent("FileStructureTessellation");
            PRCFileStructureTessellation tempObject = new PRCFileStructureTessellation();

            tempObject.ContentPRCBase = PRCContentPRCBase.Read(prcReader, tempObject.IsReferenceable, tempObject);

            uint tessCount = prcReader.ReadUnsignedInteger("TessellationCount");

            tempObject.Tessellations = new List<APRCTessBase>();

            for (int i = 0; i < tessCount; i++)
            {
                prcReader.WriteString("Tessellation " + i);

                // pLoadCancelled is passed by reference, so a change to the caller's variable
                // during the read is seen before the next tessellation; returning null drops the
                // tessellations read so far.
                if (pLoadCancelled)
                    return null;

                // A tessellation that fails to read is logged and the error is passed on, since
                // the stream position is no longer reliable after a partial read.
                try
                {
                    tempObject.Tessellations.Add(APRCTessBase.Read(prcReader));
                }
                catch (Exception e)
                {
                    prcReader.WriteString(e.Message);
                    throw;
                }
                
            }

            tempObject.UserData = PRCUserData.Read(prcReader);

            prcReader.Dedent("FileStructureTessellation");
            return tempObject;
        }

        internal void Write(PRCWriter pWriter)
        {
            // The tag is written with WriteUnsignedInteger to match the ReadUnsignedInteger check
            // in Read, followed by the base content, the count, each tessellation and the user
            // data.
            pWriter.WriteUnsignedInteger(305u);
            this.ContentPRCBase.Write(pWriter, this.IsReferenceable);

            pWriter.WriteUnsignedInteger(this.TessellationCount);

            foreach (APRCTessBase tessellation in Tessellations)
            {
                tessellation.Write(pWriter);
            }

            this.UserData.Write(pWriter);
        }
    }
}
