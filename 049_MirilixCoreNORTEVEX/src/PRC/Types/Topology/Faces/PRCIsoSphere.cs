/*
 * Reads a compressed spherical face, which has no fields of its own beyond its boundary; the
 * boundary is read with the flag true.
 */
using Mirilix.Core.SharedUtilities;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
	public class PRCIsoSphere : APRCCompressedFace
	{
		/// <summary>
		/// Shared by all instances and only incremented, so each sphere's count is its read order.
		/// </summary>
		public static int m_iIsoSphereCount;

		public PRCContentCompressedIsoFace Boundary { get; private set; }

		//METHODS
		//calls base constructor
		public PRCIsoSphere( PRCCompressedShell pShell ) : base( 5, pShell ) { this.Boundary = null; }

		// STATICS
		internal static PRCIsoSphere Read( PRCReader prcReader, PRCCompressedShell pShell, bool pReadType = true )
		{
			if( pReadType && prcReader.ReadCompressedEntityType() != 5 ) return null;

			prcReader.Indent( "IsoShere" );

			PRCIsoSphere isoSphere = new PRCIsoSphere( pShell );
			isoSphere.m_iCount = m_iIsoSphereCount++;

			isoSphere.Boundary = PRCContentCompressedIsoFace.Read( prcReader, pShell.CyrariaData.BodyData, isoSphere, true );

			prcReader.Dedent( "IsoSphere" );

			return isoSphere;
		}
	}
}
