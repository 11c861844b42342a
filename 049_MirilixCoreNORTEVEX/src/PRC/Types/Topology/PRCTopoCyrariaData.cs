/*
 * Reads an uncompressed topology body: the base fields, then a count of connexes, each read
 * through a topology pointer and linked back to this body, then a bounding box when BBBehavior is
 * nonzero. With pReadType true, the leading type code is read first and the method returns null if
 * it is not 154; the code is consumed either way.
 */
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology
{
    public class PRCTopoCyrariaData : APRCTopoBody
    {

        #region Properties

        public uint ConnexEntityCount { get; private set; }
        public PRCTopoConnex[] ConnexEntities { get; private set; }
        public PRCBoundingBox BoundingBox { get; private set; }

        #endregion

        public PRCTopoCyrariaData() : base(154)
        {
            ConnexEntityCount = 0;
            ConnexEntities = null;
            BoundingBox = null;
        }

        internal static PRCTopoCyrariaData Read(PRCReader prcReader, PRCTopoContext pContext, bool pReadType = true)
        {
            if (pReadType && prcReader.ReadUnsignedInteger(null) != 154) return null;
            prcReader.Indent("TopoCyrariaData");

            PRCTopoCyrariaData currentType = new PRCTopoCyrariaData();
            currentType.ReadBase(prcReader, pContext);

            currentType.ConnexEntityCount = prcReader.ReadUnsignedInteger("ConnexEntityCount");
            List<PRCTopoConnex> connexEntities = new List<PRCTopoConnex>();
            for (int i = 0; i < currentType.ConnexEntityCount; i++)
            {
                // The cast requires each pointer to yield a connex, and SetCyrariaData then gives
                // that connex a link back to this body.
                PRCTopoConnex connex = (PRCTopoConnex)PRCPtrTopology.Read(prcReader, pContext);
                connexEntities.Add(connex);
                connex.SetCyrariaData(currentType);
            }
            currentType.ConnexEntities = connexEntities.ToArray();

            if (currentType.BBBehavior > 0)
            {
                currentType.BoundingBox = PRCBoundingBox.Read(prcReader);
            }
            prcReader.Dedent("TopoCyrariaData");
            return currentType;
        }
    }
}
