/*
 * Reads an uncompressed B-rep body: base body data, a counted list of connex pointers, then an
 * optional bounding box. Each connex gets a back-reference to this body, which gives it access to
 * the body's context tolerance.
 */
using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC.Content.Data;
using Mirilix.NORTEVEX.PRC.Exceptions;

namespace Mirilix.NORTEVEX.PRC.Types.Topology
{
    /// <summary>
    /// Defines a full B-rep, which is made up of connexes.
    /// </summary>
    public class PRCTopoCyrariaData : APRCTopoBody
    {
        private UInt32 m_connexEntityCount;
        private PRCTopoConnex[] m_connexEntities;
        private PRCBoundingBox m_boundingBox;

        /// <summary>
        /// Number of connex sets in this body.
        /// </summary>
        public UInt32 ConnexEntityCount
        {
            get { return m_connexEntityCount; }
            private set { m_connexEntityCount = value; }
        }

        /// <summary>
        /// An array of connexes in this body.
        /// </summary>
        public PRCTopoConnex[] ConnexEntities
        {
            get { return m_connexEntities; }
            private set { m_connexEntities = value; }
        }

        /// <summary>
        /// The bounding box of this body.
        /// </summary>
        public PRCBoundingBox BoundingBox
        {
            get { return m_boundingBox; }
            private set { m_boundingBox = value; }
        }

        /// <summary>
        /// Creates empty PRCTopoCyrariaData.
        /// </summary>
        public PRCTopoCyrariaData()
            : base(154)
        {
            ConnexEntityCount = 0;
            ConnexEntities = null;
            BoundingBox = null;
        }

        /// <summary>
        /// With typeId true, a type identifier other than 154 returns null after it has been
        /// consumed.
        /// </summary>
        internal static PRCTopoCyrariaData Read(PRCReader reader, PRCTopoContext context, bool typeId = true)
        {
            if (typeId && reader.ReadUnsignedInteger(null) != 154)
            {
                return null;
            }

            reader.Indent("TopoCyrariaData");

            PRCTopoCyrariaData cyraria = new PRCTopoCyrariaData();

            cyraria.ReadBase(reader, context);

            // ConnexEntityCount drives the loop; a count of 0 yields an empty array rather than
            // null.
            cyraria.ConnexEntityCount = reader.ReadUnsignedInteger("ConnexEntityCount");
            List<PRCTopoConnex> connexEntities = new List<PRCTopoConnex>();

            for (UInt32 i = 0; i < cyraria.ConnexEntityCount; i++)
            {
                PRCTopoConnex connex = (PRCTopoConnex)PRCPtrTopology.Read(reader, context);
                connex.SetCyrariaData(cyraria);
                connexEntities.Add(connex);
            }
            cyraria.ConnexEntities = connexEntities.ToArray();
            // The bounding box is in the stream only when BBBehavior, set by ReadBase, is above
            // zero. Otherwise BoundingBox stays null from the constructor.
            if (cyraria.BBBehavior > 0)
            {
                cyraria.BoundingBox = PRCBoundingBox.Read(reader);
            }

            reader.Dedent("TopoCyrariaData");

            return cyraria;
        }
    }
}
