/*
 * Wraps a GDI+ TextureBrush that tiles a bitmap, held in the base class's Brush slot and reached
 * through a typed cast property. Dispose releases the brush and clears the slot, so a repeat call
 * does nothing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Mirilix.Core.Graphics;

namespace DradeZa.PDFGraphicsWin.GDI
{
    public class PDFBrushTextureGDI : PDFBrushGDI, IDisposable
    {
        #region "Constructors"

        /// <summary>
        /// Only the TextureBrush built from the bitmap is released by Dispose; the Bitmap itself
        /// stays with the caller.
        /// </summary>
        public PDFBrushTextureGDI(Bitmap pTextureBmp) : base (new TextureBrush(pTextureBmp))
        {
        }

        private PDFBrushTextureGDI(TextureBrush pTextureBrush) : base(pTextureBrush)
        {
            TextureBrush = pTextureBrush;
        }

        #endregion
        #region "Public Members for GDI"

        public TextureBrush TextureBrush
        {
            get { return Brush as TextureBrush; }
            protected set
            {
                Brush = value;
            }
        }
        #endregion
        #region "Implementation of IDisposable"

        public override void Dispose()
        {
            if (TextureBrush != null)
            {
                TextureBrush.Dispose();
            }
            
            TextureBrush = null;
        }

        #endregion
    }
}
