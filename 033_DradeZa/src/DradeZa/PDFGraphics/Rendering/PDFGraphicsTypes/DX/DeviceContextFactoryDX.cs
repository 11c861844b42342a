/*
 * Holds one process-wide Direct3D 11 device, its DXGI and Direct2D counterparts, and a shared
 * DirectWrite factory, from which rendering code creates Direct2D device contexts. CreateInstance
 * builds the single instance on first use with a hardware or WARP driver and returns that instance
 * from then on, so the driver type cannot change later. Dispose releases the objects in reverse
 * order of creation.
 */
using System;
using SharpDX;
using DradeZa.Util;
using DradeZa.PDFException;
using SharpDX.Direct2D1;
using SharpDX.DXGI;
using SharpDX.Direct3D11;
using DriverType = SharpDX.Direct3D.DriverType;
using FactoryType = SharpDX.DirectWrite.FactoryType;
using DWriteFactory = SharpDX.DirectWrite.Factory;
using FillMode = SharpDX.Direct2D1.FillMode;
using FontStretch = SharpDX.DirectWrite.FontStretch;
using FontStyle = SharpDX.DirectWrite.FontStyle;
using FontWeight = SharpDX.DirectWrite.FontWeight;
using Matrix3x2 = SharpDX.Matrix3x2;
using RectangleF = System.Drawing.RectangleF;
using SizeF = System.Drawing.SizeF;
using PixelFormat = SharpDX.Direct2D1.PixelFormat;
using Ellipse = SharpDX.Direct2D1.Ellipse;

namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.DX {    
    /// <summary>
    /// One instance of a DeviceContextFactory gets created on request.
    /// Each instance is holding the Device via its D3D driver. We need only one instance of the Device 
    /// to prevent CrossThread calls and resource sharing problems.
    /// </summary>
    public class DeviceContextFactoryDX : IDisposable {
        // Private factory object
        static DeviceContextFactoryDX Instance = null;

        // Static methode
        internal static DeviceContextFactoryDX CreateInstance(bool pHWEnabled) {
            // The first call chooses the driver; later calls do not create anything, whatever
            // pHWEnabled says.
            if (Instance == null) {
                if (pHWEnabled)
                    Instance = new DeviceContextFactoryDX(SharpDX.Direct3D.DriverType.Hardware);
                else
                    Instance = new DeviceContextFactoryDX(SharpDX.Direct3D.DriverType.Warp);
            }
            // A later request for the other driver only logs a silent message and gets the
            // existing instance. This also happens when hardware was requested but creation fell
            // back to WARP, because DriverType records the driver actually used.
            if (Instance != null && Instance.DriverType != (pHWEnabled ? SharpDX.Direct3D.DriverType.Hardware : SharpDX.Direct3D.DriverType.Warp)) {
                PDFUtil.Report.MsgSilent("DeviceContextFactoryDX: Can not switch Rendering Types on the fly!");
            }
            return Instance;
        }

        // Private constructor since DeviceContextFactoryDX just needs one instance to pass the Device
        private DeviceContextFactoryDX(DriverType pDriverType) {
            // Driver type & BGR support
            Device3D = null; Device2D1 = null;
            // Stays Null unless a device is created, so DriverType reports what was obtained
            // rather than what was asked for.
            DriverType = SharpDX.Direct3D.DriverType.Null;
            // BGRA support is required for Direct2D to render on a Direct3D device.
            DeviceCreationFlags flags = DeviceCreationFlags.BgraSupport;
            SharpDX.Direct3D11.Device device = null;
            // A failed hardware creation is reported and leaves device null, which triggers the
            // WARP attempt below.
            if (pDriverType == SharpDX.Direct3D.DriverType.Hardware) {
                try {
                    device = new SharpDX.Direct3D11.Device(SharpDX.Direct3D.DriverType.Hardware, flags);
                    if (device != null) DriverType = SharpDX.Direct3D.DriverType.Hardware;
                }
                catch (Exception ex) { PDFUtil.Report.Err(ex); }
            }
            if (device == null) {
                try {
                    device = new SharpDX.Direct3D11.Device(SharpDX.Direct3D.DriverType.Warp, flags);
                    if (device != null) DriverType = SharpDX.Direct3D.DriverType.Warp;
                }
                catch (Exception ex) { PDFUtil.Report.Err(ex); }
            }
            // The queried Device1 interface holds its own COM reference, so the original wrapper
            // can be released right after.
            Device3D = device.QueryInterfaceOrNull<SharpDX.Direct3D11.Device1>();
            device.Dispose();
            DeviceDXGI = Device3D.QueryInterfaceOrNull<SharpDX.DXGI.Device1>();
            // The Direct2D device is built over the DXGI device, so every context from
            // CreateDeviceContext shares this one device.
            Device2D1 = new SharpDX.Direct2D1.Device(DeviceDXGI);
            FactoryDWrite = new DWriteFactory(FactoryType.Shared);
        }
        public void Dispose() {
            DriverType = SharpDX.Direct3D.DriverType.Null;

            if (FactoryDWrite != null) FactoryDWrite.Dispose();
            FactoryDWrite = null;

            if (Device2D1 != null) Device2D1.Dispose();
            Device2D1 = null;
            if (DeviceDXGI != null) DeviceDXGI.Dispose();
            DeviceDXGI = null;
            if (Device3D != null) Device3D.Dispose();
            Device3D = null;
        }

        #region Properties
        public DriverType DriverType { get; private set; }
        public SharpDX.Direct3D11.Device1 Device3D { get; private set; }
        public SharpDX.DXGI.Device1 DeviceDXGI { get; private set; }
        public SharpDX.Direct2D1.Device Device2D1 { get; private set; }
        public DWriteFactory FactoryDWrite { get; private set; }
        #endregion
        #region Provider methods
        /// <summary>
        /// Each call returns a new context that the caller owns and must dispose.
        /// </summary>
        public SharpDX.Direct2D1.DeviceContext CreateDeviceContext() {
            return new SharpDX.Direct2D1.DeviceContext(Device2D1, SharpDX.Direct2D1.DeviceContextOptions.EnableMultithreadedOptimizations);
        }
        #endregion
    }
}
