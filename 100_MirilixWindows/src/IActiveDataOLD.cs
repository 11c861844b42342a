using System.Collections.Generic;
using DradeZa.Annotations;

namespace Mirilix.Windows
{
	/// <summary>
	/// The active document, its context and the markups being worked on.
	/// </summary>
	public interface IActiveDataOLD
	{
		DradeZa.Document ActiveDocument { get; }

		DocumentContext ActiveDocumentContext { get; }

		List<Annotation> TempAnnotations { get; set; }

		Annotation TempAnnotation { get; set; }

		void ActivateDocument(DradeZa.Document pDocument);

		void ActivateDocument(DradeZa.Document pDocument, bool pFocus);
	}
}
