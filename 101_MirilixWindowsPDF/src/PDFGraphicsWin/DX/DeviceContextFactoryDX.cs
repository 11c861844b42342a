/*
 * Holds one process-wide set of DirectX devices: a Direct3D 11 device (tried on the hardware
 * driver, falling back to WARP), the DXGI and Direct2D devices derived from it, and a shared
 * DirectWrite factory. Get builds the set on its first successful call and returns the same set
 * afterwards, and CreateDeviceContext makes Direct2D device contexts on that one device. The first
 * success fixes the driver, so a later call that asks for the other driver only logs a message.
 */
using System;
using SharpDX.Direct2D1;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DirectWrite;
using SharpDX.DXGI;
using Device = SharpDX.Direct2D1.Device;
using DeviceContext = SharpDX.Direct2D1.DeviceContext;
using FontFactory = SharpDX.DirectWrite.Factory;
using Factory = SharpDX.DirectWrite.Factory;
using DradeZa.Util;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DX
{
	public class DeviceContextFactoryDX : IDisposable
	{
		/// <summary>
		/// Stays null until a construction yields a 2D device, so a Get that failed is retried on
		/// the next call.
		/// </summary>
		private static DeviceContextFactoryDX _singleInstance;

		private DriverType _pDriverType;
		private SharpDX.Direct3D11.Device1 _pDevice3D;
		private SharpDX.DXGI.Device1 _pDeviceDXGI;
		private Device _pDevice2D1;

		internal static DeviceContextFactoryDX Get(bool preferHardware)
		{
			if (_singleInstance == null)
			{
				if (preferHardware)
					_singleInstance = new DeviceContextFactoryDX(DriverType.Hardware);
				else
					_singleInstance = new DeviceContextFactoryDX(DriverType.Warp);
				// A factory without a 2D device cannot make device contexts, so none is handed out.
				if (_singleInstance._pDevice2D1 == null)
					_singleInstance = null;
			}

			if (_singleInstance != null)
			{
				// Compares against the driver actually obtained: if hardware was asked for but
				// only WARP worked, every later Get(true) logs this message.
				if (_singleInstance.DriverType != (preferHardware ? DriverType.Hardware : DriverType.Warp))
					PDFUtil.Report.MsgSilent("DeviceContextFactoryDX: Can not switch Rendering Types on the fly!");
			}

			return _singleInstance;
		}

		private DeviceContextFactoryDX(DriverType pDriverType)
		{
			_pDevice3D = null;
			_pDevice2D1 = null;

			// Stays Null, marking that no device was made, unless a Direct3D device creation below
			// succeeds.
			_pDriverType = DriverType.Null;

			var pDeviceCreationFlags = DeviceCreationFlags.BgraSupport;

			SharpDX.Direct3D11.Device pReferenceDevice = null;

			//-----------------------------------------------

			if (pDriverType == DriverType.Hardware)
			{
				try
				{
					pReferenceDevice = new SharpDX.Direct3D11.Device(DriverType.Hardware, pDeviceCreationFlags);
					if (pReferenceDevice != null)
						_pDriverType = DriverType.Hardware;
				}
				catch (Exception e)
				{
					PDFUtil.Report.Err(e);
				}
			}

			// Reached when hardware was asked for but could not be created, or when WARP was asked
			// for directly.
			if (pReferenceDevice == null)
			{
				try
				{
					pReferenceDevice = new SharpDX.Direct3D11.Device(DriverType.Warp, pDeviceCreationFlags);
					if (pReferenceDevice != null)
						_pDriverType = DriverType.Warp;
				}
				catch (Exception ex)
				{
					PDFUtil.Report.Err(ex);
				}
			}

			//-----------------------------------------------
			
			// Neither driver could make a device (no Direct3D here), so the factory stays without devices.
			if (pReferenceDevice == null)
				return;

			_pDevice3D = pReferenceDevice.QueryInterfaceOrNull<SharpDX.Direct3D11.Device1>();
			_pDeviceDXGI = _pDevice3D.QueryInterfaceOrNull<SharpDX.DXGI.Device1>();
			// The Device1 returned by QueryInterface holds its own COM reference, so the base
			// device can be released here.
			pReferenceDevice.Dispose();

			_pDevice2D1 = new Device(_pDeviceDXGI);
			FactoryDWrite = new FontFactory(SharpDX.DirectWrite.FactoryType.Shared);
		}

		/// <summary>
		/// Releases in the reverse order of creation, from the DirectWrite factory down to the
		/// Direct3D device.
		/// </summary>
		public void Dispose()
		{
			_pDriverType = DriverType.Null;

			if (FactoryDWrite!= null)
				FactoryDWrite.Dispose();
			FactoryDWrite = null;
			if (_pDevice2D1 != null)
				_pDevice2D1.Dispose();
			_pDevice2D1 = null;
			if (_pDeviceDXGI != null)
				_pDeviceDXGI.Dispose();
			_pDeviceDXGI = null;
			if (_pDevice3D != null)
				_pDevice3D.Dispose();
			_pDevice3D = null;
		}

		//-----------------------------------------------

		public DriverType DriverType
		{
			get { return _pDriverType; }
		}

		//-----------------------------------------------

		public SharpDX.Direct3D11.Device1 Device3D
		{
			get { return _pDevice3D; }
		}

		public SharpDX.DXGI.Device1 DeviceDXGI
		{
			get { return _pDeviceDXGI; }
		}

		public Device Device2D1
		{
			get { return _pDevice2D1; }
		}

		public Factory FactoryDWrite { get; private set; }

		//-----------------------------------------------

		public DeviceContext CreateDeviceContext()
		{
			// Each call returns a new context on the shared 2D device, and the caller owns it and
			// must dispose it.
			var pContextOptions = DeviceContextOptions.EnableMultithreadedOptimizations;
			return new DeviceContext(_pDevice2D1, pContextOptions);
		}
	}
}
