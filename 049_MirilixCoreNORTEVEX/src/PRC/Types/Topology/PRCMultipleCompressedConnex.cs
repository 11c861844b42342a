/*
 * Reads a connex count in bit-width-prefixed form, then that many compressed connexes, collecting
 * them into an array and adding each one's TotalFaceCount to its own. Unlike the shell count in
 * PRCCompressedConnex, this count has no upper limit. An exception from a connex read, such as its
 * shell limit, propagates out of this method instead of being caught.
 */
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology
{
    public class PRCMultipleCompressedConnex
    {

        #region Properties

        public uint ConnexEntityCount { get; private set; }
        public PRCCompressedConnex[] CompressedConnexEntities { get; private set; }
        public uint TotalFaceCount { get; private set; }

        #endregion

        public PRCMultipleCompressedConnex()
        {
            ConnexEntityCount = 0;
            CompressedConnexEntities = null;
            TotalFaceCount = 0;
        }

        internal static PRCMultipleCompressedConnex Read(PRCReader prcReader, PRCTopoCyrariaDataCompress pCyrariaData)
        {
            prcReader.Indent("MultipleCompressedConnex");

            PRCMultipleCompressedConnex currentType = new PRCMultipleCompressedConnex();

            prcReader.GetBitPosition();
            prcReader.GetIndentation();
            currentType.ConnexEntityCount = prcReader.ReadNumberOfBitsThenUnsignedInteger("ConnexEntityCount");
            List<PRCCompressedConnex> connexEntities = new List<PRCCompressedConnex>();

            for (int i = 0; i < currentType.ConnexEntityCount; i++)
            {
                PRCCompressedConnex oTemp = PRCCompressedConnex.Read(prcReader, pCyrariaData);
                connexEntities.Add(oTemp);
                // The running total becomes the face count that PRCTopoCyrariaDataCompress uses to
                // size its per-face topology array.
                currentType.TotalFaceCount += oTemp.TotalFaceCount;
            }
            currentType.CompressedConnexEntities = connexEntities.ToArray();
            prcReader.WriteString("TotalFaceCount: " + currentType.TotalFaceCount);
            prcReader.Dedent("MultipleCompressedConnex");
            return currentType;
        }
    }
}
