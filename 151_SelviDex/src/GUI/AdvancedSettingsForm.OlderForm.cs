/*
 * Shows a modal dialog that loads export settings from an IDataHash into its controls when the
 * form loads, lets the user edit them, and writes them back through a DataHashUpdater when OK is
 * clicked. The constructor chooses the layout. A non-null AdvancedSettingsData shows the
 * path-remapping group and makes two checkboxes three-state. A non-null file type list switches to
 * distillery mode, which hides the line-merge and colour-depth controls and moves the remaining
 * groups. PDF post-processing options are kept in fields, passed to and from a separate dialog,
 * and saved with everything else on OK.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Brand;
using Mirilix.Brewery.GUI;
using Mirilix.Plugin.Core;
using Mirilix.Plugin.Core.Utilities;
using Mirilix.Plugin.Localization;
using Mirilix.Plugins.UI.WinForms.Breadcrumb;

namespace SelviDex.GUI
{
	/// <summary>
	/// Summary description for AdvancedSettingsForm.
	/// </summary>
	public class AdvancedSettingsForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Help page id that the Help button passes to PushbuttonPub.ShowHelp; SetHelpCode replaces
		/// it, so call that before the dialog is shown.
		/// </summary>
		private int m_iHelpPageCode = 520;

		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOk;

		private System.Windows.Forms.CheckBox checkBoxLineMerge;

		private System.Windows.Forms.ComboBox comboBoxBlendMode;
		private System.Windows.Forms.Label labelBlendMode;
		private System.Windows.Forms.Label labelBlendAlpha;
		private System.Windows.Forms.Button buttonDefault;

		private System.Windows.Forms.GroupBox groupBoxLineMerge;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.GroupBox groupBoxImageCompression;
		private System.Windows.Forms.GroupBox groupBoxResolution;
		private System.Windows.Forms.GroupBox groupBoxImageAliasing;
		private System.Windows.Forms.RadioButton radioButtonImageCompPhotographs;
		private System.Windows.Forms.RadioButton radioButtonImageCompGraphics;
		private System.Windows.Forms.Label labelJpegQuality;
		private System.Windows.Forms.ComboBox comboBoxJPEGQuality;
		private System.Windows.Forms.RadioButton radioButtonPrint;
		private System.Windows.Forms.RadioButton radioButtonDraft;
		private System.Windows.Forms.Label labelResolutionLine;
		private System.Windows.Forms.Label labelResolutionImage;
		private System.Windows.Forms.ComboBox comboBoxResolutionImage;
		private System.Windows.Forms.Label labelResolutionImageDPI;
		private System.Windows.Forms.Label labelImageAliasingText;
		private System.Windows.Forms.Label labelImageAliasingGraphics;
		private System.Windows.Forms.ComboBox comboBoxImageAliasText;
		private System.Windows.Forms.ComboBox comboBoxImageAliasGraphics;
		private System.Windows.Forms.RadioButton radioButtonImageCompDefault;
		private System.Windows.Forms.ComboBox comboBoxBlendAlpha;
		private System.Windows.Forms.GroupBox groupBoxFileType;
		private System.Windows.Forms.Label labelDefaultSaveAsType;
		private System.Windows.Forms.ComboBox comboBoxSaveAsType;
		private System.Windows.Forms.ComboBox comboBoxColorSettings;
		private System.Windows.Forms.Label labelDefaultColorDepth;
		private System.Windows.Forms.GroupBox groupBoxPostProcess;
		private System.Windows.Forms.Button buttonPostProcessManage;
		private System.Windows.Forms.CheckBox checkBoxPostProcessEnable;

		// saving the additional post process settings for future reference when the manage settings dialog can be used without opening the main settings dialog
		private int m_iPDFVersion;
		/// <summary>
		/// Load copies these from the data hash, the Manage dialog replaces them only when it
		/// returns OK, and OK writes all of them back each time, so values the user never opened
		/// are saved again unchanged.
		/// </summary>
		private bool m_bPDFProcessMasks;
		private bool m_bPDFFixStripedImageTransparency;
		private bool m_bPDFCombineAdjacentImage;
		private bool m_bPDFOptimizeSolidColorImages;
		private bool m_bPDFRemoveTextClipping;
		private bool m_bPDFSimplifyClippingPaths;
		/// <summary>
		/// When true, Load applies SetToDefaults after populating the controls, so the defaults
		/// override whatever the data hash held.
		/// </summary>
		private bool m_bSetToDefaults;
		private IDataHash m_oData;
		private GroupBox m_oRemappingGroupBox;
		private Label m_oReplaceWithLabel;
		private Label m_oWhatToReplaceLabel;

		/// <summary>
		/// Controls for updating settings in DataHash
		/// </summary>
		private DataHashUpdater m_oDataUpdater;
		private BreadcrumbControl m_oCommonPath;
		private BreadcrumbControl m_oReplaceWith;
		private CheckBox checkBoxReplaceAll;

		/// <summary>
		/// Non-null turns on the remapping group; its CommonPath seeds the breadcrumb, and the
		/// dialog writes ReplaceWith on OK and ReplaceAll as soon as the checkbox changes.
		/// </summary>
		private AdvancedSettingsData m_oSettingsData;

		/// <summary>
		/// Non-null enables distillery mode and also replaces the "DefaultFileTypeList" entry as
		/// the source of the file type combo items.
		/// </summary>
		private List<SupportedFileType> _distilleryFileTypes;

		public AdvancedSettingsForm(IDataHash pData, AdvancedSettingsData pSettingsData = null, bool pSetToDefaults = false, List<SupportedFileType> fileTypes = null)
		{
			// Only references are kept here; nothing is read from pData until the Load event.
			m_oData     = pData;
			m_oDataUpdater = new DataHashUpdater(pData);
			m_oSettingsData = pSettingsData;
			m_bSetToDefaults = pSetToDefaults;

			_distilleryFileTypes = fileTypes;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must follow InitializeComponent, because it overwrites combo items by index and
			// those items only exist once the designer code has added them.
			LocalizeTextContent();

			// With settings data the form grows by 5 pixels and shows the remapping controls;
			// without it the height is set to a fixed 451 and those controls are hidden and the
			// checkboxes become two-state.
			if (pSettingsData != null)
			{
				this.Height += 5;
				UpdateRemappingDisplayState(true);
				m_oCommonPath.Path = pSettingsData.CommonPath;
				m_oReplaceWith.Refresh();
			}
			else
			{            
				this.Height = 451;
				UpdateRemappingDisplayState(false);
			}

			// Distillery layout runs last so it measures the form after the height and visibility
			// changes above.
			if (UseDistilleryMode)
			{
				SetDistilleryMode();
			}
		}

		private bool UseDistilleryMode
		{
			get { return _distilleryFileTypes != null; }
		}

		private void SetDistilleryMode()
		{
			// True when remapping data was passed; it picks which of the two layout adjustments
			// below runs.
			var IsStandalone = m_oSettingsData != null;
			// Hide the line merge group
			groupBoxLineMerge.Visible = false;
			labelDefaultColorDepth.Visible = false;
			comboBoxColorSettings.Visible = false;

			// Because of how the dimensions of the dialog were edited, this is necessary to make them consistent with the standalone AdvancedSettingsForm while also keeping the same balance 
			if (!IsStandalone)
			{
				// Measured before the width changes so the buttons can keep the same right margin
				// afterwards.
				int rightEdgeOffset = ClientRectangle.Right - groupBoxLineMerge.Bounds.Right;
				// The horizontal gap between the line-merge group and the resolution group,
				// removed from the form now that line merge is hidden. Example: line merge right
				// 480, resolution right 300 gives dWidth 180, so a client right of 500 becomes
				// 320.
				int dWidth = groupBoxLineMerge.Bounds.Right - groupBoxResolution.Bounds.Right;
				Width -= dWidth;

				// Resize and reposition controls in the file types group
				var oldRect = groupBoxFileType.ClientRectangle;
				groupBoxFileType.Width -= dWidth;

				foreach (Control groupBoxFileTypeControl in groupBoxFileType.Controls)
				{
					// Each child keeps its proportional horizontal position and width inside the
					// narrower group; vertical bounds are unchanged.
					groupBoxFileTypeControl.Bounds = ScaleBoundsHorz(groupBoxFileTypeControl.Bounds, groupBoxFileType.ClientRectangle, oldRect);
				}

				var dialogBtns = new List<Control>
				{
					buttonOk,
					buttonCancel,
					buttonHelp
				};

				// Continuing the example above: rightEdgeOffset 20 with a new client right of 320
				// places the button block's right edge at 300.
				RightJustifyCtrls(this.ClientRectangle.Right - rightEdgeOffset, dialogBtns);
			}
			else
			{
				List<Control> distillationCtrls = new List<Control>()
				{
					groupBoxImageCompression,
					groupBoxPostProcess,
					groupBoxResolution,
					groupBoxImageAliasing
				};

				// Move the distillation sub controls to the center
				CenterCtrlsHorizontally(distillationCtrls, this.ClientRectangle);
			}

			//hide unused controls
			var ctrls = new List<Control>{ labelResolutionLine, radioButtonPrint, radioButtonDraft };
			ctrls.ForEach(ctrl => ctrl.Hide());

			// Center image specific controls in Distillery mode
			var ctrlsImgSpecific = new List<Control>() { labelResolutionImage, comboBoxResolutionImage, labelResolutionImageDPI };
			// The line-resolution row is hidden above, so the image-resolution row is centred
			// vertically in the group instead.
			CenterCtrlsVertically(ctrlsImgSpecific, GetGroupBoxBody(groupBoxResolution));

			// Center file type controls in Distillery
			List<Control> fileTypeCtrls = new List<Control>(){labelDefaultSaveAsType, comboBoxSaveAsType};
			// The colour-depth row is hidden, so the save-as row is centred in the group instead.
			CenterCtrlsVertically(fileTypeCtrls, GetGroupBoxBody(groupBoxFileType));
		}

		private static Rectangle GetGroupBoxBody(Control box)
		{
			Rectangle groupBoxBody = box.ClientRectangle;
			// The 10 extra pixels move the vertical centre 5 pixels lower than the client-area
			// centre.
			groupBoxBody.Height += 10;

			return groupBoxBody;
		}

		private static void CenterCtrlsHorizontally(List<Control> ctrls, Rectangle rectangle)
		{
			var ctrlRect = GetControlBounds(ctrls);

			// Uses only the rectangle's width, so it centres relative to x = 0, which holds for a
			// ClientRectangle. Example: width 400, block left 30, block width 300 gives dx = 50 -
			// 30 = 20, so the block's left edge moves to 50.
			int dx = (rectangle.Width - ctrlRect.Width)/2 - ctrlRect.Left;
			OffsetControls(ctrls, dx, 0);
		}

		private static void CenterCtrlsVertically(List<Control> ctrls, Rectangle rectangle)
		{
			var ctrlRect = GetControlBounds(ctrls);

			// Example: body height 70, block top 15, block height 30 gives dy = 20 - 15 = 5.
			int dy = (rectangle.Height - ctrlRect.Height)/2 - ctrlRect.Top;
			OffsetControls(ctrls, 0, dy);
		}

		private static Rectangle ScaleBoundsHorz(Rectangle oldChildRect, Rectangle newParentRect, Rectangle oldParentRect)
		{
			// Example: old width 400, new width 220 gives a ratio of 0.55. A child spanning 20 to
			// 380 maps to 11 to 209, because adding 0.5 before truncating rounds each edge.
			float rectRatio = newParentRect.Width/(float) oldParentRect.Width;

			int left  = (int)(oldChildRect.Left * rectRatio + 0.5f);
			int right = (int)(oldChildRect.Right * rectRatio + 0.5f);
			return new Rectangle(left, oldChildRect.Y, right - left, oldChildRect.Height);
		}

		private static void RightJustifyCtrls(int right, List<Control> btns)
		{
			var rect = GetControlBounds(btns);
			// Every control moves by the same dx, so the gaps between the buttons are kept and
			// only the right edge of their union lands on right.
			int dx   = right - rect.Right;
			OffsetControls(btns, dx, 0);
		}

		private static void OffsetControls(List<Control> ctrls, int x, int y)
		{
			//offset the controls
			ctrls.ForEach(ctrl =>
					   {
						   var oldRect = ctrl.Bounds;
						   // Bounds is replaced with a shifted copy; the size stays the same.
						   ctrl.Bounds = new Rectangle(oldRect.X + x, oldRect.Y + y, oldRect.Width, oldRect.Height);
					   });
		}

		private static Rectangle GetControlBounds(List<Control> ctrls)
		{
			// A null or empty list yields an empty rectangle, so callers then offset from zero
			// bounds.
			if (ctrls == null || ctrls.Count() == 0)
			{
				return new Rectangle();
			}

			Rectangle retVal = new Rectangle();

			foreach (var ctrl in ctrls)
			{
				// The union is seeded with the first non-empty bounds, because a union with the
				// empty rectangle at (0,0) would stretch the result to the origin.
				retVal = retVal.IsEmpty ? ctrl.Bounds : Rectangle.Union(retVal, ctrl.Bounds);
			}

			return retVal;
		}

		private void UpdateRemappingDisplayState(bool state)
		{
			m_oReplaceWith.Visible = state;
			m_oCommonPath.Visible = state;
			m_oReplaceWithLabel.Visible = state;
			m_oWhatToReplaceLabel.Visible = state;
			m_oRemappingGroupBox.Visible = state;
            // The designer makes both checkboxes three-state; passing false here is what makes
            // them two-state outside remapping mode.
            checkBoxLineMerge.ThreeState = state;
            checkBoxPostProcessEnable.ThreeState = state;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The component container is released only on explicit disposal, not when called from
			// a finalizer.
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
        
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedSettingsForm));
			this.groupBoxLineMerge = new System.Windows.Forms.GroupBox();
			this.comboBoxBlendAlpha = new System.Windows.Forms.ComboBox();
			this.labelBlendAlpha = new System.Windows.Forms.Label();
			this.labelBlendMode = new System.Windows.Forms.Label();
			this.comboBoxBlendMode = new System.Windows.Forms.ComboBox();
			this.checkBoxLineMerge = new System.Windows.Forms.CheckBox();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonDefault = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.groupBoxImageCompression = new System.Windows.Forms.GroupBox();
			this.radioButtonImageCompDefault = new System.Windows.Forms.RadioButton();
			this.comboBoxJPEGQuality = new System.Windows.Forms.ComboBox();
			this.labelJpegQuality = new System.Windows.Forms.Label();
			this.radioButtonImageCompGraphics = new System.Windows.Forms.RadioButton();
			this.radioButtonImageCompPhotographs = new System.Windows.Forms.RadioButton();
			this.groupBoxResolution = new System.Windows.Forms.GroupBox();
			this.labelResolutionImageDPI = new System.Windows.Forms.Label();
			this.comboBoxResolutionImage = new System.Windows.Forms.ComboBox();
			this.labelResolutionImage = new System.Windows.Forms.Label();
			this.labelResolutionLine = new System.Windows.Forms.Label();
			this.radioButtonDraft = new System.Windows.Forms.RadioButton();
			this.radioButtonPrint = new System.Windows.Forms.RadioButton();
			this.groupBoxImageAliasing = new System.Windows.Forms.GroupBox();
			this.comboBoxImageAliasGraphics = new System.Windows.Forms.ComboBox();
			this.comboBoxImageAliasText = new System.Windows.Forms.ComboBox();
			this.labelImageAliasingGraphics = new System.Windows.Forms.Label();
			this.labelImageAliasingText = new System.Windows.Forms.Label();
			this.groupBoxFileType = new System.Windows.Forms.GroupBox();
			this.labelDefaultColorDepth = new System.Windows.Forms.Label();
			this.comboBoxColorSettings = new System.Windows.Forms.ComboBox();
			this.comboBoxSaveAsType = new System.Windows.Forms.ComboBox();
			this.labelDefaultSaveAsType = new System.Windows.Forms.Label();
			this.groupBoxPostProcess = new System.Windows.Forms.GroupBox();
			this.buttonPostProcessManage = new System.Windows.Forms.Button();
			this.checkBoxPostProcessEnable = new System.Windows.Forms.CheckBox();
			this.m_oRemappingGroupBox = new System.Windows.Forms.GroupBox();
			this.checkBoxReplaceAll = new System.Windows.Forms.CheckBox();
			this.m_oReplaceWith = new Mirilix.Plugins.UI.WinForms.Breadcrumb.BreadcrumbControl();
			this.m_oCommonPath = new Mirilix.Plugins.UI.WinForms.Breadcrumb.BreadcrumbControl();
			this.m_oReplaceWithLabel = new System.Windows.Forms.Label();
			this.m_oWhatToReplaceLabel = new System.Windows.Forms.Label();
			this.groupBoxLineMerge.SuspendLayout();
			this.groupBoxImageCompression.SuspendLayout();
			this.groupBoxResolution.SuspendLayout();
			this.groupBoxImageAliasing.SuspendLayout();
			this.groupBoxFileType.SuspendLayout();
			this.groupBoxPostProcess.SuspendLayout();
			this.m_oRemappingGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxLineMerge
			// 
			resources.ApplyResources(this.groupBoxLineMerge, "groupBoxLineMerge");
			this.groupBoxLineMerge.Controls.Add(this.comboBoxBlendAlpha);
			this.groupBoxLineMerge.Controls.Add(this.labelBlendAlpha);
			this.groupBoxLineMerge.Controls.Add(this.labelBlendMode);
			this.groupBoxLineMerge.Controls.Add(this.comboBoxBlendMode);
			this.groupBoxLineMerge.Controls.Add(this.checkBoxLineMerge);
			this.groupBoxLineMerge.Name = "groupBoxLineMerge";
			this.groupBoxLineMerge.TabStop = false;
			// 
			// comboBoxBlendAlpha
			// 
			resources.ApplyResources(this.comboBoxBlendAlpha, "comboBoxBlendAlpha");
			this.comboBoxBlendAlpha.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxBlendAlpha.Items.AddRange(new object[] {
            resources.GetString("comboBoxBlendAlpha.Items"),
            resources.GetString("comboBoxBlendAlpha.Items1"),
            resources.GetString("comboBoxBlendAlpha.Items2"),
            resources.GetString("comboBoxBlendAlpha.Items3"),
            resources.GetString("comboBoxBlendAlpha.Items4"),
            resources.GetString("comboBoxBlendAlpha.Items5"),
            resources.GetString("comboBoxBlendAlpha.Items6"),
            resources.GetString("comboBoxBlendAlpha.Items7"),
            resources.GetString("comboBoxBlendAlpha.Items8"),
            resources.GetString("comboBoxBlendAlpha.Items9")});
			this.comboBoxBlendAlpha.Name = "comboBoxBlendAlpha";
			// 
			// labelBlendAlpha
			// 
			resources.ApplyResources(this.labelBlendAlpha, "labelBlendAlpha");
			this.labelBlendAlpha.Name = "labelBlendAlpha";
			// 
			// labelBlendMode
			// 
			resources.ApplyResources(this.labelBlendMode, "labelBlendMode");
			this.labelBlendMode.Name = "labelBlendMode";
			// 
			// comboBoxBlendMode
			// 
			resources.ApplyResources(this.comboBoxBlendMode, "comboBoxBlendMode");
			this.comboBoxBlendMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxBlendMode.Items.AddRange(new object[] {
            resources.GetString("comboBoxBlendMode.Items"),
            resources.GetString("comboBoxBlendMode.Items1"),
            resources.GetString("comboBoxBlendMode.Items2"),
            resources.GetString("comboBoxBlendMode.Items3"),
            resources.GetString("comboBoxBlendMode.Items4"),
            resources.GetString("comboBoxBlendMode.Items5"),
            resources.GetString("comboBoxBlendMode.Items6"),
            resources.GetString("comboBoxBlendMode.Items7"),
            resources.GetString("comboBoxBlendMode.Items8"),
            resources.GetString("comboBoxBlendMode.Items9"),
            resources.GetString("comboBoxBlendMode.Items10"),
            resources.GetString("comboBoxBlendMode.Items11"),
            resources.GetString("comboBoxBlendMode.Items12"),
            resources.GetString("comboBoxBlendMode.Items13"),
            resources.GetString("comboBoxBlendMode.Items14"),
            resources.GetString("comboBoxBlendMode.Items15")});
			this.comboBoxBlendMode.Name = "comboBoxBlendMode";
			// 
			// checkBoxLineMerge
			// 
			resources.ApplyResources(this.checkBoxLineMerge, "checkBoxLineMerge");
			this.checkBoxLineMerge.Name = "checkBoxLineMerge";
			this.checkBoxLineMerge.ThreeState = true;
			this.checkBoxLineMerge.CheckedChanged += new System.EventHandler(this.checkBoxLineMerge_CheckedChanged);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			// 
			// buttonOk
			// 
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonDefault
			// 
			resources.ApplyResources(this.buttonDefault, "buttonDefault");
			this.buttonDefault.Name = "buttonDefault";
			this.buttonDefault.Click += new System.EventHandler(this.buttonDefault_Click);
			// 
			// buttonHelp
			// 
			resources.ApplyResources(this.buttonHelp, "buttonHelp");
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// groupBoxImageCompression
			// 
			resources.ApplyResources(this.groupBoxImageCompression, "groupBoxImageCompression");
			this.groupBoxImageCompression.Controls.Add(this.radioButtonImageCompDefault);
			this.groupBoxImageCompression.Controls.Add(this.comboBoxJPEGQuality);
			this.groupBoxImageCompression.Controls.Add(this.labelJpegQuality);
			this.groupBoxImageCompression.Controls.Add(this.radioButtonImageCompGraphics);
			this.groupBoxImageCompression.Controls.Add(this.radioButtonImageCompPhotographs);
			this.groupBoxImageCompression.Name = "groupBoxImageCompression";
			this.groupBoxImageCompression.TabStop = false;
			// 
			// radioButtonImageCompDefault
			// 
			resources.ApplyResources(this.radioButtonImageCompDefault, "radioButtonImageCompDefault");
			this.radioButtonImageCompDefault.Name = "radioButtonImageCompDefault";
			// 
			// comboBoxJPEGQuality
			// 
			resources.ApplyResources(this.comboBoxJPEGQuality, "comboBoxJPEGQuality");
			this.comboBoxJPEGQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxJPEGQuality.Items.AddRange(new object[] {
            resources.GetString("comboBoxJPEGQuality.Items"),
            resources.GetString("comboBoxJPEGQuality.Items1"),
            resources.GetString("comboBoxJPEGQuality.Items2"),
            resources.GetString("comboBoxJPEGQuality.Items3"),
            resources.GetString("comboBoxJPEGQuality.Items4")});
			this.comboBoxJPEGQuality.Name = "comboBoxJPEGQuality";
			// 
			// labelJpegQuality
			// 
			resources.ApplyResources(this.labelJpegQuality, "labelJpegQuality");
			this.labelJpegQuality.Name = "labelJpegQuality";
			// 
			// radioButtonImageCompGraphics
			// 
			resources.ApplyResources(this.radioButtonImageCompGraphics, "radioButtonImageCompGraphics");
			this.radioButtonImageCompGraphics.Name = "radioButtonImageCompGraphics";
			// 
			// radioButtonImageCompPhotographs
			// 
			resources.ApplyResources(this.radioButtonImageCompPhotographs, "radioButtonImageCompPhotographs");
			this.radioButtonImageCompPhotographs.Name = "radioButtonImageCompPhotographs";
			// 
			// groupBoxResolution
			// 
			resources.ApplyResources(this.groupBoxResolution, "groupBoxResolution");
			this.groupBoxResolution.Controls.Add(this.labelResolutionImageDPI);
			this.groupBoxResolution.Controls.Add(this.comboBoxResolutionImage);
			this.groupBoxResolution.Controls.Add(this.labelResolutionImage);
			this.groupBoxResolution.Controls.Add(this.labelResolutionLine);
			this.groupBoxResolution.Controls.Add(this.radioButtonDraft);
			this.groupBoxResolution.Controls.Add(this.radioButtonPrint);
			this.groupBoxResolution.Name = "groupBoxResolution";
			this.groupBoxResolution.TabStop = false;
			// 
			// labelResolutionImageDPI
			// 
			resources.ApplyResources(this.labelResolutionImageDPI, "labelResolutionImageDPI");
			this.labelResolutionImageDPI.Name = "labelResolutionImageDPI";
			// 
			// comboBoxResolutionImage
			// 
			resources.ApplyResources(this.comboBoxResolutionImage, "comboBoxResolutionImage");
			this.comboBoxResolutionImage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxResolutionImage.Name = "comboBoxResolutionImage";
			// 
			// labelResolutionImage
			// 
			resources.ApplyResources(this.labelResolutionImage, "labelResolutionImage");
			this.labelResolutionImage.Name = "labelResolutionImage";
			// 
			// labelResolutionLine
			// 
			resources.ApplyResources(this.labelResolutionLine, "labelResolutionLine");
			this.labelResolutionLine.Name = "labelResolutionLine";
			// 
			// radioButtonDraft
			// 
			resources.ApplyResources(this.radioButtonDraft, "radioButtonDraft");
			this.radioButtonDraft.Name = "radioButtonDraft";
			// 
			// radioButtonPrint
			// 
			resources.ApplyResources(this.radioButtonPrint, "radioButtonPrint");
			this.radioButtonPrint.Name = "radioButtonPrint";
			// 
			// groupBoxImageAliasing
			// 
			resources.ApplyResources(this.groupBoxImageAliasing, "groupBoxImageAliasing");
			this.groupBoxImageAliasing.Controls.Add(this.comboBoxImageAliasGraphics);
			this.groupBoxImageAliasing.Controls.Add(this.comboBoxImageAliasText);
			this.groupBoxImageAliasing.Controls.Add(this.labelImageAliasingGraphics);
			this.groupBoxImageAliasing.Controls.Add(this.labelImageAliasingText);
			this.groupBoxImageAliasing.Name = "groupBoxImageAliasing";
			this.groupBoxImageAliasing.TabStop = false;
			// 
			// comboBoxImageAliasGraphics
			// 
			resources.ApplyResources(this.comboBoxImageAliasGraphics, "comboBoxImageAliasGraphics");
			this.comboBoxImageAliasGraphics.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxImageAliasGraphics.Items.AddRange(new object[] {
            resources.GetString("comboBoxImageAliasGraphics.Items"),
            resources.GetString("comboBoxImageAliasGraphics.Items1"),
            resources.GetString("comboBoxImageAliasGraphics.Items2")});
			this.comboBoxImageAliasGraphics.Name = "comboBoxImageAliasGraphics";
			// 
			// comboBoxImageAliasText
			// 
			resources.ApplyResources(this.comboBoxImageAliasText, "comboBoxImageAliasText");
			this.comboBoxImageAliasText.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxImageAliasText.Items.AddRange(new object[] {
            resources.GetString("comboBoxImageAliasText.Items"),
            resources.GetString("comboBoxImageAliasText.Items1"),
            resources.GetString("comboBoxImageAliasText.Items2")});
			this.comboBoxImageAliasText.Name = "comboBoxImageAliasText";
			// 
			// labelImageAliasingGraphics
			// 
			resources.ApplyResources(this.labelImageAliasingGraphics, "labelImageAliasingGraphics");
			this.labelImageAliasingGraphics.Name = "labelImageAliasingGraphics";
			// 
			// labelImageAliasingText
			// 
			resources.ApplyResources(this.labelImageAliasingText, "labelImageAliasingText");
			this.labelImageAliasingText.Name = "labelImageAliasingText";
			// 
			// groupBoxFileType
			// 
			resources.ApplyResources(this.groupBoxFileType, "groupBoxFileType");
			this.groupBoxFileType.Controls.Add(this.labelDefaultColorDepth);
			this.groupBoxFileType.Controls.Add(this.comboBoxColorSettings);
			this.groupBoxFileType.Controls.Add(this.comboBoxSaveAsType);
			this.groupBoxFileType.Controls.Add(this.labelDefaultSaveAsType);
			this.groupBoxFileType.Name = "groupBoxFileType";
			this.groupBoxFileType.TabStop = false;
			// 
			// labelDefaultColorDepth
			// 
			resources.ApplyResources(this.labelDefaultColorDepth, "labelDefaultColorDepth");
			this.labelDefaultColorDepth.Name = "labelDefaultColorDepth";
			// 
			// comboBoxColorSettings
			// 
			resources.ApplyResources(this.comboBoxColorSettings, "comboBoxColorSettings");
			this.comboBoxColorSettings.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxColorSettings.Name = "comboBoxColorSettings";
			// 
			// comboBoxSaveAsType
			// 
			resources.ApplyResources(this.comboBoxSaveAsType, "comboBoxSaveAsType");
			this.comboBoxSaveAsType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSaveAsType.Name = "comboBoxSaveAsType";
			this.comboBoxSaveAsType.SelectedIndexChanged += new System.EventHandler(this.comboBoxSaveAsType_SelectedIndexChanged);
			// 
			// labelDefaultSaveAsType
			// 
			resources.ApplyResources(this.labelDefaultSaveAsType, "labelDefaultSaveAsType");
			this.labelDefaultSaveAsType.Name = "labelDefaultSaveAsType";
			// 
			// groupBoxPostProcess
			// 
			resources.ApplyResources(this.groupBoxPostProcess, "groupBoxPostProcess");
			this.groupBoxPostProcess.Controls.Add(this.buttonPostProcessManage);
			this.groupBoxPostProcess.Controls.Add(this.checkBoxPostProcessEnable);
			this.groupBoxPostProcess.Name = "groupBoxPostProcess";
			this.groupBoxPostProcess.TabStop = false;
			// 
			// buttonPostProcessManage
			// 
			resources.ApplyResources(this.buttonPostProcessManage, "buttonPostProcessManage");
			this.buttonPostProcessManage.Name = "buttonPostProcessManage";
			this.buttonPostProcessManage.UseVisualStyleBackColor = true;
			this.buttonPostProcessManage.Click += new System.EventHandler(this.buttonPostProcessManage_Click);
			// 
			// checkBoxPostProcessEnable
			// 
			resources.ApplyResources(this.checkBoxPostProcessEnable, "checkBoxPostProcessEnable");
			this.checkBoxPostProcessEnable.Name = "checkBoxPostProcessEnable";
			this.checkBoxPostProcessEnable.ThreeState = true;
			this.checkBoxPostProcessEnable.UseVisualStyleBackColor = true;
			this.checkBoxPostProcessEnable.CheckedChanged += new System.EventHandler(this.checkBoxPostProcessEnable_CheckedChanged);
			// 
			// m_oRemappingGroupBox
			// 
			this.m_oRemappingGroupBox.Controls.Add(this.checkBoxReplaceAll);
			this.m_oRemappingGroupBox.Controls.Add(this.m_oReplaceWith);
			this.m_oRemappingGroupBox.Controls.Add(this.m_oCommonPath);
			this.m_oRemappingGroupBox.Controls.Add(this.m_oReplaceWithLabel);
			this.m_oRemappingGroupBox.Controls.Add(this.m_oWhatToReplaceLabel);
			resources.ApplyResources(this.m_oRemappingGroupBox, "m_oRemappingGroupBox");
			this.m_oRemappingGroupBox.Name = "m_oRemappingGroupBox";
			this.m_oRemappingGroupBox.TabStop = false;
			// 
			// checkBoxReplaceAll
			// 
			resources.ApplyResources(this.checkBoxReplaceAll, "checkBoxReplaceAll");
			this.checkBoxReplaceAll.Name = "checkBoxReplaceAll";
			this.checkBoxReplaceAll.UseVisualStyleBackColor = true;
			this.checkBoxReplaceAll.CheckedChanged += new System.EventHandler(this.checkBoxReplaceAll_CheckedChanged);
			// 
			// m_oReplaceWith
			// 
			resources.ApplyResources(this.m_oReplaceWith, "m_oReplaceWith");
			this.m_oReplaceWith.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_oReplaceWith.BrowseDirectories = true;
			this.m_oReplaceWith.Name = "m_oReplaceWith";
			this.m_oReplaceWith.Path = "";
			// 
			// m_oCommonPath
			// 
			resources.ApplyResources(this.m_oCommonPath, "m_oCommonPath");
			this.m_oCommonPath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_oCommonPath.BrowseDirectories = false;
			this.m_oCommonPath.Name = "m_oCommonPath";
			this.m_oCommonPath.Path = "";
			// 
			// m_oReplaceWithLabel
			// 
			resources.ApplyResources(this.m_oReplaceWithLabel, "m_oReplaceWithLabel");
			this.m_oReplaceWithLabel.Name = "m_oReplaceWithLabel";
			// 
			// m_oWhatToReplaceLabel
			// 
			resources.ApplyResources(this.m_oWhatToReplaceLabel, "m_oWhatToReplaceLabel");
			this.m_oWhatToReplaceLabel.Name = "m_oWhatToReplaceLabel";
			// 
			// AdvancedSettingsForm
			// 
			this.AcceptButton = this.buttonOk;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.m_oRemappingGroupBox);
			this.Controls.Add(this.groupBoxPostProcess);
			this.Controls.Add(this.groupBoxFileType);
			this.Controls.Add(this.groupBoxImageAliasing);
			this.Controls.Add(this.groupBoxResolution);
			this.Controls.Add(this.groupBoxImageCompression);
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.buttonDefault);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.groupBoxLineMerge);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AdvancedSettingsForm";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.AcadAdvancedSettingsForm_Load);
			this.groupBoxLineMerge.ResumeLayout(false);
			this.groupBoxImageCompression.ResumeLayout(false);
			this.groupBoxResolution.ResumeLayout(false);
			this.groupBoxImageAliasing.ResumeLayout(false);
			this.groupBoxFileType.ResumeLayout(false);
			this.groupBoxPostProcess.ResumeLayout(false);
			this.groupBoxPostProcess.PerformLayout();
			this.m_oRemappingGroupBox.ResumeLayout(false);
			this.m_oRemappingGroupBox.PerformLayout();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Replaces the resource texts with CoreLoc translations. Each Items[n] assignment needs at
		/// least n+1 items to exist already, and each text must stay at its index because OK stores
		/// selected indices, not texts.
		/// </summary>
		private void LocalizeTextContent()
		{
			this.Text                                        = CoreLoc.Translated.Text_AdvancedSettingsForm;

			// Items
			this.buttonDefault.Text                          = CoreLoc.Translated.StrDefault;
			this.buttonPostProcessManage.Text                = CoreLoc.Translated.SaveAsDialogButtonPostProcessingManage;
			this.checkBoxPostProcessEnable.Text              = CoreLoc.Translated.Enable;
			this.checkBoxReplaceAll.Text                     = CoreLoc.Translated.CheckBoxReplaceAll;
			
			// Blend dropdown
			this.comboBoxBlendAlpha.Items[0]                 = CoreLoc.Translated.ComboBoxBlendAlphaItems;
			this.comboBoxBlendAlpha.Items[1]                 = CoreLoc.Translated.ComboBoxBlendAlphaItems1;
			this.comboBoxBlendAlpha.Items[2]                 = CoreLoc.Translated.ComboBoxBlendAlphaItems2;
			this.comboBoxBlendAlpha.Items[3]                 = CoreLoc.Translated.ComboBoxBlendAlphaItems3;
			this.comboBoxBlendAlpha.Items[4]                 = CoreLoc.Translated.ComboBoxBlendAlphaItems4;
			this.comboBoxBlendAlpha.Items[5]                 = CoreLoc.Translated.ComboBoxBlendAlphaItems5;
			this.comboBoxBlendAlpha.Items[6]                 = CoreLoc.Translated.ComboBoxBlendAlphaItems6;
			this.comboBoxBlendAlpha.Items[7]                 = CoreLoc.Translated.ComboBoxBlendAlphaItems7;
			this.comboBoxBlendAlpha.Items[8]                 = CoreLoc.Translated.ComboBoxBlendAlphaItems8;
			this.comboBoxBlendAlpha.Items[9]                 = CoreLoc.Translated.ComboBoxBlendAlphaItems9;

			// Blending dropdown
			this.comboBoxBlendMode.Items[0]                  = CoreLoc.Translated.ComboBoxBlendModeItems;
			// The LineMergeBlendMode value saved on OK is the index in this list, so the
			// translated entries must keep their positions.
			this.comboBoxBlendMode.Items[1]                  = CoreLoc.Translated.StrBlendModeMultiply;
			this.comboBoxBlendMode.Items[10]                 = CoreLoc.Translated.StrBlendModeDifference;
			this.comboBoxBlendMode.Items[11]                 = CoreLoc.Translated.StrBlendModeExclusion;
			this.comboBoxBlendMode.Items[12]                 = CoreLoc.Translated.StrBlendModeLuminosity;
			this.comboBoxBlendMode.Items[13]                 = CoreLoc.Translated.StrBlendModeHue;
			this.comboBoxBlendMode.Items[14]                 = CoreLoc.Translated.StrBlendModeSaturation;
			this.comboBoxBlendMode.Items[15]                 = CoreLoc.Translated.StrBlendModeColor;
			this.comboBoxBlendMode.Items[2]                  = CoreLoc.Translated.StrBlendModeScreen;
			this.comboBoxBlendMode.Items[3]                  = CoreLoc.Translated.StrBlendModeOverlay;
			this.comboBoxBlendMode.Items[4]                  = CoreLoc.Translated.BlendMode4Darken;
			this.comboBoxBlendMode.Items[5]                  = CoreLoc.Translated.StrBlendModeLighten;
			this.comboBoxBlendMode.Items[6]                  = CoreLoc.Translated.ComboBoxBlendModeItems6;
			this.comboBoxBlendMode.Items[7]                  = CoreLoc.Translated.ComboBoxBlendModeItems7;
			this.comboBoxBlendMode.Items[8]                  = CoreLoc.Translated.ComboBoxBlendModeItems8;
			this.comboBoxBlendMode.Items[9]                  = CoreLoc.Translated.ComboBoxBlendModeItems9;

			// Image capture settings dropdown
			this.comboBoxImageAliasGraphics.Items[0]         = CoreLoc.Translated.StrNone;
			// Both anti-aliasing lists reuse the JPEG low and high strings; their selected index
			// is what gets saved.
			this.comboBoxImageAliasGraphics.Items[1]         = CoreLoc.Translated.SaveAsDialogJPEGQualityLow;
			this.comboBoxImageAliasGraphics.Items[2]         = CoreLoc.Translated.SaveAsDialogJPEGQualityHigh;

			// Image filters settings dropdown
			this.comboBoxImageAliasText.Items[0]             = CoreLoc.Translated.StrNone;
			this.comboBoxImageAliasText.Items[1]             = CoreLoc.Translated.SaveAsDialogJPEGQualityLow;
			this.comboBoxImageAliasText.Items[2]             = CoreLoc.Translated.SaveAsDialogJPEGQualityHigh;

			// Image compression quality dropdown
			this.comboBoxJPEGQuality.Items[0]                = CoreLoc.Translated.SaveAsDialogJPEGQualityMinimum;
			// On OK the index is saved as 25 times itself, so these five entries map to 0, 25, 50,
			// 75 and 100.
			this.comboBoxJPEGQuality.Items[1]                = CoreLoc.Translated.SaveAsDialogJPEGQualityLow;
			this.comboBoxJPEGQuality.Items[2]                = CoreLoc.Translated.SaveAsDialogJPEGQualityMedium;
			this.comboBoxJPEGQuality.Items[3]                = CoreLoc.Translated.SaveAsDialogJPEGQualityHigh;
			this.comboBoxJPEGQuality.Items[4]                = CoreLoc.Translated.SaveAsDialogJPEGQualityMaximum;
			
			// Group boxes
			this.groupBoxFileType.Text                       = CoreLoc.Translated.GroupBoxFileType;
			this.groupBoxImageAliasing.Text                  = CoreLoc.Translated.SaveAsDialogGroupBoxImageAntiAliasing;
			this.groupBoxImageCompression.Text               = CoreLoc.Translated.SaveAsDialogGroupBoxImageCompression;
			this.groupBoxPostProcess.Text                    = CoreLoc.Translated.GroupBoxPostProcess_AdvancedSettingsForm;
			this.groupBoxResolution.Text                     = CoreLoc.Translated.Resolution;

			// Labels
			this.labelBlendAlpha.Text                        = CoreLoc.Translated.LabelBlendAlpha;
			this.labelBlendMode.Text                         = CoreLoc.Translated.SaveAsDialogLabelBlendMode;
			this.labelDefaultColorDepth.Text                 = CoreLoc.Translated.LabelDefaultColorDepth;
			this.labelDefaultSaveAsType.Text                 = CoreLoc.Translated.LabelDefaultSaveAsType;
			this.labelImageAliasingGraphics.Text             = CoreLoc.Translated.SaveAsDialogLabelImageAntiAliasingGraphics;
			this.labelImageAliasingText.Text                 = CoreLoc.Translated.SaveAsDialogLabelImageAntiAliasingText;
			this.labelJpegQuality.Text                       = CoreLoc.Translated.LabelJpegQuality;
			this.labelResolutionImage.Text                   = CoreLoc.Translated.LabelImage;
			this.labelResolutionImageDPI.Text                = CoreLoc.Translated.SaveAsDialogLabelDpi;
			this.labelResolutionLine.Text                    = CoreLoc.Translated.SaveAsDialogLabelResolutionLine;
			this.m_oRemappingGroupBox.Text                   = CoreLoc.Translated.M_oRemappingGroupBox;
			this.m_oReplaceWithLabel.Text                    = CoreLoc.Translated.M_oReplaceWithLabel;
			this.m_oWhatToReplaceLabel.Text                  = CoreLoc.Translated.M_oWhatToReplaceLabel;

			// Radio buttons
			this.radioButtonDraft.Text                       = CoreLoc.Translated.SaveAsDialogRadioButtonResolutionDraft;
			this.radioButtonImageCompDefault.Text            = CoreLoc.Translated.Default;
			this.radioButtonImageCompGraphics.Text           = CoreLoc.Translated.SaveAsDialogRadioButtonImageCompressionGraphicsZIP;
			this.radioButtonImageCompPhotographs.Text        = CoreLoc.Translated.RadioButtonImageCompPhotographs;
			this.radioButtonPrint.Text                       = CoreLoc.Translated.RadioButtonPrint;
			
			// The rest...
			this.buttonCancel.Text                           = CoreLoc.Translated.StrCancelAmp;
			this.buttonHelp.Text                             = CoreLoc.Translated.ShowHelpToolStripMenuItem;
			this.buttonOk.Text                               = CoreLoc.Translated.StrOK;
			this.checkBoxLineMerge.Text                      = CoreLoc.Translated.SaveAsDialogGroupBoxLineMerge;
			this.groupBoxLineMerge.Text                      = CoreLoc.Translated.SaveAsDialogGroupBoxLineMerge;
		}
		#endregion

		/// <summary>
		/// The whole load runs inside one try, so an exception logs the error and leaves every
		/// later control at its designer state, including the SetToDefaults step at the end.
		/// </summary>
		private void AcadAdvancedSettingsForm_Load(object sender, System.EventArgs e)
		{
			try
			{
				String tempFileType = m_oData.GetString("DefaultFileType");

				// Distillery mode ignores the hash list and uses the list passed to the
				// constructor.
				var fileTypes = UseDistilleryMode ? _distilleryFileTypes : (List<SupportedFileType>)m_oData.Get("DefaultFileTypeList");

				foreach (SupportedFileType item in fileTypes)
				{
					comboBoxSaveAsType.Items.Add(item);
					// An item is matched only when the stored value is not neutral. Setting Text
					// on a drop-down list selects that item, which raises SelectedIndexChanged and
					// fills the colour-depth combo.
					if (tempFileType == item.Extinsion && !m_oData.IsNeutral("DefaultFileType"))
					{
						comboBoxSaveAsType.Text = item.Description;
					}
				}
				if (comboBoxSaveAsType.Text.Length == 0)
				{
					// Falls back to the first type; with an empty list this throws and the outer
					// catch ends the load.
					comboBoxSaveAsType.SelectedIndex = 0;
				}

				if (!m_oData.IsNeutral("ImageCompType"))
				{
					// Stored 0 means graphics and 1 means photographs; any other value checks
					// Default, which OK saves as -1.
					switch (m_oData.GetInt("ImageCompType"))
					{
						case 0:
							radioButtonImageCompGraphics.Checked = true;
							break;
						case 1:
							radioButtonImageCompPhotographs.Checked = true;
							break;
						default:
							radioButtonImageCompDefault.Checked = true;
							break;
					}
				}
				else
				{
					// A neutral value leaves all three buttons unchecked, and OK then writes
					// nothing for ImageCompType.
					radioButtonImageCompGraphics.Checked = false;
					radioButtonImageCompPhotographs.Checked = false;
					radioButtonImageCompDefault.Checked = false;
				}

				// The stored quality is divided by 25 to give the index: 75 gives 3. A value such
				// as 80 also gives 3 and is saved back as 75.
				ControlUtilities.UpdateComboBox(comboBoxJPEGQuality, m_oData, "ImageJpegQuality", x => x / 25);

                ControlUtilities.UpdateCheckbox(checkBoxPostProcessEnable, m_oData, "PDFPostProcess");
                // Set explicitly so the button matches the checkbox even if loading raised no
                // CheckedChanged.
                buttonPostProcessManage.Enabled = checkBoxPostProcessEnable.Checked;

                // init for passing on untouched settings to the manage dialog...
                m_iPDFVersion = m_oData.GetInt("PDFVersion");
                m_bPDFProcessMasks = m_oData.GetBool("PDFProcessMask");
                m_bPDFFixStripedImageTransparency = m_oData.GetBool("PDFFixStripedImageTransparency");
                m_bPDFCombineAdjacentImage = m_oData.GetBool("PDFCombineAdjacentImages");
                m_bPDFOptimizeSolidColorImages = m_oData.GetBool("PDFOptimizeSolidImages");
                m_bPDFRemoveTextClipping = m_oData.GetBool("PDFTextClippingRemove");
                m_bPDFSimplifyClippingPaths = m_oData.GetBool("PDFSimplifyClippingPaths");

				if (!m_oData.IsNeutral("LineQuality"))
				{
					// True means draft and false means print; OK writes 1 or 0 to match, and
					// writes only when one of them is checked.
					radioButtonDraft.Checked = m_oData.GetBool("LineQuality");
					radioButtonPrint.Checked = !m_oData.GetBool("LineQuality");
				}
				else
				{
					radioButtonDraft.Checked = false;
					radioButtonPrint.Checked = false;
				}

				comboBoxResolutionImage.Items.Clear();
				string tempResoulation = m_oData.GetString("ImageResDPI");
				String[] resolutionDpi = (String[])m_oData.Get("ImageResolutionList");
				List<string> resolutionDpiList = new List<string>(resolutionDpi);
				foreach (string item in resolutionDpiList)
				{
					comboBoxResolutionImage.Items.Add(item);
					// Both sides are trimmed, so stored " 300" still matches a list item "300".
					if (item.Trim() == tempResoulation.Trim() && !m_oData.IsNeutral("ImageResDPI"))
					{
						comboBoxResolutionImage.Text = item;
					}
				}

				if (comboBoxResolutionImage.Text.Length == 0 && comboBoxResolutionImage.Items.Count > 0)
				{
					// With no match the last list entry is selected; an empty list leaves the
					// combo blank.
					comboBoxResolutionImage.SelectedIndex = comboBoxResolutionImage.Items.Count - 1;
				}

                // Set image capture options
                ControlUtilities.UpdateComboBox(comboBoxImageAliasGraphics, m_oData, "ImageAliadGraphics");
                ControlUtilities.UpdateComboBox(comboBoxImageAliasText, m_oData, "ImageAliasText");

                ControlUtilities.UpdateCheckbox(checkBoxLineMerge, m_oData, "LineMergeOn");
                ControlUtilities.UpdateComboBox(comboBoxBlendMode, m_oData, "LineMergeBlendMode");

                // Line merge alpha
                var tempLineMergeAlpha = m_oData.GetString("LineMergeAlpha");
                // Alpha defaults to 1.0 when the stored string is empty or does not parse.
                var lineMergeAlpha = 1.0;
                if (!string.IsNullOrEmpty(tempLineMergeAlpha))
                {
                    try
                    {
                        lineMergeAlpha = double.Parse(tempLineMergeAlpha, PushbuttonPub.NFI);
                    }
                    catch (Exception)
                    {
                        // use default Don't overwrite with an exception log
                    }
                }

                // Maps alpha 0.1 to 1.0 onto indices 0 to 9: 1.0 gives 9 and 0.5 gives 4. A value
                // outside that range gives an invalid index, which throws into the outer catch.
                comboBoxBlendAlpha.SelectedIndex = (int)(lineMergeAlpha * 10 - 1);
			    // Called directly so the blend combos' enabled state matches the checkbox even
			    // when loading changed nothing.
			    checkBoxLineMerge_CheckedChanged(this, null);

                if (m_bSetToDefaults)
					SetToDefaults();
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("AcadAdvanedSettings.Load", (string)null, ex);
			}
		}

		/// <summary>
		/// Resets everything except image resolution and post-processing. Index 3 saves quality 75
		/// and index 9 saves alpha 1.0; blend mode index 4 is the entry localized from
		/// BlendMode4Darken.
		/// </summary>
		public void SetToDefaults()
		{
			try
			{
				// Changing the save-as type rebuilds the colour-depth list, so the colour
				// selection is made after it and only if the list is not empty.
				comboBoxSaveAsType.SelectedIndex = 0;
				if (comboBoxColorSettings.Items.Count > 0)
					comboBoxColorSettings.SelectedIndex = 0;
				radioButtonImageCompGraphics.Checked = true;
				comboBoxJPEGQuality.SelectedIndex = 3;
				radioButtonPrint.Checked = true;
				comboBoxImageAliasText.SelectedIndex = 2;
				comboBoxImageAliasGraphics.SelectedIndex = 2;

				checkBoxLineMerge.Checked = false;
				comboBoxBlendMode.SelectedIndex = 4;
				comboBoxBlendAlpha.SelectedIndex = 9;
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("AdvancedSettingsForm.SetToDefaults", (string)null, ex);
			}
		}

		private void buttonDefault_Click(object sender, System.EventArgs e)
		{
			SetToDefaults();
			// Also picks the last resolution entry, which SetToDefaults does not do, so the
			// defaults applied during Load keep the loaded resolution.
			comboBoxResolutionImage.SelectedIndex = comboBoxResolutionImage.Items.Count - 1;
		}

		/// <summary>
		/// buttonOk carries DialogResult.OK, so the dialog closes after this handler even when an
		/// exception is caught and logged part way through.
		/// </summary>
		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			try
			{
				SupporedColorDepth selectedColor = (SupporedColorDepth)comboBoxColorSettings.SelectedItem;

				SupportedFileType selectedFileType = ((SupportedFileType)comboBoxSaveAsType.SelectedItem);
				if (selectedFileType != null)
				{
					m_oDataUpdater.UpdateEntry("DefaultFileType", selectedFileType.Extinsion);
					// The colour depth is saved only together with a selected file type.
					if (selectedColor != null)
					{
						m_oDataUpdater.UpdateEntry("ColorDepth", selectedColor.ID);
					}
				}

				if (radioButtonImageCompPhotographs.Checked)
				{
					m_oDataUpdater.Set("ImageCompType", 1);
				}
				else if (radioButtonImageCompGraphics.Checked)
				{
					m_oDataUpdater.Set("ImageCompType", 0);
				}
				else if (radioButtonImageCompDefault.Checked)
				{
					// No write happens when no button is checked, so a neutral stored value stays
					// neutral.
					m_oDataUpdater.Set("ImageCompType", -1);
				}
				
				if (comboBoxJPEGQuality.SelectedIndex != -1)
				{
					// Example: index 2 is saved as 50.
					m_oDataUpdater.UpdateEntry("ImageJpegQuality", (25 * comboBoxJPEGQuality.SelectedIndex));
				}

                // Saved every time, including the cached PDF options below, whether or not the
                // Manage dialog was opened.
                m_oDataUpdater.UpdateEntry("PDFPostProcess", checkBoxPostProcessEnable.Checked);
                m_oDataUpdater.UpdateEntry("PDFVersion", m_iPDFVersion);
                m_oDataUpdater.UpdateEntry("PDFProcessMask", m_bPDFProcessMasks);
                m_oDataUpdater.UpdateEntry("PDFFixStripedImageTransparency", m_bPDFFixStripedImageTransparency);
                m_oDataUpdater.UpdateEntry("PDFCombineAdjacentImages", m_bPDFCombineAdjacentImage);
                m_oDataUpdater.UpdateEntry("PDFOptimizeSolidImages", m_bPDFOptimizeSolidColorImages);
                m_oDataUpdater.UpdateEntry("PDFTextClippingRemove", m_bPDFRemoveTextClipping);
                m_oDataUpdater.UpdateEntry("PDFSimplifyClippingPaths", m_bPDFSimplifyClippingPaths);

				if (radioButtonDraft.Checked || radioButtonPrint.Checked)
				{
					m_oDataUpdater.Set("LineQuality", radioButtonDraft.Checked ? 1 : 0);
				}

				// The localized Default text is saved as "-1"; any other text is saved as shown.
				if (comboBoxResolutionImage.Text == CoreLoc.Translated.Default)
				{
					m_oDataUpdater.SetString("ImageResDPI", "-1");
				}
				else
				{
					m_oDataUpdater.UpdateEntry("ImageResDPI", comboBoxResolutionImage.Text);
				}

				if (comboBoxImageAliasGraphics.SelectedIndex != -1)
				{
					m_oDataUpdater.UpdateEntry("ImageAliadGraphics", comboBoxImageAliasGraphics.SelectedIndex);
				}
				if (comboBoxImageAliasText.SelectedIndex != -1)
				{
					m_oDataUpdater.UpdateEntry("ImageAliasText", comboBoxImageAliasText.SelectedIndex);
				}

				m_oDataUpdater.UpdateEntry("LineMergeOn", checkBoxLineMerge.Checked);
				if (comboBoxBlendMode.SelectedIndex != -1)
				{
					m_oDataUpdater.UpdateEntry("LineMergeBlendMode", comboBoxBlendMode.SelectedIndex);
				}

				if (comboBoxBlendAlpha.SelectedIndex != -1)
				{
					// Inverse of the mapping in Load: index 4 is saved as 0.5.
					m_oDataUpdater.UpdateEntry("LineMergeAlpha", (comboBoxBlendAlpha.SelectedIndex + 1) / 10.0);
				}

				// An empty replacement path leaves the settings data's ReplaceWith untouched.
				if (!String.IsNullOrEmpty(m_oReplaceWith.Path))
				{
					m_oSettingsData.ReplaceWith = m_oReplaceWith.Path;
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("AcadAdvanedSettings.OK", (string)null, ex);
			}
		}

		/// <summary>
		/// Also called directly from Load to set the starting state.
		/// </summary>
		private void checkBoxLineMerge_CheckedChanged(object sender, System.EventArgs e)
		{
			comboBoxBlendMode.Enabled = checkBoxLineMerge.Checked;
			comboBoxBlendAlpha.Enabled = checkBoxLineMerge.Checked;
		}

		public void SetHelpCode(int pCode)
		{
			m_iHelpPageCode = pCode;
		}

		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			PushbuttonPub.ShowHelp(null, m_iHelpPageCode);
		}

		/// <summary>
		/// Rebuilds the colour-depth choices for the newly selected file type and pre-selects the
		/// depth whose ID equals the stored ColorDepth, not the depth chosen previously in this
		/// dialog.
		/// </summary>
		private void comboBoxSaveAsType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			comboBoxColorSettings.Items.Clear();

			int defaultColorDepth = m_oData.GetInt("ColorDepth");
			SupportedFileType selectedFileType = (SupportedFileType)comboBoxSaveAsType.SelectedItem;
			if (selectedFileType != null && selectedFileType.ColorDepths != null)
			{
				foreach (SupporedColorDepth item in selectedFileType.ColorDepths)
				{
					comboBoxColorSettings.Items.Add(item);
					if (item.ID == defaultColorDepth)
					{
						comboBoxColorSettings.Text = item.Description;
					}
				}
			}
			// With no matching ID the first depth is selected, provided the combo holds at
			// least one depth.
			if (comboBoxColorSettings.Text.Length == 0 && comboBoxColorSettings.Items.Count > 0)
			{
				comboBoxColorSettings.SelectedIndex = 0;
			}
			// With zero or one depth there is nothing to choose, so the combo is disabled.
			comboBoxColorSettings.Enabled = comboBoxColorSettings.Items.Count > 1;
		}

        private static Brewery.GUI.BBPostProcessDialog GetBBPostProcessDialog()
        {
            // A new dialog instance is created for each Manage click.
            return new Brewery.GUI.BBPostProcessDialog();
        }

		private void buttonPostProcessManage_Click(object sender, System.EventArgs e)
		{
            // get the datahash from the advanced settings and store in the post processing dialog
            Brewery.GUI.BBPostProcessDialog postProcessDlg = GetBBPostProcessDialog();
            // The dialog is seeded from the cached fields, so it shows the latest choices made in
            // this session rather than the stored hash values.
            postProcessDlg.SetPDFVersion(m_iPDFVersion);
            postProcessDlg.SetProcessMasks(m_bPDFProcessMasks);
            postProcessDlg.SetFixStripedImageTransparency(m_bPDFFixStripedImageTransparency);
            postProcessDlg.SetCombineAdjacentImages(m_bPDFCombineAdjacentImage);
            postProcessDlg.SetOptimizeSolidColorImages(m_bPDFOptimizeSolidColorImages);
            postProcessDlg.SetRemoveTextClipping(m_bPDFRemoveTextClipping);
            postProcessDlg.SetSimplifyClippingPaths(m_bPDFSimplifyClippingPaths);

            // and show the dialog
            if (postProcessDlg.DoShowDialog(this) == (int)DialogResult.OK)
			{
                // Values are taken back only on OK; they stay in these fields until the main
                // dialog's OK writes them.
                m_iPDFVersion = postProcessDlg.GetPDFVersion();
                m_bPDFProcessMasks = postProcessDlg.GetProcessMasks();
                m_bPDFFixStripedImageTransparency = postProcessDlg.GetFixStripedImageTransparency();
                m_bPDFCombineAdjacentImage = postProcessDlg.GetCombineAdjacentImages();
                m_bPDFOptimizeSolidColorImages = postProcessDlg.GetOptimizeSolidColorImages();
                m_bPDFRemoveTextClipping = postProcessDlg.GetRemoveTextClipping();
                m_bPDFSimplifyClippingPaths = postProcessDlg.GetSimplifyClippingPaths();
			}
		}

		private void checkBoxPostProcessEnable_CheckedChanged(object sender, System.EventArgs e)
		{
			buttonPostProcessManage.Enabled = checkBoxPostProcessEnable.Checked;
		}

		/// <summary>
		/// ReplaceAll is written to the settings data immediately, not on OK, and it disables the
		/// common-path selector and its label while checked.
		/// </summary>
		private void checkBoxReplaceAll_CheckedChanged(object sender, EventArgs e)
		{
			m_oCommonPath.Enabled = !checkBoxReplaceAll.Checked;
			m_oWhatToReplaceLabel.Enabled = !checkBoxReplaceAll.Checked;
			m_oSettingsData.ReplaceAll = checkBoxReplaceAll.Checked;
		}

		/// <summary>
		/// Data class used to store and retrieve the path for
		/// the advanced settings. This is used to store values
		/// when the Distillation settings are committed. 
		/// </summary>
		public class AdvancedSettingsData
		{
			/// <summary>
			/// Read by the constructor to seed the common-path breadcrumb.
			/// </summary>
			public string CommonPath { get; set; }
			public string ReplaceWith { get; set; }
			public bool ReplaceAll { get; set; }
		}
	}
}
