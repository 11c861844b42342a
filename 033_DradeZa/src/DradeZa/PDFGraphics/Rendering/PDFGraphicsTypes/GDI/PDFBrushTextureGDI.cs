using System.Drawing;

using System.Drawing.Drawing2D;

namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.GDI
{
    /// <summary>
    /// Represents a GDI+ texture brush that uses a image to fill the interior of a Graphic shape. 
    /// Although this is inherited from <see cref="PDFBrushGDI"/> - It should NEVER be needed for colors, and should be disposed to free system resources.
    /// </summary>
	/// <exclude />
    public class PDFBrushTextureGDI : PDFBrushGDI
    {
        public TextureBrush TextureBrush
        {
            get
            {
                // Returns null if the wrapped brush is not a TextureBrush.
                return (this.Brush as TextureBrush);
            }
            protected set
            {
                this.Brush = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFBrushTextureGDI"/> class 
        /// with the specified image and texture.
        /// </summary>
        public PDFBrushTextureGDI(Bitmap pTextureBmp)
            : base(new TextureBrush(pTextureBmp))
        {
        }

        /// <summary>
        /// Private constructor
        /// </summary>
        private PDFBrushTextureGDI(TextureBrush pTextureBrush)
            : base(pTextureBrush)
        {
            this.TextureBrush = pTextureBrush;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public override void Dispose()
        {
            // Disposes only the texture brush. The bitmap passed to the constructor remains the
            // caller's to dispose.
            if (this.TextureBrush != null)
            {
                this.TextureBrush.Dispose();
            }
            this.TextureBrush = null;
        } 
    }    
}
