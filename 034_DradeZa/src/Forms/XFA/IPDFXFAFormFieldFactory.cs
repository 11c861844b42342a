/*
 * An internal factory that turns XFA layout nodes into form fields or drawing primitives for a
 * given page index, and rebuilds existing fields.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.XFA.DOMLayout.Interfaces;
using Mirilix.Forms.XFA.AcroForms;
using DradeZa.Annotations;
using DradeZa.Forms.XFA.Primitives;

namespace DradeZa.Forms.XFA
{
	internal interface IPDFXFAFormFieldFactory
	{
		IPDFXFAFormField CreateAcroFormField(IXFAField xfaField, int pageIndex);
		IPDFXFAFormField CreateExclusionGroup(IXFAExclusionGroup xfaField, int pageIndex);


		IPDFXFAPrimitive CreatePrimitiveDraw(IXFADraw xfaDraw, int pageIndex);
		IPDFXFAPrimitive CreatePrimitiveSubform(IXFAContent xfaContent, int pageIndex);


		void RebuildAcroFormField(IPDFXFAFormField pField);
		/// <summary>
		/// Unlike RebuildAcroFormField, this also takes the page index.
		/// </summary>
		void RebuildExclusionGroup(IPDFXFAFormField xfaField, int pageIndex);
	}
}
