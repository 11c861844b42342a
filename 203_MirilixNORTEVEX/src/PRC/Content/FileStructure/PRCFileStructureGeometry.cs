/*
 * Reads and writes the geometry section as a type tag, a content base, the exact B-Rep geometry
 * and user data, in that order. Read wraps the three part reads in a try. A failure is printed and
 * the partly filled object is still returned, with the failing part and every later part left
 * null. The constructor taking a file structure creates empty parts, so a new section can be
 * written.
 */
using System;
using Mirilix.NORTEVEX.PRC.Types;


namespace Mirilix.NORTEVEX.PRC.Content.FileStructure
{
    public class PRCFileStructureGeometry : PRCDataType
    {
        private PRCContentPRCBase _contentPRCBase;
        private PRCFileStructureExactGeometry _exactGeometry;
        private PRCUserData _userData;

        public PRCContentPRCBase ContentPRCBase
        {
            get { return this._contentPRCBase; }
            private set { this._contentPRCBase = value; }
        }

        public PRCFileStructureExactGeometry ExactGeometry
        {
            get { return this._exactGeometry; }
            private set { this._exactGeometry = value; }
        }

        public PRCUserData UserData
        {
            get { return this._userData; }
            private set { this._userData = value; }
        }

        public PRCFileStructureGeometry() : base((uint) PRC_TYPE.TF_GEOMETRY, false)
        {
            this.ContentPRCBase = null;
            this.ExactGeometry = null;
            this.UserData = null;
        }

        public PRCFileStructureGeometry(PRCFileStructure pFileStructure) :
            base((uint) PRC_TYPE.TF_GEOMETRY, false)
        {
            this.FileStructure = pFileStructure;
            this.ContentPRCBase = new PRCContentPRCBase(pFileStructure.ParentFile, this.IsReferenceable);
            this.ExactGeometry = new PRCFileStructureExactGeometry();
            this.UserData = new PRCUserData();
        }

        /// <summary>
        /// Returns null only when the leading tag is not TF_GEOMETRY. ExactGeometry ends up null if
        /// the load is cancelled while its contexts are being read.
        /// </summary>
        public static PRCFileStructureGeometry Read(PRCReader prcReader, ref bool pLoadCancelled)
        {
            if (prcReader.ReadUnsignedInteger() != (uint) PRC_TYPE.TF_GEOMETRY)
            {
                return null;
            }
            prcReader.WriteString("");
            prcReader.Indent("FileStructureGeometry");
            PRCFileStructureGeometry fileStructureGeometry = new PRCFileStructureGeometry();

            try
            {
                fileStructureGeometry.ContentPRCBase = PRCContentPRCBase.Read(prcReader,
                                                                               fileStructureGeometry.IsReferenceable,
                                                                               fileStructureGeometry);
                fileStructureGeometry.ExactGeometry = PRCFileStructureExactGeometry.Read(prcReader, ref pLoadCancelled);
                fileStructureGeometry.UserData = PRCUserData.Read(prcReader);
            }
            catch (Exception e)
            {
                Console.WriteLine("caught in filestructuregeometry: " + e.Message);
            }
            finally
            {
                // Runs both on success and after a caught error, so the Indent above is always
                // paired with a Dedent.
                prcReader.Dedent("FileStructureGeometry");
            }

            return fileStructureGeometry;
        }

        /// <summary>
        /// Mirrors Read; all three parts must be non-null, since each is written without a check.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger((uint) PRC_TYPE.TF_GEOMETRY);
            this.ContentPRCBase.Write(pWriter, this.IsReferenceable);
            this.ExactGeometry.Write(pWriter);
            this.UserData.Write(pWriter);
        }
    }
}
