/*
 * Renders Direct2D drawing straight into a window. Create builds a window render target sized to
 * the control and passes its device context to the base class. The instance then follows the
 * control's Resize event so the render target and the base size stay in step. Dispose detaches
 * that handler, releases the window target and then runs the base cleanup.
 */
using System;
using System.Windows.Forms;
using DX = SharpDX;
using D2D = SharpDX.Direct2D1;
using DW = SharpDX.DirectWrite;
using DirectWrite = SharpDX.DirectWrite;
using Direct2D = SharpDX.Direct2D1;
using Device2D = SharpDX.Direct2D1.Device;
using DXGI = SharpDX.DXGI;
using Windows = SharpDX.Windows;

namespace DradeZa.PDFGraphics.Rendering
{
	public class PDFGraphicsDXHwnd : PDFGraphicsDX
	{
		#region Private 
		private Windows.RenderControl m_oRenderControl = null;
		private D2D.WindowRenderTarget m_oWindowRenderTarget = null;
		#endregion

		public DW.Factory m_oFactoryDWrite;
		#region Constructors
		public static PDFGraphicsDXHwnd Create(Windows.RenderControl pRenderControl, APDFGraphicsType pPDFGraphicsType, float pBaseScale)
		{
			// The Direct2D factory is only needed to build the render target and is disposed once
			// the target and its device context exist.
			D2D.Factory1 lFactory = new D2D.Factory1(D2D.FactoryType.SingleThreaded, D2D.DebugLevel.None);

			var d3dpp = new Direct2D.HwndRenderTargetProperties
			{
				Hwnd = pRenderControl.Handle,
				PixelSize = new DX.Size2(pRenderControl.Width, pRenderControl.Height),
				PresentOptions = D2D.PresentOptions.Immediately
			};

			var rt = new Direct2D.RenderTargetProperties(new D2D.PixelFormat(DXGI.Format.B8G8R8A8_UNorm, D2D.AlphaMode.Premultiplied));
			// This replaces the Immediately option set in the initializer, so the target is
			// created with RetainContents.
			d3dpp.PresentOptions = Direct2D.PresentOptions.RetainContents;
			var lRenderTarget = new D2D.WindowRenderTarget(lFactory, rt, d3dpp);
			// The base class draws through this device context, queried from the window render
			// target.
			var lDeviceContext2d = (D2D.DeviceContext)lRenderTarget.QueryInterface<D2D.DeviceContext>();
			lFactory.Dispose();

			return new PDFGraphicsDXHwnd(pRenderControl, lRenderTarget, lDeviceContext2d, pPDFGraphicsType, pBaseScale);
		}

		private PDFGraphicsDXHwnd(Windows.RenderControl pRenderControl, D2D.WindowRenderTarget pWindowsRenderTarget, D2D.DeviceContext pDeviceContext2D, APDFGraphicsType pPDFGraphicsType, float pBaseScale)
			: base(pDeviceContext2D, pPDFGraphicsType, pRenderControl.Width, pRenderControl.Height, pBaseScale)
		{
			m_oRenderControl = pRenderControl;
			m_oWindowRenderTarget = pWindowsRenderTarget;
			m_oFactoryDWrite = new DW.Factory(DW.FactoryType.Shared);
			// The handler is removed again in Dispose.
			m_oRenderControl.Resize += new EventHandler(RenderControl_Resize);
		}
		#endregion

		#region Event Handlers

		private void RenderControl_Resize(object sender, EventArgs e)
		{
			// Returns early when a resize event arrives after Dispose has cleared these fields.
			if (m_oRenderControl == null || m_oWindowRenderTarget == null)
				return;
			// The window target gets the new pixel size first, then the base class receives the
			// same width and height.
			m_oWindowRenderTarget.Resize(new DX.Size2(m_oRenderControl.Width, m_oRenderControl.Height));
			Resize(m_oRenderControl.Width, m_oRenderControl.Height);
		}

		#endregion

		#region IDisposable
		public override void Dispose(bool pDisposeBackgroundImage)
		{
			// The resize handler is detached before the control reference is cleared.
			if (m_oRenderControl != null)
				m_oRenderControl.Resize -= RenderControl_Resize;
			m_oRenderControl = null;
			if (m_oWindowRenderTarget != null)
				m_oWindowRenderTarget.Dispose();
			m_oWindowRenderTarget = null;
			base.Dispose(pDisposeBackgroundImage);
		}
		#endregion
		/// <summary>
		/// Text drawing uses the shared DirectWrite factory created in the constructor.
		/// </summary>
		public override DW.Factory FactoryDWrite => m_oFactoryDWrite;
	}
}
