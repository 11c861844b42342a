/*
 * Builds a GDI bitmap whose pixels are the pinned array returned by a DrawImageNormal2's
 * LockBitsByteArr. Create makes a 32bpp ARGB image and pins that array so its address stays fixed.
 * It then passes the address, with the image's size, stride, format and palette, to the base
 * class. Dispose releases the GDI bitmap first, then unpins the array and disposes the image.
 */
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using System.Runtime.InteropServices;
using DradeZa.PDFGraphicsWin.DrawImage;

namespace DradeZa.PDFGraphicsWin.GDI
{
    public class DrawImageBitmap : PDFBitmapGDI
    {
        private GCHandle _pinnedHandle;
        public DrawImageNormal2 DrawImage { get; }

        private DrawImageBitmap(DrawImageNormal2 pDrawImage, GCHandle pPinnedHandle) : base(pDrawImage.Width, pDrawImage.Height, pDrawImage.Stride, 
			 pDrawImage.PDFPixelFormat, pPinnedHandle.AddrOfPinnedObject(), pDrawImage.PaletteEntries)
        {
            DrawImage = pDrawImage;
            _pinnedHandle = pPinnedHandle;
        }

        public static DrawImageBitmap Create(int width, int height)
        {
            var image = new DrawImageNormal2(width, height, PDFPixelFormat.Format32bppArgb);
            var handle = GCHandle.Alloc(image.LockBitsByteArr(), GCHandleType.Pinned);

            return new DrawImageBitmap(image, handle);
        }

        public override void Dispose()
        {
            base.Dispose();
            // The GDI bitmap points into the pinned array, so it is disposed first; unpinning
            // earlier would let the garbage collector move memory the bitmap still uses.
            _pinnedHandle.Free();
            DrawImage.Dispose();
        }
    }
}
