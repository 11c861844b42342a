/*
 * Exposes a stamp preview control to COM hosts. StampCOMPreviewer fills itself with an inner
 * StampPreviewer and forwards each COM call to it or to its StampWrapper, as a plain property read
 * or write. GetGDIBitmap copies the previewer's bitmap into a BitmapCOMData, which holds the raw
 * pixel bytes with their pixel format, size and resolution. The constructor tries to initialize
 * preferences before it builds the inner control.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

using Mirilix.COM.Interfaces;
using Mirilix.Windows.StampPreviewer;
using System.Runtime.InteropServices;

namespace Mirilix.Stamp.Previewer
{
	public class BitmapCOMData : IBitmapData
	{
		/// <summary>
		/// Raw pixel bytes copied row by row, each row padded to the stride, so buffer length
		/// divided by height gives the row stride.
		/// </summary>
		byte[] m_Data;
		PixelFormat m_PixelFormat;
		Size m_Size;
		float m_DPIX;
		float m_DPIY;

		#region Constructors

		/// <summary>
		/// Captures the format, size and resolution first, then locks the whole bitmap read-only in
		/// its own format so the bytes copy without conversion.
		/// </summary>
		public BitmapCOMData(Bitmap pSource)
		{
			m_PixelFormat = pSource.PixelFormat;
			m_Size = pSource.Size;
			m_DPIX = pSource.HorizontalResolution;
			m_DPIY = pSource.VerticalResolution;

			BitmapData bmData =
				pSource.LockBits(new Rectangle(new Point(0, 0), pSource.Size),
				ImageLockMode.ReadOnly, pSource.PixelFormat);

			IntPtr scan0 = bmData.Scan0;
			// Stride includes row padding: a 99-pixel-wide 24bpp row is 297 bytes padded to 300,
			// so a height of 100 gives 30000 bytes.
			int stride = bmData.Stride * bmData.Height;
			m_Data = new byte[stride];

			Marshal.Copy(scan0, m_Data, 0, stride);
			pSource.UnlockBits(bmData);
			return;
		}

		#endregion

		[DispId(1)]
		public byte[] GetBuffer()
		{
			return m_Data;
		}

		[DispId(2)]
		public int GetPixelFormat()
		{
			// The cast yields the GDI+ PixelFormat enum value, which the COM side must interpret.
			return (int)m_PixelFormat;
		}
		[DispId(3)]
		public int GetWidth()
		{
			return m_Size.Width;
		}
		[DispId(4)]
		public int GetHeight()
		{
			return m_Size.Height;
		}
		[DispId(5)]
		public float GetDPIX()
		{
			return m_DPIX;
		}
		[DispId(6)]
		public float GetDPIY()
		{
			return m_DPIY;
		}
	}

	public class StampCOMPreviewer : System.Windows.Forms.UserControl, IStampPreviewer
	{
		#region Private Fields

		private System.ComponentModel.IContainer components;
		private StampPreviewer m_StampCtrl;

		#endregion

		#region Constructors

		public StampCOMPreviewer()
		{
			//Try to initalize the preference en of required
			try
			{
				// Any exception from preference setup is swallowed, so the control is still built.
				if (!Mirilix.Utilities.Redline.PreferenceCan.Initialized)
				{
					Mirilix.Utilities.Redline.PreferenceCan.Initialize(false);
				}
			}
			catch { }
			InitializeComponent();
		}

		#endregion
		[DispId(1)]
		public string GetStampName()
		{
			return m_StampCtrl.StampWrapper.StampName;
		}
		[DispId(2)]
		public string GetStampAuthor()
		{
			return m_StampCtrl.StampWrapper.StampAuthor;
		}
		[DispId(3)]
		public int GetDefaultBlendMode()
		{
			return (int)m_StampCtrl.StampWrapper.DefaultBlendMode;
		}
		[DispId(4)]
		public float GetDefaultOpacity()
		{
			return m_StampCtrl.StampWrapper.DefaultOpacity;
		}
		[DispId(5)]
		public float GetDefaultRotation()
		{
			return m_StampCtrl.StampWrapper.DefaultRotation;
		}
		[DispId(6)]
		public float GetStampWidth()
		{
			return m_StampCtrl.StampWrapper.StampWidth;
		}
		[DispId(7)]
		public float GetStampHeight()
		{
			return m_StampCtrl.StampWrapper.StampHeight;
		}
		[DispId(8)]
		public Point GetHotSpot()
		{
			return m_StampCtrl.HotSpot;
		}
		[DispId(9)]
		public IBitmapData GetGDIBitmap()
		{
			// The result is a copy taken now; later rotation or opacity changes show only in a new
			// call.
			Bitmap bmp = m_StampCtrl.GetGDIBitmap();
			BitmapCOMData result = new BitmapCOMData(bmp);
			return result;
		}
		[DispId(10)]
		public bool GetKeepAnnotAlive()
		{
			return m_StampCtrl.KeepAnnotAlive;
		}
		[DispId(11)]
		public void SetKeepAnnotAlive(bool pVal)
		{
			m_StampCtrl.KeepAnnotAlive = pVal;
		}
		[DispId(12)]
		public bool LoadStamp(string pFileName)
		{
			return m_StampCtrl.LoadStamp(pFileName, null);
		}
		[DispId(13)]
		public string GetToolTip()
		{
			return m_StampCtrl.ToolTip;
		}
		[DispId(14)]
		public void SetToolTip(string pVal)
		{
			m_StampCtrl.ToolTip = pVal;
		}
		[DispId(15)]
		public double GetRotation()
		{
			return m_StampCtrl.Rotation;
		}
		[DispId(16)]
		public void SetRotation(double pVal)
		{
			m_StampCtrl.Rotation = pVal;
		}
		[DispId(17)]
		public double GetOpacity()
		{
			return m_StampCtrl.Opacity;
		}
		[DispId(18)]
		public void SetOpacity(double pVal)
		{
			m_StampCtrl.Opacity = pVal;
		}
		[DispId(19)]
		public void CloseStamp()
		{
			m_StampCtrl.CloseStamp();
		}

		#region Methods

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Private Implementation

		private void InitializeComponent()
		{
			this.m_StampCtrl = new StampPreviewer();
			// A COM host has no application render service: the previewer draws through one of its own.
			this.m_StampCtrl.SetRenderService(new Mirilix.Core.Application.Rendering.RenderServices.RenderService());
			this.SuspendLayout();
			// 
			// m_StampCtrl
			// 
			this.m_StampCtrl.BackColor = System.Drawing.Color.White;
			this.m_StampCtrl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_StampCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_StampCtrl.KeepAnnotAlive = false;
			this.m_StampCtrl.Location = new System.Drawing.Point(0, 0);
			this.m_StampCtrl.Name = "m_StampCtrl";
			this.m_StampCtrl.Opacity = 1;
			this.m_StampCtrl.Rotation = 0;
			this.m_StampCtrl.Size = new System.Drawing.Size(150, 150);
			this.m_StampCtrl.TabIndex = 0;
			this.m_StampCtrl.ToolTip = "";
			// 
			// StampCOMPreviewer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_StampCtrl);
			this.Name = "StampCOMPreviewer";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
