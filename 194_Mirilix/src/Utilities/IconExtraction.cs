using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Mirilix.Utilities;

/// <summary>
/// An example class which demonstrates how to extract icons from windows
/// </summary>
public partial class IconExtraction
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    private struct ShellFileInfo
    {
        public nint IconHandle;

        public int IconIndex;

        public uint Attributes;

        [MarshalAs(UnmanagedType.LPStr)]
        public string DisplayName;

        [MarshalAs(UnmanagedType.LPStr)]
        public string TypeName;

        /// <summary>
        /// The parameter is not read; this constructor exists so every field starts zeroed or
        /// empty.
        /// </summary>
        public ShellFileInfo(bool initialize)
        {
            this.IconHandle = IntPtr.Zero;
            this.IconIndex = 0;
            this.Attributes = 0u;
            this.DisplayName = "";
            this.TypeName = "";
        }
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct BITMAP
    {
        public int bmType;
        public int bmWidth;
        public int bmHeight;
        public int bmWidthBytes;
        public short bmPlanes;
        public short bmBitsPixel;
        public int bmBits;
    }
    [StructLayout(LayoutKind.Sequential)]
    public struct ICONINFO
    {
        public int fIcon;
        public int xHotspot;
        public int yHotspot;
        public nint hbmMask;
        public nint hbmColor;
    }

    [DllImport("Shell32.dll", EntryPoint = "ExtractIconEx", CharSet = CharSet.Auto)]
    private static extern uint ExtractIconEx(string lpszFile, int nIconIndex, nint[] phiconLarge, nint[] phiconSmall, uint nIcons);

    [DllImport("gdi32")]
    public static extern int GetObject(nint hObject, int nCount, out BITMAP bitmap);

    [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
    public static extern nint DeleteObject(nint hObject);

    [DllImport("user32")]
    public static extern int GetIconInfo(int hIcon, out ICONINFO piconinfo);

    [DllImport("user32")]
    public static extern int DestroyIcon(nint hIcon);

    /// <summary>
    /// This method extracts the icon from the specific file and returns it as 32x32 bitmap (default size of the icon)
    /// </summary>
    /// <param name="pFileExt">The filename i.e. a windows executable file</param>
    /// <param name="pTransparentColor">The filler color which should be used for transparency</param>
    /// <returns>If successful the 32x32 pixel bitmap of the icon</returns>
    public static Bitmap GetLargeIconTransparentBitmap(string pFileExt, Color pTransparentColor)
    {
        // Any failure, including a missing file or a GDI+ error, is turned into a null result
        // instead of an exception.
        try
        {
            Icon largeIcon = GetLargeIcon(pFileExt);

            if (largeIcon == null)
            {
                return (Bitmap?)null;
            }

            // The result is always 32x32; the icon is drawn at the origin at its own size.
            Bitmap result = new Bitmap(32, 32);
            Graphics graphics = Graphics.FromImage(result);
            Brush brush = new SolidBrush(pTransparentColor);

            // Filling first makes the chosen color show through wherever the icon is transparent,
            // since DrawIcon only blends over what is already there.
            graphics.FillRectangle(brush, 0, 0, 32, 32);
            graphics.DrawIcon(largeIcon, 0, 0);
            graphics.Flush();

            graphics.Dispose();
            brush.Dispose();
            largeIcon.Dispose();

            return result;
        }
        catch (Exception)
        {

            return (Bitmap?)null;
        }
    }

    /// <summary>
    /// This method extracts the icon from the specific file and returns it as 32x32 bitmap (default size of the icon)
    /// and supports alpha blending
    /// </summary>
    /// <param name="pFileExt">The filename i.e. a windows executable file</param>
    /// <returns>If successful the 32x32 pixel bitmap of the icon</returns>
    public static Bitmap GetLargeIconAlphaBitmap(string pFileExt)
    {
        try
        {
            Icon largeIcon = GetLargeIcon(pFileExt);

            if (largeIcon == null)
            {
                return null;
            }

            Bitmap result = new Bitmap(32, 32);
            Graphics graphics = Graphics.FromImage(result);

            using (Bitmap alphaBitmap = AlphaBitmapFromIcon(largeIcon))
            {
                graphics.DrawImage(alphaBitmap, 0, 0);
            }
            graphics.Flush();

            graphics.Dispose();
            largeIcon.Dispose();

            return result;
        }
        catch (Exception)
        {

            return (Bitmap?)null;
        }
    }

    /// <summary>
    /// Converts an icon to a bitmap, keeping per-pixel transparency when the icon holds 32-bit
    /// color data.
    /// </summary>
    public static Bitmap AlphaBitmapFromIcon(Icon icon)
    {
        ICONINFO ip;
        // GetIconInfo returns zero on failure, and then there are no bitmaps to release, so null
        // is returned straight away.
        if (GetIconInfo((int)icon.Handle, out ip) == 0)
        {
            return null;
        }
        BITMAP bitmap;
        GetObject(ip.hbmColor, Marshal.SizeOf(typeof(BITMAP)), out bitmap);

        // Only a 32 bits-per-pixel color bitmap carries per-pixel alpha; for anything else the
        // icon is converted the ordinary way, after releasing both bitmaps GetIconInfo created.
        if (bitmap.bmBitsPixel != 32)
        {
            DeleteObject(ip.hbmColor);
            DeleteObject(ip.hbmMask);
            return Bitmap.FromHicon(icon.Handle);
        }

        // Image.FromHbitmap produces a bitmap without alpha, so the color pixels are read directly
        // through LockBits instead of being drawn.
        var bitmapOriginal = Image.FromHbitmap(ip.hbmColor);
        var bitmapData = bitmapOriginal.LockBits(new Rectangle(0, 0, bitmapOriginal.Width, bitmapOriginal.Height), ImageLockMode.ReadOnly, bitmapOriginal.PixelFormat);
        // The Bitmap is built over the locked pixel memory of bitmapOriginal and reinterprets
        // those 32-bit pixels as ARGB so the icon's alpha channel is kept.
        var wrapper = new Bitmap(bitmapData.Width, bitmapData.Height, bitmapData.Stride, PixelFormat.Format32bppArgb, bitmapData.Scan0);
        var final = wrapper.Clone(new Rectangle(0, 0, wrapper.Width, wrapper.Height), PixelFormat.Format32bppArgb);
        wrapper.Dispose();
        bitmapOriginal.UnlockBits(bitmapData);
        bitmapOriginal.Dispose();
        // GetIconInfo hands ownership of the color and mask bitmaps to the caller, so both are
        // deleted on every path that got past it.
        DeleteObject(ip.hbmColor);
        DeleteObject(ip.hbmMask);
        return final;
    }
}
