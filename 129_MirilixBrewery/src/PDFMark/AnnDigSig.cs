/*
 * Builds a PDF signature form field as a widget annotation with /FT /Sig, a border rectangle and a
 * page; the Name and Description setters convert text and store it under /T and /TU.
 */
namespace Mirilix.Brewery.PDFMark
{
	public class AnnDigSig : Annotation
	{
		string m_sName;
		string m_sDescription;

		internal AnnDigSig (PsDoc pPsDoc, string pName, string pDescription, double pX1, double pY1, double pX2, double pY2, int pPage) : base (pPsDoc)
		{
			FormField = true;
			SetSubType ("/Widget");	
			SetBorderRect (pX1, pY1, pX2, pY2, 0);
			SetPage (pPage);
			this ["/FT"] = "/Sig";
			Name = pName;
			Description = pDescription;
			// Must follow the Name assignment, because m_sName holds the converted name only after
			// the setter runs.
			CommentHearder = "% Add Digital Signature Field - " + m_sName;

		}

		public string Name
		{
			get { return m_sName; }
			set
			{
				m_sName = Mark.ToPDFTextString (value);
				this ["/T"] = m_sName;
			}
		}
		public string Description
		{
			get { return m_sDescription; }
			set 
			{ 
				m_sDescription = Mark.ToPDFTextString (value);
				this ["/TU"] = m_sDescription;
			}
		}

		public override void SetAuthor (string pAuthor)
		{
		}

		public override void SetAuthorKey (string pAuthorKey)
		{
		}

	}
}
