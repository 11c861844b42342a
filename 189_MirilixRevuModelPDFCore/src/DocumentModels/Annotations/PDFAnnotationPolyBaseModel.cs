/*
 * Abstract base that passes an AnnotationPolyBase to the shape base model and adds no members of
 * its own, giving derived poly models a common type that implements IAnnotationPolyBaseModel.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
	public abstract class PDFAnnotationPolyBaseModel : PDFAnnotationShapeBaseModel, IAnnotationPolyBaseModel
	{
		protected PDFAnnotationPolyBaseModel(AnnotationPolyBase pAnnotationPolyBase) : base(pAnnotationPolyBase) { }
	}
}
