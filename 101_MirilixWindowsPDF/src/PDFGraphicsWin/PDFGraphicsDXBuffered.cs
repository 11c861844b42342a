/*
 * Provides two Direct2D drawing targets built on PDFGraphicsDX. The buffered target draws into an
 * offscreen GPU bitmap and copies it out in one of two ways: through a CPU-readable staging bitmap
 * into a GDI bitmap, or straight into a new bitmap on another graphics object's device context,
 * using the factory's 3D device. A lock object guards both bitmaps across buffer creation,
 * disposal, resizing and copying, so the buffers are never swapped out while a copy is running.
 * The window target draws directly into a render target bound to a RenderControl's handle, follows
 * the control's Resize event and unsubscribes from it on Dispose.
 */
namespace Mirilix.Windows.PDF.PDFGraphicsWin
{
    using DradeZa;
    using DradeZa.PDFGraphics.Rendering;
    using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
    using DradeZa.Util;
    using Mirilix.Windows.PDF.PDFGraphicsWin.DX;
    using Mirilix.Windows.PDF.PDFGraphicsWin.GDI;
    using PDFBitmapGDI = DradeZa.PDFGraphicsWin.GDI.PDFBitmapGDI;
    using SharpDX;
    using SharpDX.Direct2D1;
    using SharpDX.DXGI;
    using SharpDX.Windows;
    using System;
    using Bitmap = System.Drawing.Bitmap;
    using PixelFormat = SharpDX.Direct2D1.PixelFormat;
    using AlphaMode = SharpDX.Direct2D1.AlphaMode;

    /// <summary>
    /// m_oBitmap0 is the device context's drawing target and m_oBitmap1 is a same-sized staging
    /// copy that the CPU can read; both are rebuilt whenever the size changes.
    /// </summary>
    public class PDFGraphicsDXBuffered : PDFGraphicsDX
    {
        /// <summary>
        /// Supplies the DirectWrite factory and the 3D device whose immediate context runs every
        /// copy out of m_oBitmap0.
        /// </summary>
        private DeviceContextFactoryDX m_oDeviceContextFactory;
        private Bitmap1 m_oBitmap0;
        private Bitmap1 m_oBitmap1;
        /// <summary>
        /// C# lock is reentrant, so CreateBuffers can call DisposeBuffers, and Resize can call
        /// CreateBuffers, while the lock is already held.
        /// </summary>
        private object m_oSyncRoot;

