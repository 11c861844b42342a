/*
 * Wraps a Skia SKSurface that is one of three kinds: a CPU raster surface (in its own memory or
 * over a caller's pixel buffer), a GPU render target drawn into an OpenGL texture, or an existing
 * surface passed in. Every output path takes a Snapshot of the current pixels and then reads them
 * into a bitmap, encodes them to a file or stream, or draws them onto another canvas. Flush pushes
 * pending canvas work and, for GPU surfaces, the GRContext's commands. Dispose releases the
 * surface and any generated texture.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.PDFGraphicsSkia.Dependencies;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using OpenTK.Graphics.OpenGL4;
using OpenTK.Platform;
using SkiaSharp;
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace Mirilix.Core.PDFGraphicsSkia.Types
{
    public class RenderSurfaceSk : IRenderSurface, IDisposable, ISkBitmapWriter
    {
        private SKSurface _surface;
        private OpenTK.Graphics.IGraphicsContext _context;
        /// <summary>
        /// Stays 0 unless the GPU constructor generated a texture, so Dispose uses 0 to mean there
        /// is no texture to delete.
        /// </summary>
        private int _textureInt;
        private IWindowInfo _windowInfo;
        /// <summary>
        /// Set only when the GPU constructor got a non-null render target back from Skia.
        /// </summary>
        private bool _gpuBacked;
        /// <summary>
        /// Assigned only by the GPU constructor; Flush uses a non-null value to decide whether to
        /// flush GPU commands.
        /// </summary>
        private GRContext _grContext;

        public IPDFGraphicsFactory PDFGraphicsFactory
        {
            get { return PDFGraphicsFactorySkia.Instance; }
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public BBSize Size
        {
            get { return new BBSize(Width, Height); }
        }

        public int TextureID
        {
            get { return _textureInt; }
        }

        /// <summary>
        /// Creates a new CPU based surface
        /// </summary>
        public RenderSurfaceSk(int pWidth, int pHeight)
        {
            Width = pWidth;
            Height = pHeight;

            var info = new SKImageInfo(pWidth, pHeight, SKImageInfo.PlatformColorType, SKAlphaType.Premul);

            // Skia allocates and owns the pixel memory, in premultiplied alpha and the platform's
            // native channel order.
            _surface = SKSurface.Create(info);
        }

        public RenderSurfaceSk(int pWidth, int pHeight, int pStride, IntPtr pBytes)
        {
            Width = pWidth;
            Height = pHeight;

            var info = new SKImageInfo(pWidth, pHeight, SKImageInfo.PlatformColorType, SKAlphaType.Premul);

            // The surface draws straight into the caller's buffer, so pBytes must hold at least
            // pStride * pHeight bytes and stay valid for the life of this object.
            _surface = SKSurface.Create(info, pBytes, pStride);
        }

        /// <summary>
        /// Creates a GPU backed render surface
        /// </summary>
        public RenderSurfaceSk(int pWidth, int pHeight, OpenTK.Graphics.IGraphicsContext graphicsContext, IWindowInfo windowInfo, GRContext grContext)
        {
            Width = pWidth;
            Height = pHeight;

            _context = graphicsContext;
            _windowInfo = windowInfo;

            _grContext = grContext;

            // if it's the current context, it's on the UI thread
            if (graphicsContext.IsCurrent)
            {
                // The texture is created only on the thread whose context is current; otherwise
                // nothing is allocated, _surface stays null and GpuBacked stays false.
                GL.GenTextures(1, out _textureInt);
                GL.BindTexture(TextureTarget.Texture2D, _textureInt);
                // Passing IntPtr.Zero reserves storage for a Width x Height RGBA texture without
                // uploading any pixels.
                GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, Width, Height, 0, PixelFormat.Rgba, PixelType.UnsignedByte, IntPtr.Zero);
                // The default minifying filter samples mipmaps, and this texture has only level 0,
                // so without a linear filter it would not be complete for sampling.
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
                // Unbinding keeps later GL calls from altering this texture by accident.
                GL.BindTexture(TextureTarget.Texture2D, 0);

                // make sure we have an OpenTK context...since we assume exclusively OpenTK
                if (_context != null)
                {
                    var resource = new GRGlTextureInfo();
                    resource.Id = (uint)_textureInt;
                    resource.Target = 0x0DE1; //GL_TEXTURE_2D

                    // create the render target on the GPU side
                    var desc = new GRGlBackendTextureDesc();
                    desc.Flags = GRBackendTextureDescFlags.RenderTarget;
                    desc.TextureHandle = resource;
                    desc.Width = Width;
                    desc.Height = Height;
                    desc.Config = GRPixelConfig.Rgba8888;
                    // Bottom-left matches OpenGL's texture coordinate origin, so the texture is
                    // not shown upside down when it is sampled.
                    desc.Origin = GRSurfaceOrigin.BottomLeft;

                    _surface = SKSurface.CreateAsRenderTarget(grContext, desc);

                    if (_surface != null)
                        _gpuBacked = true;
                }
            }
        }

        public RenderSurfaceSk(SKSurface surface)
        {
            // The size comes from the canvas clip bounds, so a surface whose clip has been
            // narrowed reports the clipped size.
            Width = surface.Canvas.DeviceClipBounds.Width;
            Height = surface.Canvas.DeviceClipBounds.Height;
            _surface = surface;
        }

        public SKSurface Surface
        {
            get { return _surface; }
        }

        public bool GpuBacked
        {
            get { return _gpuBacked; }
        }

        IRenderSurface IRenderSurface.Clone()
        {
            // The clone gets its own surface holding a copy of the current pixels.
            var clone = new RenderSurfaceSk(Width, Height);
            using (var image = _surface.Snapshot())
            {
                clone._surface.Canvas.DrawImage(image, 0, 0);
            }
            return clone;
        }

        public virtual void Dispose()
        {
            _surface?.Dispose();
            _surface = null;

            // Any generated texture is deleted, whether or not the Skia surface was created over it.
            if (_textureInt != 0)
            {
                GL.DeleteTexture(_textureInt);
            }
        }

        public PDFBitmap GetPDFBitmap()
        {
            using (var image = _surface.Snapshot())
            {
                var imageInfo = new SKImageInfo(image.Width, image.Height, SKColorType.Rgba8888, SKAlphaType.Unpremul);
                // Four bytes per pixel with rows tightly packed: for example, 100 x 50 gives a
                // 400-byte stride and a 20000-byte array.
                var byteArray = new byte[image.Width * 4 * image.Height];

                unsafe
                {
                    fixed (byte* ptr = byteArray)
                    {
                        // read the pixels from the image
                        if (!image.ReadPixels(imageInfo, new IntPtr(ptr), image.Width * 4, 0, 0))
                        {
                            // On a failed read the caller gets null rather than a partly filled
                            // bitmap.
                            return null;
                        }
                    }
                }

                return new PDFBitmap(image.Width, image.Height, PDFPixelFormat.RGBAFormat, null, byteArray);
            }
        }

        public SKBitmap GetSKBitmap()
        {
            using (var image = _surface.Snapshot())
            {
                // Unlike GetPDFBitmap, the native platform channel order is kept, with alpha
                // unpremultiplied.
                var imageInfo = new SKImageInfo(image.Width, image.Height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul);

                var bitmap = new SKBitmap(imageInfo);

                var ptr = bitmap.GetPixels();

                // read the pixels from the image
                if (!image.ReadPixels(imageInfo, ptr, bitmap.RowBytes, 0, 0))
                {
                    return null;
                }

                // The caller takes ownership of the returned bitmap and must dispose it.
                return bitmap;
            }
        }

        public void Save(string pStream, PDFImageFormat pImageFormat)
        {
            // pStream is a path; the file is created through the utilities factory and closed when
            // the using block ends.
            using (var filein = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pStream, false).CreateFile())
            using (var image = _surface.Snapshot())
            using (var data = image.Encode(PDFGraphicsSkUtil.ToSkImageEncodeFormat(pImageFormat), 100))
            {
                data.SaveTo(filein);
            }
        }

        public void Save(Stream pStream, PDFImageFormat pImageFormat)
        {
            using (var image = _surface.Snapshot())
            using (var data = image.Encode(PDFGraphicsSkUtil.ToSkImageEncodeFormat(pImageFormat), 100))
            {
                data.SaveTo(pStream);
            }
        }

        public void Draw(SKCanvas pCanvas, System.Action pProgressUpdate = null, CancellationToken? pCancel = default(CancellationToken?),
                         PixelSnapMode pSnapMode = PixelSnapMode.Preview, SKPaint pPaint = null)
        {
            // Restores the canvas save state afterwards, so changes made while drawing do not leak
            // to the caller.
            using (new SKAutoCanvasRestore(pCanvas, true))
            {
                //Rasterize and draw it onto the page
                using (var snapshot = _surface.Snapshot())
                {
                    // The snapshot is stretched into the unit square, so the caller's canvas
                    // matrix has to map that square onto the target area.
                    pCanvas.DrawImage(snapshot, new SKRect(0, 0, 1, 1), pPaint);
                }
            }
        }

        public void DrawMask(SKCanvas pCanvas, SKPaint pPaint, System.Action pProgressUpdate = null,
            CancellationToken? pCancel = default(CancellationToken?))
        {
            using (new SKAutoCanvasRestore(pCanvas, true))
            {
                //Rasterize and draw it onto the page
                using (var snapshot = _surface.Snapshot())
                using (var image = snapshot.ToShader(SKShaderTileMode.Clamp, SKShaderTileMode.Clamp))
                {
                    // The paint passed in is changed: its Shader now refers to the snapshot
                    // shader, which is clamped at the image edges.
                    pPaint.Shader = image;
                    // Fills the unit square with the shader paint, so the caller's matrix again
                    // decides where the mask lands.
                    pCanvas.DrawRect(new SKRect(0, 0, 1, 1), pPaint);
                }
            }
        }

        public void Flush()
        {
            // Canvas work is flushed first so that the GRContext flush that follows submits it to
            // the GPU.
            _surface.Canvas.Flush();
            if (_grContext != null)
                _grContext.Flush();//sync pending command lists...
        }
    }
}
