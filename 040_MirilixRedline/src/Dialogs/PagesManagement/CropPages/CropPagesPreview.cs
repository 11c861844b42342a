/*
 * Previews page cropping: the base control renders the page's whole media box, and this class
 * draws the crop, trim, bleed and art boxes of a CropPageSetupItem over it. SetPage stores the
 * item and a media box turned to match the page, dropping the cached bitmap when that box changes,
 * and PaintAfter shades what the crop removes and outlines the chosen boxes.
 */
namespace Mirilix.Redline.Dialogs.PagesManagement.CropPages
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;

	using DradeZa;
	using DradeZa.Util;

	public class CropPagesPreview : ControlPreviewPage
	{
		private CropPageSetupItem			m_oCropPageSetupItem;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Hooks the base paint handler, which the base constructor does not subscribe.
		/// </summary>
		public CropPagesPreview()
		{
			PROGRESS_ID = UniqueID.Get();
			m_bUseMediaBox = true;
			m_oCropPageSetupItem = null;

			Paint += ControlPreviewPage_Paint;
		}

		internal override void Reset(Documents pTempDocuments)
		{
		    this.m_oCropPageSetupItem = null;
		    base.Reset(pTempDocuments);
		}

		/// <summary>
		/// Needs a non-null item; for pages whose rotation modulo 180 is 90 the box is transposed,
		/// e.g. (10, 20, 600, 800) becomes (20, 10, 800, 600).
		/// </summary>
		public bool SetPage(Page pPage, CropPageSetupItem pCropPageSetupItem)
		{
			m_oCropPageSetupItem = pCropPageSetupItem;

			// if the heidght/width will be changed so is the MediaBox a reset needs to be forced
			RectangleF oldMB = m_rMediaBox;
			RectangleF newMB = m_oCropPageSetupItem.MediaBox;
			if ((pPage.Rotate % 180) == 90)
			{
				m_rMediaBox = new RectangleF(newMB.Y, newMB.X, newMB.Height, newMB.Width);
			}
			else
			{
				m_rMediaBox = newMB;
			}
			if (oldMB != m_rMediaBox)
			{
				base.Reset();
			}
			return SetPage(pPage);
		}

		/// <summary>
		/// Relies on SetPage having supplied an item.
		/// </summary>
		protected override void PaintAfter(PaintEventArgs e, RectangleF pPageRect, float pScale)
		{
			Color oColor = Color.White;
			Pen oPen = new Pen(oColor, 1);
			oPen.DashStyle = DashStyle.Dash;

			List<CropPageSetupItem.BoxOffsetType> oBoxOffsetTypes = new List<CropPageSetupItem.BoxOffsetType>();
			if (m_oCropPageSetupItem.ShowAllBoxes)
			{
					oBoxOffsetTypes.Add(CropPageSetupItem.BoxOffsetType.Trim);
					oBoxOffsetTypes.Add(CropPageSetupItem.BoxOffsetType.Bleed);
					oBoxOffsetTypes.Add(CropPageSetupItem.BoxOffsetType.Art);
					oBoxOffsetTypes.Add(CropPageSetupItem.BoxOffsetType.Crop);
			}
			else
			{
				oBoxOffsetTypes.Add(m_oCropPageSetupItem.SelectedBoxType);
			}

			RectangleF CropRect = m_oCropPageSetupItem.GetOffsetBoxRectDisplay(CropPageSetupItem.BoxOffsetType.Crop, m_oPreviewPage.Rotate, pScale);

			// With the default alternate fill mode the nested rectangles fill only the band
			// between page and crop box, opaque when hidden content is removed, otherwise at alpha
			// 200.
			GraphicsPath path = new GraphicsPath();
			path.AddRectangle(pPageRect);
			path.AddRectangle(CropRect);

			SolidBrush oFillBrush;
			if (m_oCropPageSetupItem.RemoveHiddenContent)
			{
				oFillBrush = new SolidBrush(Color.WhiteSmoke);
			}
			else
			{
				oFillBrush = new SolidBrush(Color.FromArgb(200, Color.WhiteSmoke));
			}
			//This will fill in the page with the color
			e.Graphics.FillPath(oFillBrush, path);
			oFillBrush.Dispose();
			path.Dispose();

			// Each box is outlined dashed at alpha 196, trim green, bleed black, art red, any
			// other type blue, and clipped to the page rectangle first.
			foreach (CropPageSetupItem.BoxOffsetType oCropType in oBoxOffsetTypes)
			{
				switch (oCropType)
				{
					default :
						oColor = Color.FromArgb(196, Color.Blue);
					break;
					case CropPageSetupItem.BoxOffsetType.Trim:
						oColor = Color.FromArgb(196, Color.Green);
					break;
					case CropPageSetupItem.BoxOffsetType.Bleed:
						oColor = Color.FromArgb(196, Color.Black);
					break;
					case CropPageSetupItem.BoxOffsetType.Art:
						oColor = Color.FromArgb(196, Color.Red);
					break;
				}

				RectangleF drawRect = m_oCropPageSetupItem.GetOffsetBoxRectDisplay(oCropType, m_oPreviewPage.Rotate, pScale);
				oPen.Color = oColor;
				drawRect.Intersect(pPageRect);
				e.Graphics.DrawRectangle(oPen, drawRect.X, drawRect.Y, drawRect.Width, drawRect.Height);
			}

			oPen.Dispose();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// CropPagesPreview
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "CropPagesPreview";
			this.ResumeLayout(false);		
		}
		#endregion

	}
}
