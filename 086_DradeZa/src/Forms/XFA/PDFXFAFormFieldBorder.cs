/*
 * Declares an internal method on a form field border class that takes an appearance kind, an off
 * flag, a form object and a content builder.
 */
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.DOMData;

using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;

namespace DradeZa.Forms.XFA
{
    public class PDFXFAFormFieldBorder
    {
        internal void BuildApperanceStream(AnnotationWidget.AppearanceStreamEnu pAppearance, bool pOff, FormObject pFormObject, PDFContentBuilder pPCB)
        {
        }
    }
}
