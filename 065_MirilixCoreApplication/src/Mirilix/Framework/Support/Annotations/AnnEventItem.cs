/*
 * Pairs an Annotation with an AnnEventEnum value; both are fixed at construction and exposed
 * read-only through Annotation and ItemType.
 */
using DradeZa;
using DradeZa.Annotations;

namespace Mirilix.Framework.Support.Annotations
{
	public class AnnEventItem
	{
		private AnnEventEnum m_eType;
		private Annotation m_oAnnotation;

		public AnnEventItem(Annotation pAnnotation, AnnEventEnum pType)
		{
			m_eType = pType;
			m_oAnnotation = pAnnotation;
		}

		public Annotation Annotation
		{
			get { return m_oAnnotation; }
		}

		public AnnEventEnum ItemType
		{
			get { return m_eType; }
		}
	}
}
