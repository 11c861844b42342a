/*
 * Draws an XFA subform's border, and draws it only when the subform is visible. The constructor
 * builds a rectangle primitive only if the content has a border. Rebuild forwards to that
 * primitive, and Draw either delegates to it or returns true without drawing.
 */
using System.Drawing;

using DradeZa.PDFTypes;
using DradeZa.Forms;
using DradeZa.PDFGraphics;
using DradeZa.Fonts;
using DradeZa.Security;
using DradeZa.Util;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Fonts.RichText.Renderers;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.XFA.DOMLayout.Interfaces;

using BBGraphics = Mirilix.Core.Graphics;
using WinGraphics = System.Drawing;
using Mirilix.Core.Graphics;

namespace DradeZa.Forms.XFA.Primitives
{
    public class PDFXFAPrimitiveSubform : PDFXFAPrimitive
    {
        /// <summary>
        /// Null when the content had no border at construction, and later changes to the border are
        /// not picked up. Rebuild and Draw both test for null before use.
        /// </summary>
        PDFXFAPrimitiveRectangle _borderPrimitive;
        private IXFAContent _xfaContent;

        internal PDFXFAPrimitiveSubform(Document pDoc, Page pPage, BBGraphics.BBRectangleF pRect, IXFAContent pXfaInfo)
            : base(pDoc, pPage)
        {
            this._xfaContent = pXfaInfo;
            // Without a border the subform has nothing to paint, so no primitive is created.
            if (this._xfaContent.Border != null)
            {
                this._borderPrimitive = new PDFXFAPrimitiveRectangle(pDoc, pPage, pRect, this._xfaContent.Border);
            }
        }

        public override void Rebuild()
        {
            if (this._borderPrimitive != null)
            {
                this._borderPrimitive.Rebuild();
            }
        }

        public override IXFAContent XFAContent
        {
            get
            {
                return this._xfaContent;
            }
        }

        public override bool Draw(APDFGraphics g, BBGraphics.BBRectangleF pRectangle, int pRotation, float pScale, float pBaseScale, bool pPaintActiveBorder, bool pDim)
        {
            // With no border primitive there is nothing to draw, and the method falls through to
            // return true.
            if (this._borderPrimitive != null)
            {
                //presence not visible
                if (this._xfaContent.Presence != Mirilix.Core.XFA.DOMHierarchy.Presence.visible)
                {
                    // Hidden or invisible subforms report true, the same result as a drawn border,
                    // so callers cannot tell a skipped draw from a completed one.
                    return true;
                }
                else
                {
                    // The outer rectangle, rotation and scale are passed on unchanged, so the
                    // border primitive's result becomes this method's result.
                    return this._borderPrimitive.Draw(g, pRectangle, pRotation, pScale, pBaseScale, pPaintActiveBorder, pDim);
                }
            }
            else
            {
                return true;
            }
        }
    }
}
