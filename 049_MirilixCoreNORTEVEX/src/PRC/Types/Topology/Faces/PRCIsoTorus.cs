/*
 * Reads a compressed torus face. A single bit is read before the boundary and passed to the
 * boundary reader as its final argument, where plane and sphere faces pass true.
 */
using Mirilix.Core.SharedUtilities;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
	public class PRCIsoTorus : APRCCompressedFace
	{
		/// <summary>
		/// Shared by all instances and only incremented, numbering tori in read order.
		/// </summary>
		public static int m_iIsoTorusCount;

		public bool FirstIsMajorRadius { get; private set; }
		public PRCContentCompressedIsoFace Boundary { get; private set; }

		//METHODS
		//calls base constructor
		public PRCIsoTorus( PRCCompressedShell pShell ) : base( 4, pShell ) { this.FirstIsMajorRadius = false; this.Boundary = null; }

		// STATICS
		internal static PRCIsoTorus Read( PRCReader prcReader, PRCCompressedShell pShell, bool pReadType = true )
		{
			if( pReadType && prcReader.ReadCompressedEntityType() != 4 ) return null;

			prcReader.Indent( "IsoTorus" );

        	PRCIsoTorus isoTorus = new PRCIsoTorus( pShell );
        	isoTorus.m_iCount = m_iIsoTorusCount++;

			isoTorus.FirstIsMajorRadius = prcReader.ReadBoolean( "FirstIsMajorRadius" );

			isoTorus.Boundary = PRCContentCompressedIsoFace.Read( prcReader, pShell.CyrariaData.BodyData, isoTorus, isoTorus.FirstIsMajorRadius );

			prcReader.Dedent( "IsoTorus" );
			return isoTorus;
		}
	}
}
