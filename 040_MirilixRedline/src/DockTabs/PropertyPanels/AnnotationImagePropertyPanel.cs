/*
 * Property panel for image annotations that adds an encoding selector, a transparent (mask) colour
 * picker, a mask tolerance spinner and a clickable image preview to the shape panel it extends.
 * RefreshDisplay copies the annotation's image type, mask colour and tolerance into these
 * controls, and UpdateAnnotationData copies them back onto the annotation. The encoding and style
 * handlers skip work while m_bLoading is set, so values loaded by RefreshDisplay are not written
 * back. The builder overrides append the new controls after the base panel's rows and make the
 * preview the bottom control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using Mirilix.Redline;
using Mirilix.Core.Utilities.UI.DropDown;
using Mirilix.Redline.DockTabs;
using Mirilix.Redline.DockTabs.PropertyPanels;
using Mirilix.Redline.DockTabs.PropertyPanels.UserControls;
using Mirilix.Redline.Support.Annotations;
using Mirilix.Redline.Support.Annotations.ComboBoxItems;
using Mirilix.Redline.View.Input.Add;

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
	using AddBBImage = Mirilix.Windows.View.Input.Add.AddBBImage;
	using LineStyleBuiltIn = DradeZa.PDFGraphics.Line.LineStyleBuiltIn;
	using LineStyleItem2 = Mirilix.Windows.Support.Annotations.ComboBoxItems.LineStyleItem2;

	/// <summary>
	/// Represents a set of UI controls specifically for handling images.
	/// </summary>
	public class AnnotationImagePropertyPanel : AnnotationShapePropertyPanel
	{
		/// <summary>
		/// Designer container; it is disposed in Dispose only when disposing is true.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private ComboBox comboBoxEncoding;
		private Label labelEncoding;
		private Button buttonTransparentColor;
		private Label labelTransparentColor;
		private PictureBoxDrawImage pictureBoxDrawImage;
		private Label labelMaskPlusMinus;
		private NumericUpDown numericUpDownMaskTolerance;

		/// <summary>
		/// Constructor
		/// </summary>
		public AnnotationImagePropertyPanel() : base()
		{
			InitializeComponent();

			this.PanelCaption = Redline.Properties.Resources.AnnotationImagePropertyPanel_PanelCaption;
		}

		#region builder functions

		protected override void BuildLeftControls(List<Control> pLeftControls)
		{
			base.BuildLeftControls(pLeftControls);

			// Added after the base labels so the image rows come below the inherited ones.
			pLeftControls.Add(labelTransparentColor);
			pLeftControls.Add(labelEncoding);
		}

		protected override void BuildRightControls(List<Control> pRightControls)
		{
			base.BuildRightControls(pRightControls);

			// The order here fixes the layout: colour button, ± label, tolerance spinner, then
			// encoding.
			pRightControls.Add(buttonTransparentColor);
			pRightControls.Add(labelMaskPlusMinus);
			pRightControls.Add(numericUpDownMaskTolerance);
			pRightControls.Add(comboBoxEncoding);
		}

		protected override Control BottomControl
		{
			get
			{
				return pictureBoxDrawImage;
			}
		}

		#endregion

		#region event handlers

		private void buttonTransparent_Click(object sender, EventArgs e)
		{
			Color[] grColors = null;

			bool oAllowCustom = true;
			bool oAllowClear = true;

			// For single-channel images the picker offers only a fixed palette, with custom and
			// clear colours turned off: black and white for 1-bit images, otherwise eight greys.
			// Other images pass a null palette and allow both options.
			AnnotationBBImage oBBImage = (ActiveAnnotation as AnnotationBBImage);
			if (oBBImage.Channels == 1)
			{
				oAllowCustom = false;
				oAllowClear = false;

				if (oBBImage.BitsPerComponent == 1)
				{
					grColors = new Color[] { Color.Black, Color.White };
				}
				else
				{
					grColors = new Color[] { Color.FromArgb(0,   0,   0  ), 
											 Color.FromArgb(32,  32,  32 ), 
											 Color.FromArgb(64,  64,  64 ),
											 Color.FromArgb(96,  96,  96 ),
											 Color.FromArgb(128, 128, 128),
											 Color.FromArgb(192, 192, 192),
											 Color.FromArgb(224, 224, 224),
											 Color.FromArgb(255, 255, 255)};
				}
			}

			// The button's current BackColor is passed as the starting selection, and
			// OnTransparentColorChanged is called back with the choice.
			ColorDropDown.Show(buttonTransparentColor,
								true,
								oAllowCustom,
								oAllowClear,
								buttonTransparentColor.BackColor,
								grColors,
								OnTransparentColorChanged);
		}

		private void comboBoxEncoding_SelectedIndexChanged(object sender, EventArgs e)
		{
			// RefreshDisplay runs after the update because changing the encoding can enable or
			// disable the tolerance controls.
			if (m_bLoading == false)
			{
				UpdateAnnotation();

				RefreshDisplay();
			}
		}

		private void pictureBoxDrawImage_Click(object sender, EventArgs e)
		{
			bool oIsTransparent;
			long lFileSize;
			PDFBitmap drawImage;

			// If the user cancels or no image is returned, the annotation is left as it is.
			if (AddBBImage.GetImageFromUser(out drawImage, out oIsTransparent, out lFileSize, m_oRedline.DMSManager) == false)
			{
				return;
			}

			AnnotationBBImage oBBImage = (ActiveAnnotation as AnnotationBBImage);

			Mirilix.Core.Graphics.BBRectangleF oRect = oBBImage.RectangleF;

			//keep the original area when replacing the image
			float origWidth = drawImage.Width;
			float origHeight = drawImage.Height;

			// The scale keeps the old area but takes the new image's aspect ratio: a 200x100 box
			// (area 20000) given a 400x400 image gives sqrt(20000/160000) ≈ 0.354, so the box
			// becomes about 141x141.
			float fScale = (float)Math.Sqrt(oRect.Width * oRect.Height / origWidth / origHeight);

			oRect.Width = origWidth * fScale;
			oRect.Height = origHeight * fScale;

			oBBImage.RectangleF = oRect;

			ImageTypeEnum oImageType = APreferences.Keg.DefaultImageEncoding;

			// With the Auto preference, a transparent image gets JpegWithMask and any other image
			// gets JPEG; any other preference is used as it stands.
			if (oImageType == ImageTypeEnum.Auto)
			{
				oBBImage.ImageType = (oIsTransparent == true) ? ImageTypeEnum.JpegWithMask : ImageTypeEnum.JPEG;
			}
			else
			{
				oBBImage.ImageType = APreferences.Keg.DefaultImageEncoding;
			}

			oBBImage.PDFBitmap = drawImage;

			pictureBoxDrawImage.DrawImage = drawImage;

			UpdateAnnotation();
		}

		/// <summary>
		/// The colour argument is not used here; UpdateAnnotationData reads the mask colour from
		/// the button's BackColor.
		/// </summary>
		private void OnTransparentColorChanged(Color pColor)
		{
			UpdateAnnotation();
		}

		private void numericUpDownMaskTolerance_ValueChanged(object sender, EventArgs e)
		{
			UpdateAnnotation();
		}

		/* We want the stroke propery panel to ALWAYS allow the user to choose a line width since it contols the thickness of the border.  
		 * Since we have a transparent image, we really can't go switching that on top of the user, so instead just make sure the user
		 * does not choose a width of 0 when choosing a dashed/dotted pattern. */
		protected override void comboBoxStyle_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_bLoading == false)
			{
				LineStyleItem2 oLineStyleItem = (comboBoxStyle.SelectedItem as LineStyleItem2);

				// A style that is not a LineStyleBuiltIn gives a null Key, so it counts as
				// non-solid and also has a zero thickness raised to 1.
				if ((oLineStyleItem.LineStyle as LineStyleBuiltIn)?.Key != LineStyleBuiltIn.KEY_SOLID)
				{
					float fThickness = Decimal.ToSingle(numericUpDownThickness.Value);

					if (fThickness == 0.0F)
					{
						numericUpDownThickness.Value = (Decimal)1;
					}
				}

				// The thickness is corrected before the base handler applies the style.
				base.comboBoxStyle_SelectedIndexChanged(sender, e);
			}
		}

		#endregion

		#region IDisposable

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				// The components container is released before base.Dispose.
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// SetChildIndex(…, 0) brings each control to the front in turn, so the last one listed
		/// ends at index 0. The tolerance spinner's maximum is 20, and UpdateAnnotationData divides
		/// it by 100.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnnotationImagePropertyPanel));
			this.comboBoxEncoding = new System.Windows.Forms.ComboBox();
			this.labelEncoding = new System.Windows.Forms.Label();
			this.labelTransparentColor = new System.Windows.Forms.Label();
			this.buttonTransparentColor = new System.Windows.Forms.Button();
			this.pictureBoxDrawImage = new Mirilix.Redline.DockTabs.PropertyPanels.UserControls.PictureBoxDrawImage();
			this.labelMaskPlusMinus = new System.Windows.Forms.Label();
			this.numericUpDownMaskTolerance = new System.Windows.Forms.NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownFillOpacity)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownHatchScale)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownThickness)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).BeginInit();
			this.panelMain.SuspendLayout();
			this.collapsePanelGeneral.SuspendLayout();
			this.collapsePanelAppearance.SuspendLayout();
			this.collapsePanelOptions.SuspendLayout();
			this.collapsePanelLayout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).BeginInit();
			this.panelGeneralLower.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaskTolerance)).BeginInit();
			this.SuspendLayout();
			// 
			// comboBoxHatch
			// 
			this.comboBoxHatch.Items.AddRange(new object[] {
            resources.GetString("comboBoxHatch.Items"),
            resources.GetString("comboBoxHatch.Items1"),
            resources.GetString("comboBoxHatch.Items2"),
            resources.GetString("comboBoxHatch.Items3"),
            resources.GetString("comboBoxHatch.Items4")});
			resources.ApplyResources(this.comboBoxHatch, "comboBoxHatch");
			// 
			// labelHatch
			// 
			resources.ApplyResources(this.labelHatch, "labelHatch");
			// 
			// buttonHatchColor
			// 
			resources.ApplyResources(this.buttonHatchColor, "buttonHatchColor");
			// 
			// labelFillOpacity
			// 
			resources.ApplyResources(this.labelFillOpacity, "labelFillOpacity");
			// 
			// numericUpDownFillOpacity
			// 
			resources.ApplyResources(this.numericUpDownFillOpacity, "numericUpDownFillOpacity");
			// 
			// labelHatchScale
			// 
			resources.ApplyResources(this.labelHatchScale, "labelHatchScale");
			// 
			// numericUpDownHatchScale
			// 
			resources.ApplyResources(this.numericUpDownHatchScale, "numericUpDownHatchScale");
			// 
			// comboBoxFont
			// 
			resources.ApplyResources(this.comboBoxFont, "comboBoxFont");
			// 
			// comboBoxFontSize
			// 
			resources.ApplyResources(this.comboBoxFontSize, "comboBoxFontSize");
			// 
			// labelDate
			// 
			resources.ApplyResources(this.labelDate, "labelDate");
			// 
			// textBoxSubject
			// 
			resources.ApplyResources(this.textBoxSubject, "textBoxSubject");
			// 
			// textBoxAuthor
			// 
			resources.ApplyResources(this.textBoxAuthor, "textBoxAuthor");
			// 
			// numericUpDownThickness
			// 
			resources.ApplyResources(this.numericUpDownThickness, "numericUpDownThickness");
			// 
			// labelThickness
			// 
			resources.ApplyResources(this.labelThickness, "labelThickness");
			// 
			// numericUpDownOpacity
			// 
			resources.ApplyResources(this.numericUpDownOpacity, "numericUpDownOpacity");
			// 
			// labelOpacity
			// 
			resources.ApplyResources(this.labelOpacity, "labelOpacity");
			// 
			// comboBoxStyle
			// 
			resources.ApplyResources(this.comboBoxStyle, "comboBoxStyle");
			// 
			// labelStyle
			// 
			resources.ApplyResources(this.labelStyle, "labelStyle");
			// 
			// panelMain
			// 
			resources.ApplyResources(this.panelMain, "panelMain");
			// 
			// linkLabelReplies
			// 
			resources.ApplyResources(this.linkLabelReplies, "linkLabelReplies");
			// 
			// collapsePanelAppearance
			// 
			this.collapsePanelAppearance.Controls.Add(this.numericUpDownMaskTolerance);
			this.collapsePanelAppearance.Controls.Add(this.labelMaskPlusMinus);
			this.collapsePanelAppearance.Controls.Add(this.pictureBoxDrawImage);
			this.collapsePanelAppearance.Controls.Add(this.buttonTransparentColor);
			this.collapsePanelAppearance.Controls.Add(this.labelTransparentColor);
			this.collapsePanelAppearance.Controls.Add(this.comboBoxEncoding);
			this.collapsePanelAppearance.Controls.Add(this.labelEncoding);
			resources.ApplyResources(this.collapsePanelAppearance, "collapsePanelAppearance");
			this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownFillOpacity, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFillOpacity, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownHatchScale, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelHatchScale, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelHatch, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.comboBoxHatch, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonHatchColor, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFontSize, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.comboBoxFontSize, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.comboBoxFont, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFont, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFontStyle, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelEncoding, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.comboBoxEncoding, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonColor, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelColor, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelThickness, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownThickness, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelOpacity, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownOpacity, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFillColor, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonFillColor, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelStyle, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.comboBoxStyle, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelTransparentColor, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonTransparentColor, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.pictureBoxDrawImage, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelMaskPlusMinus, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownMaskTolerance, 0);
			// 
			// collapsePanelOptions
			// 
			resources.ApplyResources(this.collapsePanelOptions, "collapsePanelOptions");
			// 
			// collapsePanelLayout
			// 
			resources.ApplyResources(this.collapsePanelLayout, "collapsePanelLayout");
			// 
			// comboBoxEncoding
			// 
			this.comboBoxEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxEncoding.FormattingEnabled = true;
			this.comboBoxEncoding.Items.AddRange(new object[] {
            resources.GetString("comboBoxEncoding.Items"),
            resources.GetString("comboBoxEncoding.Items1"),
            resources.GetString("comboBoxEncoding.Items2"),
            resources.GetString("comboBoxEncoding.Items3")});
			resources.ApplyResources(this.comboBoxEncoding, "comboBoxEncoding");
			this.comboBoxEncoding.Name = "comboBoxEncoding";
			this.comboBoxEncoding.SelectedIndexChanged += new System.EventHandler(this.comboBoxEncoding_SelectedIndexChanged);
			// 
			// labelEncoding
			// 
			resources.ApplyResources(this.labelEncoding, "labelEncoding");
			this.labelEncoding.Name = "labelEncoding";
			// 
			// labelTransparentColor
			// 
			resources.ApplyResources(this.labelTransparentColor, "labelTransparentColor");
			this.labelTransparentColor.Name = "labelTransparentColor";
			// 
			// buttonTransparentColor
			// 
			resources.ApplyResources(this.buttonTransparentColor, "buttonTransparentColor");
			this.buttonTransparentColor.Name = "buttonTransparentColor";
			this.buttonTransparentColor.UseVisualStyleBackColor = true;
			this.buttonTransparentColor.Click += new System.EventHandler(this.buttonTransparent_Click);
			// 
			// pictureBoxDrawImage
			// 
			resources.ApplyResources(this.pictureBoxDrawImage, "pictureBoxDrawImage");
			this.pictureBoxDrawImage.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pictureBoxDrawImage.DrawImage = null;
			this.pictureBoxDrawImage.Name = "pictureBoxDrawImage";
			this.pictureBoxDrawImage.Click += new System.EventHandler(this.pictureBoxDrawImage_Click);
			// 
			// labelMaskPlusMinus
			// 
			resources.ApplyResources(this.labelMaskPlusMinus, "labelMaskPlusMinus");
			this.labelMaskPlusMinus.Name = "labelMaskPlusMinus";
			// 
			// numericUpDownMaskTolerance
			// 
			resources.ApplyResources(this.numericUpDownMaskTolerance, "numericUpDownMaskTolerance");
			this.numericUpDownMaskTolerance.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
			this.numericUpDownMaskTolerance.Name = "numericUpDownMaskTolerance";
			this.numericUpDownMaskTolerance.ValueChanged += new System.EventHandler(this.numericUpDownMaskTolerance_ValueChanged);
			// 
			// AnnotationImagePropertyPanel
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "AnnotationImagePropertyPanel";
			this.PanelCaption = "Image Properties";
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownFillOpacity)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownHatchScale)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownThickness)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).EndInit();
			this.panelMain.ResumeLayout(false);
			this.collapsePanelGeneral.ResumeLayout(false);
			this.collapsePanelGeneral.PerformLayout();
			this.collapsePanelAppearance.ResumeLayout(false);
			this.collapsePanelAppearance.PerformLayout();
			this.collapsePanelOptions.ResumeLayout(false);
			this.collapsePanelLayout.ResumeLayout(false);
			this.collapsePanelLayout.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).EndInit();
			this.panelGeneralLower.ResumeLayout(false);
			this.panelGeneralLower.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaskTolerance)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion
		
		#region Methods
		
		/// <summary>
		/// Updates the displayed values for the selected annotation
		/// </summary>
		public override void RefreshDisplay()
		{
			// The base fields are refreshed first; the image-specific controls are then loaded
			// with m_bLoading set.
			base.RefreshDisplay();

			try
			{
				m_bLoading = true;

				AnnotationBBImage oAnnotationBBImage = (ActiveAnnotation as AnnotationBBImage);

				// While an add-image interaction is active, the preview shows that interaction's
				// bitmap instead of the annotation's.
				AddBBImage oAddBBImage = m_oRedline.InputManager.CurrentInteraction as AddBBImage;

				if (oAddBBImage != null)
				{
					pictureBoxDrawImage.DrawImage = oAddBBImage.PDFBitmap;
				} else
				{
					pictureBoxDrawImage.DrawImage = oAnnotationBBImage.PDFBitmap;
				}

				// The encoding can be edited only when this panel's annotation is the document's
				// active annotation.
				if (ActiveAnnotation == m_oRedline.ActiveDocumentContext.ActiveAnnotation)
					comboBoxEncoding.Enabled = true;
				else
					comboBoxEncoding.Enabled = false;

				// This index mapping must match the switch in UpdateAnnotationData. JPEG and any
				// unlisted type map to index 0.
				switch (oAnnotationBBImage.ImageType)
				{
				case ImageTypeEnum.JpegWithMask:
					comboBoxEncoding.SelectedIndex = 1;
					break;
				case ImageTypeEnum.Png:
					comboBoxEncoding.SelectedIndex = 2;
					break;
				case ImageTypeEnum.NativeCompressed:
					comboBoxEncoding.SelectedIndex = 3;
					break;
				default:
					comboBoxEncoding.SelectedIndex = 0;
					break;
				}

				buttonTransparentColor.BackColor = oAnnotationBBImage.MaskColor.ToGDIColor();

				buttonTransparentColor.Enabled = true;
				labelTransparentColor.Enabled = true;

				// Tolerance is editable only when a mask colour is set (not Transparent) and the
				// encoding is not NativeCompressed. A stored tolerance of 0.05 shows as 5;
				// otherwise the spinner is reset to 0 and disabled.
				if (buttonTransparentColor.BackColor != Color.Transparent)
				{
					if (oAnnotationBBImage.ImageType != ImageTypeEnum.NativeCompressed)
					{	
						numericUpDownMaskTolerance.Value = (decimal)(oAnnotationBBImage.MaskTolerance * 100.0F);
						labelMaskPlusMinus.Enabled = true;
						numericUpDownMaskTolerance.Enabled = true;
					}
					else
					{
						numericUpDownMaskTolerance.Value = 0;
						labelMaskPlusMinus.Enabled = false;
						numericUpDownMaskTolerance.Enabled = false;
					}
				}
				else
				{
					numericUpDownMaskTolerance.Value = 0;
					labelMaskPlusMinus.Enabled = false;
					numericUpDownMaskTolerance.Enabled = false;
				}
			}
			finally
			{
				m_bLoading = false;
			}
		}

		protected override void UpdateAnnotationData(Annotation pAnn)
		{
			AnnotationBBImage oAnnotationBBImage = pAnn as AnnotationBBImage;

			if (oAnnotationBBImage != null)
			{
				// A SelectedIndex of -1 matches no case and leaves ImageType unchanged.
				switch (comboBoxEncoding.SelectedIndex)
				{
				case 0:
					oAnnotationBBImage.ImageType = ImageTypeEnum.JPEG;
					break;
				case 1:
					oAnnotationBBImage.ImageType = ImageTypeEnum.JpegWithMask;
					break;
				case 2:
					oAnnotationBBImage.ImageType = ImageTypeEnum.Png;
					break;
				case 3:
					oAnnotationBBImage.ImageType = ImageTypeEnum.NativeCompressed;
					break;
				}

				// The colours are compared first, so the MaskColor setter runs only when the
				// colour has changed.
				if (oAnnotationBBImage.MaskColor != buttonTransparentColor.BackColor.ToBBColor())
				{
					oAnnotationBBImage.MaskColor = buttonTransparentColor.BackColor.ToBBColor();
				}

				if (oAnnotationBBImage.ImageType != ImageTypeEnum.NativeCompressed)
				{
					// Decimal.ToInt32 drops any fraction; a spinner value of 7 is stored as 0.07.
					// NativeCompressed keeps the tolerance it already has.
					oAnnotationBBImage.MaskTolerance = Decimal.ToInt32(numericUpDownMaskTolerance.Value) / 100.0F;
				}

				// The base data is written after the image-specific fields.
				base.UpdateAnnotationData(pAnn);
			}
		}

		#endregion
	}
}
