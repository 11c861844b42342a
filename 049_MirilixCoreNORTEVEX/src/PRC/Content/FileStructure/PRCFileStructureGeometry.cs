using System;
using Mirilix.Core.NORTEVEX.PRC.Types;

namespace Mirilix.Core.NORTEVEX.PRC.Content.FileStructure
{
    /// <summary>
    /// Container class for the PRC Exact Geometry Entities
    /// </summary>
    public class PRCFileStructureGeometry : PRCDataType
    {
        #region Properties

        /// <summary>
        /// Gets the content prc base
        /// </summary>
        public PRCContentPRCBase ContentPRCBase
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the exact geometry
        /// </summary>
        public PRCFileStructureExactGeometry ExactGeometry
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the user data
        /// </summary>
        public PRCUserData UserData
        {
            get;
            private set;
        }

        #endregion

        /// <summary>
        /// Creates a new default uninitialized file structure geometry
        /// </summary>
        public PRCFileStructureGeometry()
            : base(306, false)
        {
            ContentPRCBase = null;
            ExactGeometry = null;
            UserData = null;
        }

        /// <summary>
        /// Creates a new initialized empty file structure geometry
        /// </summary>
        public PRCFileStructureGeometry(PRCFileStructure pFileStructure) : base(306, false)
        {
            FileStructure = pFileStructure;
            ContentPRCBase = new PRCContentPRCBase(pFileStructure.ParentFile, IsReferenceable);
            ExactGeometry = new PRCFileStructureExactGeometry();
            UserData = new PRCUserData();
        }

        /// <summary>
        /// Reads in a file structure geom with the given PRC Reader
        /// </summary>
        public static PRCFileStructureGeometry Read(PRCReader prcReader, ref bool pLoadCancelled)
        {
            var typeID = prcReader.ReadUnsignedInteger(null);
            if (typeID != 306)
            {
                return null;
            }
            prcReader.WriteString("");

            prcReader.Indent("FileStructureGeometry");

            var result = new PRCFileStructureGeometry();

            try
            {
                result.ContentPRCBase = PRCContentPRCBase.Read(prcReader, result.IsReferenceable, result);

                #region GeometryAndGraphicsData

                result.ExactGeometry = PRCFileStructureExactGeometry.Read(prcReader, ref pLoadCancelled);

                #endregion

                #region UninterpretedUserData

                result.UserData = PRCUserData.Read(prcReader);

                #endregion
            }
            catch (Exception)
            {
            }
            finally
            {
                prcReader.Dedent("FileStructureGeometry");
            }

            return (result);
        }

        /// <summary>
        /// Writes this file structure geometry with the given PRC Writer
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(306);
            ContentPRCBase.Write(pWriter, IsReferenceable);
            ExactGeometry.Write(pWriter);
            UserData.Write(pWriter);
        }
    }
}
