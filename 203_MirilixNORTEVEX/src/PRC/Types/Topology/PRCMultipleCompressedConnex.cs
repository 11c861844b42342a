/*
 * Reads a counted list of connexes, all sharing one compressed topology data object. It collects
 * them into CompressedConnexEntities and sums their face counts.
 */
using Mirilix.NORTEVEX.PRC.Utility;
namespace Mirilix.NORTEVEX.PRC.Types.Topology
{

	public class PRCMultipleCompressedConnex
	{


		public uint ConnexEntityCount { get; private set; }

		public PRCCompressedConnex[] CompressedConnexEntities { get; private set; }

		public uint TotalFaceCount { get; private set; }

		public PRCMultipleCompressedConnex()
		{
			ConnexEntityCount = 0;
			CompressedConnexEntities = null;
			TotalFaceCount = 0;
		}

		internal static PRCMultipleCompressedConnex ReadFile(PRCReader pContent, PRCTopoCyrariaDataCompress pCyrariaData)
		{
			pContent.Indent("MultipleCompressedConnex");
			PRCMultipleCompressedConnex multCon = new PRCMultipleCompressedConnex();

			pContent.GetBitPosition();
			pContent.GetCurrentEntityType();
			multCon.ConnexEntityCount = pContent.ReadNumberOfBitsThenUnsignedInteger("ConnexEntityCount");
			var connexEntities = new System.Collections.Generic.List<PRCCompressedConnex>();

			for (uint i = 0; i < multCon.ConnexEntityCount; i++)
			{
                try
                {
                    PRCCompressedConnex con = PRCCompressedConnex.ReadFile(pContent, pCyrariaData);
                    connexEntities.Add(con);
                    // Each connex's TotalFaceCount is already the sum over its shells, so this is
                    // the face total for all connexes read.
                    multCon.TotalFaceCount += con.TotalFaceCount;
                }
                catch (System.Exception ex)
                {
					System.Console.WriteLine("compressedMultipleConnex: " + ex.Message);
					// A failure here is logged and rethrown, unlike in the connex's shell loop, so
					// no partial multiple connex is returned.
					throw;
                }
			}
			multCon.CompressedConnexEntities = connexEntities.ToArray();
			pContent.WriteString("TotalFaceCount: " + multCon.TotalFaceCount);
			pContent.Dedent("MultipleCompressedConnex");
			return multCon;
		}
	}
}
