using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Core;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DataManager.Persistence;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using DradeZa.Core.Primitive;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Data;
using Mirilix.Revu.Model.Core.VectorSearch;
using Utility = DradeZa.Utility;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
	/// <summary>
	/// Shared base for vertex based shape models; it only passes the annotation to the shape base.
	/// </summary>
	public abstract class PDFAnnotationPolyBaseModel : PDFAnnotationShapeBaseModel, IAnnotationPolyBaseModel
	{
		protected PDFAnnotationPolyBaseModel(AnnotationPolyBase pAnnotationPolyBase) : base(pAnnotationPolyBase) { }
	}
}
