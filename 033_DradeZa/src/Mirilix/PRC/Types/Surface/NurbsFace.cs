using SlimDX;

namespace Mirilix.PRC.Types.Surface {
	public class NurbsPoint {

		public NurbsPoint( float pU, float pV, Vector3 pPosition ) {
			U = pU;
			V = pV;
			Position = pPosition;
		}

		private float m_fU;
		public float U {
			get { return m_fU; }
			set { m_fU = value; }
		}

		private float m_fV;
		public float V {
			get { return m_fV; }
			set { m_fV = value; }
		}

		private Vector3 m_oPosition;
		public Vector3 Position {
			get { return m_oPosition; }
			set { m_oPosition = value; }
		}
	}

	/// <summary>
	/// Better to make it flexible about how many points exist, but the rules for constructing this from
	/// weights are simpler if we can just assume everything is quads
	/// </summary>
	public class NurbsFace {
		public NurbsPoint[] points;

		public NurbsFace() {
			points = new NurbsPoint[4];
			for ( int i = 0 ; i < 4 ; i++ )
				points[i] = new NurbsPoint( 0, 0, Vector3.Zero );
		}

		///<summary>
		///Average of the U values of the points in the array.
		///</summary>
		internal float Average_U() {
			float adsf = 0;
			for ( int i = 0 ; i < 4 ; i++ )
				adsf += points[i].U;

			return adsf / 4f;
		}

		///<summary>
		///Average of the V values of the points in the array.
		///</summary>
		internal float Average_V() {
			float adsf = 0;
			for ( int i = 0 ; i < 4 ; i++ )
				adsf += points[i].V;

			return adsf / 4f;
		}

		///<summary>
		///Average of the XYZ values of the points in the array.
		///</summary>
		internal Vector3 Average_XYZ() {
			Vector3 adsf = Vector3.Zero;
			for ( int i = 0 ; i < 4 ; i++ )
				adsf += points[i].Position;

			return adsf / 4f;
		}
	}
}