        public override SharpDX.DirectWrite.Factory FactoryDWrite
        {
            get
            {
                return m_oDeviceContextFactory.FactoryDWrite;
            }
        }
        /// <summary>
        /// Returns null when no factory exists for the RenderEngine setting or the factory cannot
        /// create a device context, so callers must check the result; the flag passed to Get is
        /// true only when that preference casts to 1.
        /// </summary>
        public static PDFGraphicsDXBuffered Create(APDFGraphicsType pPDFGraphicsType, int pWidth, int pHeight, float pBaseScale)
        {
            SharpDX.Direct2D1.DeviceContext deviceContext2D = null;
            var deviceContextFactoryDX = DeviceContextFactoryDX.Get((int)APreferences.Keg.RenderEngine == 1);
            if (deviceContextFactoryDX != null)
            {
                if ((deviceContext2D = deviceContextFactoryDX.CreateDeviceContext()) != null)
                {
                    return new PDFGraphicsDXBuffered(deviceContextFactoryDX, deviceContext2D, pPDFGraphicsType, pWidth, pHeight, pBaseScale);
                }
            }
            return null;
        }
        /// <summary>
        /// The base constructor runs first and sets m_oBackgroundRect, which CreateBuffers uses for
        /// the bitmap size; the lock object must exist before CreateBuffers takes it.
        /// </summary>
        PDFGraphicsDXBuffered(DeviceContextFactoryDX pDCFactoryDX, SharpDX.Direct2D1.DeviceContext pDeviceContext2D, APDFGraphicsType pPDFGraphicsType, int pWidth, int pHeight, float pBaseScale)
            : base(pDeviceContext2D, pPDFGraphicsType, pWidth, pHeight, pBaseScale)
        {
            m_oSyncRoot = new object();

            m_oDeviceContextFactory = pDCFactoryDX;
            CreateBuffers();
        }
        /// <summary>
        /// Once the buffers are released, GetPDFBitmap returns null because m_oBitmap0 is null; the
        /// factory reference is cleared only after the base dispose.
        /// </summary>
        public override void Dispose(bool pDisposeBackgroundImage)
        {
            DisposeBuffers();
            base.Dispose(pDisposeBackgroundImage);
            m_oDeviceContextFactory = null;
        }
        /// <summary>
        /// Can run more than once, because each bitmap is disposed only when present and then set
        /// to null.
        /// </summary>
        private void DisposeBuffers()
        {
            lock (m_oSyncRoot)
            {
                if (m_oBitmap0 != null)
                    m_oBitmap0.Dispose();
                m_oBitmap0 = null;
                if (m_oBitmap1 != null)
                    m_oBitmap1.Dispose();
                m_oBitmap1 = null;
            }
        }
        /// <summary>
        /// The old buffers are released first, so repeated resizes do not keep stale bitmaps.
        /// Target with GdiCompatible makes the first bitmap drawable, and CpuRead with CannotDraw
        /// makes the second mappable but not drawable; an 800x600 area yields two 800x600 bitmaps
        /// at 4 bytes per pixel.
        /// </summary>
        private void CreateBuffers()
        {
            lock (m_oSyncRoot)
            {
                DisposeBuffers();

                BitmapProperties1 oBitmapProperties;
                oBitmapProperties = new BitmapProperties1()
                {
                    BitmapOptions = BitmapOptions.Target | BitmapOptions.GdiCompatible,
                    PixelFormat = new PixelFormat(Format.B8G8R8A8_UNorm, AlphaMode.Premultiplied),
                    DpiX = 96,
                    DpiY = 96,
                };
                m_oBitmap0 = new Bitmap1(DeviceContext2D, new Size2(m_oBackgroundRect.Width, m_oBackgroundRect.Height), oBitmapProperties);
                // All later drawing lands in the new bitmap; without this the context would still
                // point at the disposed one.
                DeviceContext2D.Target = m_oBitmap0;

                BitmapProperties1 oStagingBitmapProperties;
                oStagingBitmapProperties = new BitmapProperties1()
                {
                    BitmapOptions = BitmapOptions.CpuRead | BitmapOptions.CannotDraw,
                    PixelFormat = new PixelFormat(Format.B8G8R8A8_UNorm, AlphaMode.Premultiplied),
                    DpiX = 96,
                    DpiY = 96,
                };
                m_oBitmap1 = new Bitmap1(DeviceContext2D, new Size2(m_oBackgroundRect.Width, m_oBackgroundRect.Height), oStagingBitmapProperties);
            }
        }
        /// <summary>
        /// A call with an unchanged size keeps the existing buffers and their contents; base.Resize
        /// runs before CreateBuffers so that the new bitmaps take the updated m_oBackgroundRect
        /// size.
        /// </summary>
        public override void Resize(int pWidth, int pHeight)
        {
            if (m_oBackgroundRect.Width != pWidth || m_oBackgroundRect.Height != pHeight)
            {
                lock (m_oSyncRoot)
                {
                    base.Resize(pWidth, pHeight);
                    CreateBuffers();
                }
            }
        }
        /// <summary>
        /// Copies the target into the staging bitmap on the GPU, maps it, copies the rows into a
        /// new GDI bitmap and wraps that bitmap.
        /// </summary>
        public PDFBitmapGDI GetPDFBitmap()
        {
            PDFUtil.Report.TimerStart("CopyImage.Total");
            Bitmap oReturnValue;
            lock (m_oSyncRoot)
            {
                if (m_oBitmap0 == null)
                {
                    return null;
                }
                // QueryInterface returns separate references to the Direct3D 11 textures, which
                // are released right after the copy; CopyResource needs matching size and format,
                // and CreateBuffers gives both bitmaps the same size and format.
                var oResource = m_oBitmap0.Surface.QueryInterface<SharpDX.Direct3D11.Resource>();
                var oStagingResource = m_oBitmap1.Surface.QueryInterface<SharpDX.Direct3D11.Resource>();
                m_oDeviceContextFactory.Device3D.ImmediateContext.CopyResource(oResource, oStagingResource);
                oResource.Dispose();
                oStagingResource.Dispose();

                PDFUtil.Report.TimerStart("CopyImage.Map");
                // Maps the staging bitmap for CPU reads inside the lock, so a concurrent Resize or
                // Dispose cannot replace or release it while it is mapped.
                DataRectangle oDataRectangle = this.m_oBitmap1.Map(MapOptions.Read);
                PDFUtil.Report.TimerEnd("CopyImage.Map");
                // The mapped rows, whose pitch can be wider than Width * 4, are copied into a GDI
                // bitmap that owns its pixels before Unmap. B8G8R8A8 premultiplied matches
                // Format32bppPArgb in memory order, so no conversion is done.
                int iWidth = m_oBackgroundRect.Width;
                int iHeight = m_oBackgroundRect.Height;
                oReturnValue = new Bitmap(iWidth, iHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                var oBitmapData = oReturnValue.LockBits(new System.Drawing.Rectangle(0, 0, iWidth, iHeight), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                // Row y starts at y * Stride in the GDI bitmap and at y * Pitch in mapped memory,
                // and only Width * 4 bytes are copied per row, so a width of 801 copies 3204 bytes
                // per row whatever the padding.
                for (int y = 0; y < iHeight; y++)
                    SharpDX.Utilities.CopyMemory(IntPtr.Add(oBitmapData.Scan0, y * oBitmapData.Stride), IntPtr.Add(oDataRectangle.DataPointer, y * oDataRectangle.Pitch), iWidth * 4);
                oReturnValue.UnlockBits(oBitmapData);
                m_oBitmap1.Unmap();
            }
            PDFUtil.Report.TimerEnd("CopyImage.Total");
            // The wrapper is built outside the lock because the GDI bitmap no longer refers to GPU
            // memory.
            return new PDFBitmapGDI(oReturnValue);
        }

        /// <summary>
        /// Always returns IntPtr.Zero, so callers get no GDI handle from this target.
        /// </summary>
        public override IntPtr GetHdc()
        {
            return IntPtr.Zero;
        }

        /// <summary>
        /// Each call allocates a new bitmap on pDestGraphics' device context and wraps it at scale
        /// 1; this class keeps no reference to it.
        /// </summary>
        public IRenderSurface GetPDFBitmapDX(PDFGraphicsDX pDestGraphics)
        {
            #region copy image data

            BitmapProperties1 oBitmapProperties;
            // Without BitmapOptions.Target the copy can serve as a drawing source but not as a
            // render target.
            oBitmapProperties = new BitmapProperties1()
            {
                PixelFormat = new PixelFormat(Format.B8G8R8A8_UNorm, AlphaMode.Premultiplied),
                DpiX = 96,
                DpiY = 96,
            };
            Bitmap1 destLayerBitmap;
            lock (m_oSyncRoot)
            {
                // The destination bitmap is created on the target graphics' device context, but the
                // copy runs on this factory's 3D device, so both contexts must share that device.
                // It is created inside the lock so its size matches the source when the copy runs.
                destLayerBitmap = new Bitmap1(pDestGraphics.DeviceContext2D, new Size2(m_oBackgroundRect.Width, m_oBackgroundRect.Height), oBitmapProperties);
                SharpDX.Direct3D11.Resource srcResource = m_oBitmap0.Surface.QueryInterface<SharpDX.Direct3D11.Resource>();
                SharpDX.Direct3D11.Resource destResource = destLayerBitmap.Surface.QueryInterface<SharpDX.Direct3D11.Resource>();
                m_oDeviceContextFactory.Device3D.ImmediateContext.CopyResource(srcResource, destResource);
                srcResource.Dispose();
                destResource.Dispose();
            }

            #endregion

            return new PDFBitmapDX(destLayerBitmap, 1f); 
        }
        public override bool IsBuffered
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Passing this object as the destination places the copy on its own device context.
        /// </summary>
        public override IRenderSurface GetBackgroundBuffer()
        {
            return GetPDFBitmapDX(this);

        }
    }

    /// <summary>
    /// Draws straight to the window through a render target sized to the control, with no offscreen
    /// buffers.
    /// </summary>
    public class PDFGraphicsDXHwnd : PDFGraphicsDX
    {
        private PDFGraphicsDXHwnd(RenderControl pRenderControl, WindowRenderTarget pWindowsRenderTarget, SharpDX.Direct2D1.DeviceContext pDeviceContext2D, APDFGraphicsType pPDFGraphicsType, float pBaseScale)
            : base(pDeviceContext2D, pPDFGraphicsType, pRenderControl.Width, pRenderControl.Height, pBaseScale)
        {
            m_oRenderControl = pRenderControl;
            m_oWindowRenderTarget = pWindowsRenderTarget;
            // Each instance creates its own DirectWrite factory instead of taking one from a
            // device context factory.
            m_oFactoryDWrite = new SharpDX.DirectWrite.Factory();
            // The handler is removed again in Dispose.
            m_oRenderControl.Resize += Resize;
        }
        /// <summary>
        /// The window render target is resized to the control's Width and Height before the base
        /// Resize updates the drawing state to the same size.
        /// </summary>
        private void Resize(object sender, EventArgs e)
        {
            m_oWindowRenderTarget.Resize(new Size2(m_oRenderControl.Width, m_oRenderControl.Height));
            Resize(m_oRenderControl.Width, m_oRenderControl.Height);
        }
        /// <summary>
        /// Unsubscribing first keeps a later Resize event from reaching the render target after it
        /// is disposed.
        /// </summary>
        public override void Dispose(bool pDisposeBackgroundImage)
        {
            if (m_oRenderControl != null)
                m_oRenderControl.Resize -= Resize;
            m_oRenderControl = null;
            if (m_oWindowRenderTarget != null)
                m_oWindowRenderTarget.Dispose();
            m_oWindowRenderTarget = null;
            base.Dispose(pDisposeBackgroundImage);
        }

        private RenderControl m_oRenderControl;
        private WindowRenderTarget m_oWindowRenderTarget;
        public SharpDX.DirectWrite.Factory m_oFactoryDWrite;

        public override SharpDX.DirectWrite.Factory FactoryDWrite
        {
            get
            {
                return m_oFactoryDWrite;
            }
        }

        /// <summary>
        /// The device context is obtained from the window render target through QueryInterface, and
        /// the local factory reference is released once the target exists.
        /// </summary>
        public static PDFGraphicsDXHwnd Create(RenderControl pRenderControl, APDFGraphicsType pPDFGraphicsType, float pBaseScale)
        {
            var oFactory2D = new SharpDX.Direct2D1.Factory1(FactoryType.SingleThreaded);
            HwndRenderTargetProperties oRenderProperties = new HwndRenderTargetProperties();
            oRenderProperties.Hwnd = pRenderControl.Handle;
            oRenderProperties.PixelSize = new Size2(pRenderControl.Width, pRenderControl.Height);
            oRenderProperties.PresentOptions = PresentOptions.Immediately;
            var renderTargetProperties = new RenderTargetProperties(new PixelFormat(Format.B8G8R8A8_UNorm, AlphaMode.Premultiplied));
            oRenderProperties.PresentOptions = PresentOptions.RetainContents;
            // The target is created with the present options as last assigned, which are
            // RetainContents.
            var oWindowRenderTarget = new SharpDX.Direct2D1.WindowRenderTarget(oFactory2D, renderTargetProperties, oRenderProperties);
            var oDeviceContext2D = oWindowRenderTarget.QueryInterface<SharpDX.Direct2D1.DeviceContext>();
            oFactory2D.Dispose();

            return new PDFGraphicsDXHwnd(pRenderControl, oWindowRenderTarget, oDeviceContext2D, pPDFGraphicsType, pBaseScale);
        }
    }




}
