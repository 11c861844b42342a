/*
 * Creates the objects that stand for XFA content on a given page index: form fields, exclusion
 * groups, and primitives for draws and subforms. It can also rebuild fields or exclusion groups
 * that were created earlier.
 */
using Mirilix.Core.XFA.DOMLayout.Interfaces;
using DradeZa.Forms.XFA.Primitives;

namespace DradeZa.Forms.XFA
{
    internal interface IPDFXFAFormFieldFactory
    {
        IPDFXFAFormField CreateAcroFormField(IXFAField xfaField, int pageIndex);
        IPDFXFAFormField CreateExclusionGroup(IXFAExclusionGroup xfaField, int pageIndex);
        IPDFXFAPrimitive CreatePrimitiveDraw(IXFADraw xfaDraw, int pageIndex);
        IPDFXFAPrimitive CreatePrimitiveSubform(IXFAContent xfaContent, int pageIndex);

        /// <summary>
        /// Unlike RebuildExclusionGroup, this takes no page index.
        /// </summary>
        void RebuildAcroFormField(IPDFXFAFormField pField);
        void RebuildExclusionGroup(IPDFXFAFormField xfaField, int pageIndex);
    }
}
