namespace Mirilix.Core.Framework.Support.Annotations {
	/// <summary>
	/// Event item for Annotation Events.
	/// </summary>
	public class AnnEventItem {
		AnnEventEnum m_eType;
		PDF.Annotations.Annotation m_oAnnotation;

		/// <summary>
		/// Event item for Annotation Events.
		/// </summary>
		public AnnEventItem(PDF.Annotations.Annotation pAnnotation, AnnEventEnum pType) {
			m_eType = pType;
			m_oAnnotation = pAnnotation;
		}

		public PDF.Annotations.Annotation Annotation { 
			get { return m_oAnnotation; } 
		}

		public AnnEventEnum ItemType { 
			get { return m_eType; } 
		}
	}
}
