/*
 * Reads and writes the geometry section of a file structure, tagged with type 306: a content base,
 * the exact geometry and user data, in that order on both read and write. The file-structure
 * constructor creates empty parts ready for writing, while the parameterless one leaves them null
 * for Read.
 */
using System;

using Mirilix.PRC.Types;
using Mirilix.PRC.Utilities;

namespace Mirilix.PRC.Content.FileStructure
{
    /// <summary>
    /// PRC format file structure data. Essentially a container
    /// for PRC entities.
    /// </summary>
    public class PRCFileStructureGeometry : PRCDataType
    {
        public PRCContentPRCBase ContentPRCBase { get; private set; }
        public PRCFileStructureExactGeometry ExactGeometry { get; private set; }
        public PRCUserData UserData { get; private set; }
            
        #region Constructors & Destructors

        public PRCFileStructureGeometry() : base(306u, false)
        {
            this.ContentPRCBase = null;
            this.ExactGeometry = null;
            this.UserData = null;
        }

        public PRCFileStructureGeometry(PRCFileStructure pFileStructure) :
            base(306u, false)
        {
            this.FileStructure = pFileStructure;

            this.ContentPRCBase = new PRCContentPRCBase(this.FileStructure.ParentFile, this.IsReferenceable, null);
            this.ExactGeometry = new PRCFileStructureExactGeometry();
            this.UserData = new PRCUserData();
        }

        #endregion // Constructors & Destructors

        #region Reading & Writing

        public static PRCFileStructureGeometry Read(PRCReader prcReader, ref bool pLoadCancelled)
        {
            UInt32 type = prcReader.ReadUnsignedInteger(null);
            // A wrong tag returns null after the tag has been consumed.
            if (type != 306u)
                return null;

            prcReader.WriteString("");
            prcReader.Indent("FileStructureGeometry");
            PRCFileStructureGeometry prcFSGeometry = new PRCFileStructureGeometry();

            // Any exception inside the section is printed and swallowed, and the partly filled
            // object is returned; parts after the failing one stay null.
            try
            {
                prcFSGeometry.ContentPRCBase = PRCContentPRCBase.Read(prcReader, prcFSGeometry.IsReferenceable,prcFSGeometry);
                // If cancellation stops the exact-geometry read it returns null, leaving
                // ExactGeometry null while the user data read is still attempted.
                prcFSGeometry.ExactGeometry = PRCFileStructureExactGeometry.Read(prcReader, ref pLoadCancelled);


                prcFSGeometry.UserData = PRCUserData.Read(prcReader);
            }
            catch (Exception e)
            {
                Console.WriteLine("caught in filestructuregeometry: " + e.Message);
            }

            finally
            {
                // Dedent runs in finally, so it happens on success and failure alike.
                prcReader.Dedent("FileStructureGeometry");
            }

            return prcFSGeometry;
        }

        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(306u);

            this.ContentPRCBase.Write(pWriter, this.IsReferenceable);
            this.ExactGeometry.Write(pWriter);
            this.UserData.Write(pWriter);
        }

        #endregion // Reading & Writing
    }
}
