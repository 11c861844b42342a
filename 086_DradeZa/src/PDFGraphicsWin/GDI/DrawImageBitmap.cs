/*
 * Wraps a DrawImageNormal2 image as a GDI+ bitmap. The GDI bitmap is built over the address of a
 * pinned byte array taken from the image, and that pin is held until Dispose.
 */
using System.Runtime.InteropServices;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.DrawImage;

namespace DradeZa.PDFGraphicsWin.GDI;

public class DrawImageBitmap : PDFBitmapGDI
{
    /// <summary>
    /// Keeps the array from LockBitsByteArr at a fixed address for as long as the GDI bitmap reads
    /// and writes it.
    /// </summary>
    private GCHandle _pinnedHandle;

    public DrawImageNormal2 DrawImage { get; }

    private DrawImageBitmap(DrawImageNormal2 pDrawImage, GCHandle pPinnedHandle) : base(pDrawImage.Width,
        pDrawImage.Height, pDrawImage.Stride, pDrawImage.PDFPixelFormat, pPinnedHandle.AddrOfPinnedObject(),
        pDrawImage.PaletteEntries)
    {
        DrawImage = pDrawImage;
        _pinnedHandle = pPinnedHandle;
    }

    public static DrawImageBitmap Create(int width, int height)
    {
        var drawImage = new DrawImageNormal2(width, height, PDFPixelFormat.Format32bppArgb);
        // The pinned array's address goes to the base constructor that wraps the caller's memory,
        // so nothing in the base class owns or frees it.
        var pinnedHandle = GCHandle.Alloc(drawImage.LockBitsByteArr(), GCHandleType.Pinned);

        return new DrawImageBitmap(drawImage, pinnedHandle);
    }


    public override void Dispose()
    {
        // The bitmap is released first, because it still points into the pinned array; the array
        // is unpinned only after that, and the image is disposed last.
        base.Dispose();
        _pinnedHandle.Free();
        DrawImage.Dispose();
    }
}
