/*
 * Wraps a PDF redact annotation as a markup model whose reported annotation type is fixed at
 * Redaction.
 */
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
	public class PDFAnnotationRedactionModel : PDFAnnotationMarkupModel, IAnnotationRedactionModel
	{
		/// <summary>
		/// Passes the redact annotation to the markup base constructor; this class keeps no
		/// redaction-specific state of its own.
		/// </summary>
		public PDFAnnotationRedactionModel(AnnotationRedact pAnnotationRedact)
			: base(pAnnotationRedact)
		{
		}

		public override AnnotationTypeEnum AnnotationType
		{
			get { return AnnotationTypeEnum.Redaction; }
		}
	}
}
