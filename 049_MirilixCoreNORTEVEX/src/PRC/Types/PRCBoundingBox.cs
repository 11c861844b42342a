
/*
 * Keeps a box as a minimum and a maximum corner. Read takes the two points in that order, and
 * Write emits them in the same order through WritePoint3D, each as three doubles, so the two
 * methods must stay in step.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types
{
	public class PRCBoundingBox
	{
		protected BBVector3 m_oMinCorner;
		protected BBVector3 m_oMaxCorner;

		public BBVector3 MinCorner
		{
			get { return m_oMinCorner; }
			set { m_oMinCorner = value; }
		}

		public BBVector3 MaxCorner
		{
			get { return m_oMaxCorner; }
			set { m_oMaxCorner = value; }
		}

		public PRCBoundingBox(BBVector3 pMinCorner, BBVector3 pMaxCorner)
		{
			m_oMinCorner = pMinCorner;
			m_oMaxCorner = pMaxCorner;
		}

		public static PRCBoundingBox Read(PRCReader prcReader)
		{
			prcReader.Indent("BoundingBox");
			var minCorner = prcReader.ReadPoint3D("Min");
			var maxCorner = prcReader.ReadPoint3D("Max");
			prcReader.Dedent("BoundingBox");
			return new PRCBoundingBox(minCorner, maxCorner);
		}

		//
		// Methods
		//

		public void Write(PRCWriter pWriter)
		{
			pWriter.WritePoint3D(MinCorner);
			pWriter.WritePoint3D(MaxCorner);
		}
	}
}
