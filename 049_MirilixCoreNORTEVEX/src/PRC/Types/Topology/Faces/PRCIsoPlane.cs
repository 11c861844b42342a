/*
 * Reads a compressed planar face. The plane normal is stored as X, Y and the sign of Z, and the
 * full vector is rebuilt here before the face boundary is read from the shell's body data.
 */
using System;
using Mirilix.Core.SharedUtilities;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
	public class PRCIsoPlane : APRCCompressedFace
	{
		/// <summary>
		/// Shared by all instances and only incremented; each read plane gets the next value as its
		/// count.
		/// </summary>
		public static int m_iIsoPlaneCount;

		public PRCContentCompressedIsoFace Boundary { get; private set; }
		private double NormalX;
		private double NormalY;
		private bool PositiveNormalZ;
		public BBVector3 Normal;

		//METHODS
		//calls base constructor
		public PRCIsoPlane( PRCCompressedShell pShell ) : base( 2, pShell )
		{
			this.NormalX = 0;
			this.NormalY = 0;
			this.PositiveNormalZ = false;
			this.Boundary = null;
		}

		// STATICS
		internal static PRCIsoPlane Read( PRCReader prcReader, PRCCompressedShell pShell, bool pReadType = true )
		{
			if( pReadType && prcReader.ReadCompressedEntityType() != 2 )
        		return null;

			prcReader.Indent( "IsoPlane" );

        	PRCIsoPlane isoPlane = new PRCIsoPlane( pShell );
        	isoPlane.m_iCount = m_iIsoPlaneCount++;

			isoPlane.NormalX = prcReader.ReadDouble( "NormalX" );
			isoPlane.NormalY = prcReader.ReadDouble( "NormalY" );
			isoPlane.PositiveNormalZ = prcReader.ReadBoolean( "PositiveNormalZ" );

			// Z is recovered from the unit length: X 0.6 and Y 0 give Z 0.8. Max clamps a negative
			// remainder to 0 when X² + Y² slightly exceeds 1.
			isoPlane.Normal = new BBVector3( isoPlane.NormalX, isoPlane.NormalY, Math.Sqrt( Math.Max( 0.0, 1.0 - isoPlane.NormalX * isoPlane.NormalX - isoPlane.NormalY * isoPlane.NormalY ) ) );
			// The stored flag only restores the sign, so with it false the example above becomes Z
			// -0.8.
			if( !isoPlane.PositiveNormalZ ) isoPlane.Normal.Z = -isoPlane.Normal.Z;
			// Normalize rescales a vector that the clamp or rounding left off unit length.
			isoPlane.Normal.Normalize();
			prcReader.WriteString( "Normal: " + isoPlane.Normal );

			isoPlane.Boundary = PRCContentCompressedIsoFace.Read( prcReader, pShell.CyrariaData.BodyData, isoPlane, true );

			prcReader.Dedent( "IsoPlane" );
			return isoPlane;
		}
    }
}
