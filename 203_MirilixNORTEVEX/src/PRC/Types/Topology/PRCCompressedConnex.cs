/*
 * Reads a connex as a counted list of compressed shells that share one compressed topology data
 * object. It sums their face counts into TotalFaceCount.
 */
using
Mirilix.NORTEVEX.PRC.Types.Topology.Faces;
using Mirilix.NORTEVEX.PRC.Utility;
namespace Mirilix.NORTEVEX.PRC.Types.Topology
{

	public class PRCCompressedConnex
	{

		private PRCTopoCyrariaDataCompress m_pCyrariaData;

		public uint ShellEntityCount { get; private set; }

		public PRCCompressedShell[] CompressedShellEntities { get; private set; }

		public uint TotalFaceCount { get; private set; }

		public PRCCompressedConnex()
		{
			ShellEntityCount = 0;
			CompressedShellEntities = null;
			TotalFaceCount = 0;
		}

		internal static PRCCompressedConnex ReadFile(PRCReader pContent, PRCTopoCyrariaDataCompress pCyrariaData)
		{
			pContent.Indent("CompressedConnex");
			PRCCompressedConnex con = new PRCCompressedConnex();
			con.m_pCyrariaData = pCyrariaData;
			con.ShellEntityCount = pContent.ReadNumberOfBitsThenUnsignedInteger("ShellEntityCount");
			// A count above 2000 is treated as corrupt and throws before any array is allocated.
			if (con.ShellEntityCount > 2000)
			{
				pContent.Dedent("ERRORcompressedconnex: shell count probably too big");
				throw new System.Exception("shell count too big probably");
			}
            con.CompressedShellEntities = new PRCCompressedShell[con.ShellEntityCount];

			for (uint i = 0; i < con.ShellEntityCount; i++)
			{
                try {
					PRCCompressedShell shell = PRCCompressedShell.ReadFile(pContent, pCyrariaData);
					con.CompressedShellEntities[i] = shell;
					con.TotalFaceCount += shell.FaceCount;
                }
                catch (System.Exception ex)
                {
                    // A failing shell is logged and ends the loop. For example, with 3 shells and
                    // the second failing, slots 1 and 2 stay null and TotalFaceCount covers only
                    // the first.
                    System.Console.WriteLine("compressedconnex: " + ex.Message);
                    break;
                }
			}

			pContent.WriteString("TotalFaceCount: " + con.TotalFaceCount);
			pContent.Dedent("CompressedConnex");

			return con;
		}
	}
}
