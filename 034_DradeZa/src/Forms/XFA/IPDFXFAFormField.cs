/*
 * Wraps an XFA content node as a form field with its annotation widget, name, SOM expression and
 * settable caption and border primitives.
 */
using Mirilix.Core.XFA.DOMLayout.Interfaces;
using Mirilix.Core.XFA.SOM;
using DradeZa.Annotations;
using DradeZa.Forms.XFA.Primitives;

namespace DradeZa.Forms.XFA
{
	public interface IPDFXFAFormField
	{
		IXFAContent XFAContent { get; }
		AnnotationWidget Widget { get; }

		void Initialize();

		string Value { get; }
		/// <summary>
		/// Value has only a getter, so a value is changed through this method.
		/// </summary>
		void SetValue(string value);
		string FieldName { get; }

		ISOMExpression SOMExpression { get; }

		void TriggerFormFieldEvent(Mirilix.Core.XFA.EventActivity EventActivity);

		PDFXFAPrimitiveText PrimitiveCaption { get; set; }

		PDFXFAPrimitiveRectangle PrimitiveBorder { get; set; }

		bool IsSigned { get; }
	}
}
