using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
	/// <summary>
	/// PDF model to represent an object of type <see cref="IAnnotationSnapshotModel"/>.
	/// </summary>
	public class PDFAnnotationSnapshotModel : PDFAnnotationStampModel, IAnnotationSnapshotModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PDFAnnotationSnapshotModel"/> class, instantiated with the corresponding PDF annotation.
		/// </summary>
		/// <param name = "pAnnotationStamp">The PDF annotation used for source data.</param>
		public PDFAnnotationSnapshotModel(AnnotationBRXStamp pAnnotationStamp)
			: base(pAnnotationStamp)
		{
		}

		/// <summary>
		/// Gets the annotation type.
		/// </summary>
		public override AnnotationTypeEnum AnnotationType
		{
			// Built on the stamp model over an AnnotationBRXStamp, so stamp behaviour is
			// inherited; this override is what makes it report Snapshot instead of the stamp
			// base's type.
			get { return AnnotationTypeEnum.Snapshot; }
		}
	}
}
