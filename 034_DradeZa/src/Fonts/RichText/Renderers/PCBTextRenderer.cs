using Mirilix.Core.Graphics;
using Mirilix.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFGraphics;
using DradeZa.Properties;
using System;

namespace DradeZa.Fonts.RichText.Renderers
{
    /// <summary>A handler for rendering text inside of a content stream</summary>
    /// Modulates rendering for forceBold and italics and encapsulates use of textMatrix for text.
    internal class PCBTextRenderer
    {
        private PDFContentBuilder _pcb;
        private PDFFontItem _fontItem;
        private bool _forceBold;
        private bool _forceItalic;

        /// <summary>Initializes state for a new handler</summary>
        /// <param name="pcb">The builder for any content stream to be rendered into</param>
        internal PCBTextRenderer(PDFContentBuilder pcb)
        {
            _pcb = pcb;
            _fontItem = null;
            _forceBold = false;
            _forceItalic = false;
        }

        /// <summary>Sets up the font state for the renderer</summary>
        /// <param name="pFontItem">The font item to use when rendering</param>
        /// <param name="pResourcename">The font resource name of <paramref name="pFontItem"/> from its resource dictionary</param>
        /// <param name="pFontSize">The font size to use when rendering</param>
        /// <param name="pForceBold">A switch turning on forced bold effect</param>
        /// <param name="pForceItalic">A switch turning on forced italic effect</param>
        internal void SetFont(AFontItem pFontItem, string pResourcename, float pFontSize, bool pForceBold, bool pForceItalic)
        {
            // Only PDFFontItem is accepted, because ShowText needs its content stream encoding.
            _fontItem = pFontItem as PDFFontItem;
            if (_fontItem == null)
            {
                throw new ArgumentException(Resources.ErrMsgPCBRTRendererSupportOnlyPDFFontItem);
            }

            _pcb.SetTextFont(pResourcename, pFontSize);

            if (pForceBold)
            {
                // Fake bold sets the text render mode to fill and stroke, with a line width
                // proportional to StemV and the font size; StemV 100 at 10 pt gives 0.5.
                _pcb.SetTextRenderMode(2); // fill and stroke
                _pcb.SetLineWidth(.05f * (pFontItem.StemV / 100.0f) * pFontSize);
                _forceBold = true;
            }
            else if (_forceBold)
            {
                _pcb.SetTextRenderMode(0); // fill
                _pcb.SetLineWidth(1);
                _forceBold = false;
            }

            _forceItalic = pForceItalic;
        }

        /// <summary>Positions the text &amp; specifies how to draw the text</summary>
        /// <param name="pText">The text to be communicated to content stream</param>
        /// <param name="pX">The horizontal position of pText</param>
        /// <param name="pY">The vertical position that pText is anchored</param>
        internal void ShowText(string pText, float pX, float pY)
        {
            // The font item performs the content stream encoding, so symbol or Type0 fonts need no
            // special handling here.
            var pcbString = _fontItem.EncodeStringForContentStream(pText);

            // Create transform from desired text location/effects
            var mtxText = new BBMatrix(1, 0, 0, 1, pX, pY);

            if (_forceItalic)
            {
                var italicSlant = 10.0F; // 10 degrees
                // The positive tan(10°), about 0.176, slants glyphs forward in the upright Y axis
                // of the content stream.
                var oSlantMatrix = new BBMatrix(1, 0, (float)Math.Tan((Math.PI * italicSlant) / 180.0), 1, 0, 0);

                // Prepending applies the slant before the move, so the slant does not shift the
                // anchor point.
                mtxText.MultiplyPrepend(oSlantMatrix);
            }

            // Move transform into content 
            float[] faMatrix = mtxText.Elements;
            // Setting the text matrix directly replaces any earlier position, so each call places
            // its text absolutely.
            _pcb.TextMatrix(faMatrix[0], faMatrix[1], faMatrix[2], faMatrix[3], faMatrix[4], faMatrix[5]);

            _pcb.TextShow(pcbString);
        }
    }
}
