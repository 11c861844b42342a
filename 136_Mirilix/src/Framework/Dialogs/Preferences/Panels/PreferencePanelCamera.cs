/*
 * Builds the camera and image preferences panel. The constructor fills each drop-down with
 * localized choices and records the layout of the image group box. Activate reflows the panel
 * depending on whether a camera device exists. LoadSettings and SaveSettings translate between
 * stored preference values and drop-down positions, and both rely on the item order set in the
 * constructor, so adding, removing or reordering items means changing both sets of switches.
 */
#region

using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.PDF;
using DradeZa;
using Resources = Mirilix.Properties.Resources;

#endregion

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
	public class PreferencePanelCamera : APreferencePanel
	{
		#region Constructor

		public PreferencePanelCamera()
		{
			// Must run first, since it creates the combo boxes and applies the designer layout
			// that the measurements at the end of the constructor read.
			InitializeComponent();

			// Camera Section	
			comboBoxCameraResolution.Items.Add(Resources.StrCameraResLow);
			comboBoxCameraResolution.Items.Add(Resources.StrCameraResMedium);
			comboBoxCameraResolution.Items.Add(Resources.StrCameraResHigh);

			// Index 0 is selected up front so each list shows a value even when LoadSettings later
			// finds no matching case.
			comboBoxCameraResolution.SelectedIndex = 0;

			// The video list stops at Medium with two items, so both LoadSettings and SaveSettings
			// must keep video indexes within 0 and 1.
			comboBoxVideoResolution.Items.Add(Resources.StrCameraResLow);
			comboBoxVideoResolution.Items.Add(Resources.StrCameraResMedium);

			comboBoxVideoResolution.SelectedIndex = 0;

			// Index 0 means normal portrait rotation and index 1 inverted; SaveSettings maps any
			// index other than 0 to true.
			comboBoxCameraFlip.Items.Add(Resources.StrCameraPortraitRotationNormal);
			comboBoxCameraFlip.Items.Add(Resources.StrCameraPortraitRotationInverted);

			comboBoxCameraFlip.SelectedIndex = 0;

			// Image Section
			comboBoxImageResolution.Items.Add(Resources.StrCameraResLow);
			// Image resolution is the only list with a fourth entry, Original, at index 3.
			comboBoxImageResolution.Items.Add(Resources.StrCameraResMedium);
			comboBoxImageResolution.Items.Add(Resources.StrCameraResHigh);
			comboBoxImageResolution.Items.Add(Resources.StrCameraResOriginal);

			comboBoxImageResolution.SelectedIndex = 0;

			comboBoxImageDragDropBehavior.Items.Add(Resources.StrPreferencePhotoDragDropAttachPhoto);
			comboBoxImageDragDropBehavior.Items.Add(Resources.StrPreferencePhotoDragDropCreateLink);

			comboBoxImageDragDropBehavior.SelectedIndex = 0;

			// Save the default height and position of the second group box for later, and the height it takes when the first group box is hidden.
			_originalGroupBoxHeight = groupBoxImageFromFile.Height;
			// Read after InitializeComponent so the values come from the designer layout, and
			// before any Activate call moves or resizes the box.
			_originalGroupBoxY = groupBoxImageFromFile.Location.Y;
			// Height that stretches the image box from the camera box's top to its own bottom.
			// Example: camera box top 10 and image box top 120 with height 80 give bottom 200 and
			// a no-device height of 190, so the moved box still ends at 200.
			_noDeviceGroupBoxHeight = groupBoxImageFromFile.Bottom - groupBoxCamera.Top;
		}
		#endregion
		#region Public Methods

		/// <inheritdoc/>
		public override void Activate()
		{
			// Evaluated on each activation rather than once in the constructor, so the layout
			// follows whatever the property reports at that moment.
			if (Mirilix.Core.Utilities.MediaFoundation.MFCamera.CameraDeviceExists)
			{
				groupBoxCamera.Visible = true;
				// Restores the recorded position and height, undoing an earlier no-device reflow.
				groupBoxImageFromFile.Location = new Point(groupBoxImageFromFile.Location.X, _originalGroupBoxY);
				groupBoxImageFromFile.Height = _originalGroupBoxHeight;
			}
			else
			{
				groupBoxCamera.Visible = false;
				// Moves the image box up into the space of the hidden camera box; the height
				// computed in the constructor keeps its bottom edge where it was.
				groupBoxImageFromFile.Location = new Point(groupBoxImageFromFile.Location.X, groupBoxCamera.Location.Y);
				groupBoxImageFromFile.Height = _noDeviceGroupBoxHeight;
			}
		}

		/// <inheritdoc/>
		public override void Deactivate()
		{
			// doesn't need to do anything.
		}

		#endregion

		#region Public Properties

		/// <inheritdoc/>
		public override string Category
		{
			get
			{
				return Resources.StrPreferencePanelCamera;
			}
		}

		/// <inheritdoc/>
		public override string Key
		{
			get
			{
				// Fixed, non-localized identifier, unlike Category, which comes from resources.
				return "Camera";
			}
		}

		#endregion

		#region Public Methods

		/// <inheritdoc/>
		public override void LoadSettings()
		{
			// Each stored value is cast to the enum and matched to a list index; a value with no
			// matching case leaves the current selection untouched.
			switch ((WinPreferencesBase.CameraToolResolutionEnu)WinPreferencesBase.Keg.CameraToolResolution)
			{
				case WinPreferencesBase.CameraToolResolutionEnu.Low:
					{
						this.comboBoxCameraResolution.SelectedIndex = 0;
						break;
					}
				case WinPreferencesBase.CameraToolResolutionEnu.Medium:
					{
						this.comboBoxCameraResolution.SelectedIndex = 1;
						break;
					}
				case WinPreferencesBase.CameraToolResolutionEnu.High:
					{
						this.comboBoxCameraResolution.SelectedIndex = 2;
						break;
					}
			}

			switch ((WinPreferencesBase.CameraToolResolutionEnu)WinPreferencesBase.Keg.VideoToolResolution)
			{
				case WinPreferencesBase.CameraToolResolutionEnu.Low:
					{
						this.comboBoxVideoResolution.SelectedIndex = 0;
						break;
					}
				case WinPreferencesBase.CameraToolResolutionEnu.Medium:
					{
						this.comboBoxVideoResolution.SelectedIndex = 1;
						break;
					}
				case WinPreferencesBase.CameraToolResolutionEnu.High:
					{
						// High has no video entry, so it falls back to index 1 (Medium); index 2
						// would lie outside the two-item list and throw.
						this.comboBoxVideoResolution.SelectedIndex = 1;
						break;
					}
			}

			if (WinPreferencesBase.Keg.CameraToolReverseOnPortrait == false)
			{
				this.comboBoxCameraFlip.SelectedIndex = 0;
			}
			else
			{
				this.comboBoxCameraFlip.SelectedIndex = 1;
			}

			// Image section
			switch ((WinPreferencesBase.CameraToolResolutionEnu)WinPreferencesBase.Keg.CaptureImageResolution)
			{
				case WinPreferencesBase.CameraToolResolutionEnu.Low:
					{
						this.comboBoxImageResolution.SelectedIndex = 0;
						break;
					}
				case WinPreferencesBase.CameraToolResolutionEnu.Medium:
					{
						this.comboBoxImageResolution.SelectedIndex = 1;
						break;
					}
				case WinPreferencesBase.CameraToolResolutionEnu.High:
					{
						this.comboBoxImageResolution.SelectedIndex = 2;
						break;
					}
				// Only the image switch handles Original; the camera and video switches have no
				// case for it, so that value keeps their current selection.
				case WinPreferencesBase.CameraToolResolutionEnu.Original:
					{
						this.comboBoxImageResolution.SelectedIndex = 3;
						break;
					}
			}

			switch ((WinPreferencesBase.PhotoDragDropBehaviorEnu)WinPreferencesBase.Keg.PhotoDragDropBehavior)
			{
				case WinPreferencesBase.PhotoDragDropBehaviorEnu.AttachPhoto:
					{
						this.comboBoxImageDragDropBehavior.SelectedIndex = 0;
						break;
					}
				case WinPreferencesBase.PhotoDragDropBehaviorEnu.CreateLink:
					{
						this.comboBoxImageDragDropBehavior.SelectedIndex = 1;
						break;
					}
			}
		}

		/// <inheritdoc/>
		public override void SaveSettings()
		{
			int selectedIndex = this.comboBoxCameraResolution.SelectedIndex;
			// An index of -1 or any unlisted value matches no case, so the stored preference is
			// left as it was.
			switch (selectedIndex)
			{
				case 0:
					WinPreferencesBase.Keg.CameraToolResolution = WinPreferencesBase.CameraToolResolutionEnu.Low;
					break;
				case 1:
					WinPreferencesBase.Keg.CameraToolResolution = WinPreferencesBase.CameraToolResolutionEnu.Medium;
					break;
				case 2:
					WinPreferencesBase.Keg.CameraToolResolution = WinPreferencesBase.CameraToolResolutionEnu.High;
					break;
			}

			int selectedIndex2 = this.comboBoxVideoResolution.SelectedIndex;
			switch (selectedIndex2)
			{
				case 0:
					WinPreferencesBase.Keg.VideoToolResolution = WinPreferencesBase.CameraToolResolutionEnu.Low;
					break;
				case 1:
					WinPreferencesBase.Keg.VideoToolResolution = WinPreferencesBase.CameraToolResolutionEnu.Medium;
					break;
			}

			if (this.comboBoxCameraFlip.SelectedIndex == 0)
			{
				WinPreferencesBase.Keg.CameraToolReverseOnPortrait = false;
			}
			else
			{
				WinPreferencesBase.Keg.CameraToolReverseOnPortrait = true;
			}

			// Image section
			switch (this.comboBoxImageResolution.SelectedIndex)
			{
				case 0:
					WinPreferencesBase.Keg.CaptureImageResolution = WinPreferencesBase.CameraToolResolutionEnu.Low;
					break;
				case 1:
					WinPreferencesBase.Keg.CaptureImageResolution = WinPreferencesBase.CameraToolResolutionEnu.Medium;
					break;
				case 2:
					WinPreferencesBase.Keg.CaptureImageResolution = WinPreferencesBase.CameraToolResolutionEnu.High;
					break;
				case 3:
					WinPreferencesBase.Keg.CaptureImageResolution = WinPreferencesBase.CameraToolResolutionEnu.Original;
					break;
			}

			// Any index other than 0 saves CreateLink.
			if (this.comboBoxImageDragDropBehavior.SelectedIndex == 0)
			{
				WinPreferencesBase.Keg.PhotoDragDropBehavior = WinPreferencesBase.PhotoDragDropBehaviorEnu.AttachPhoto;
			}
			else
			{
				WinPreferencesBase.Keg.PhotoDragDropBehavior = WinPreferencesBase.PhotoDragDropBehaviorEnu.CreateLink;
			}
		}

		#endregion

		#region Protected Methods

		protected override void Dispose(bool disposing)
		{
			// The container is disposed only on explicit disposal, when disposing is true;
			// base.Dispose then releases the panel and its child controls.
			if(disposing && _ownerComponent != null)
			{
				_ownerComponent.Dispose();
			}

			base.Dispose(disposing);
		}
		#endregion
		#region Private Fields

		/// <summary>
		/// Image box height from the designer layout, restored when a camera is present.
		/// </summary>
		private int _originalGroupBoxHeight;
		/// <summary>
		/// Height given to the image box while the camera box is hidden.
		/// </summary>
		private int _noDeviceGroupBoxHeight;

		/// <summary>
		/// Top edge of the image box from the designer layout, restored when a camera is present.
		/// </summary>
		private int _originalGroupBoxY;

		private System.ComponentModel.IContainer _ownerComponent;

		#endregion

		#region Windows Form Designer Generated Code


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelCamera));
			this.groupBoxCamera = new System.Windows.Forms.GroupBox();
			this.labelVideoResolution = new System.Windows.Forms.Label();
			this.comboBoxVideoResolution = new System.Windows.Forms.ComboBox();
			this.comboBoxCameraFlip = new System.Windows.Forms.ComboBox();
			this.lblCameraFlip = new System.Windows.Forms.Label();
			this.comboBoxCameraResolution = new System.Windows.Forms.ComboBox();
			this.lblCameraResolution = new System.Windows.Forms.Label();
			this.groupBoxImageFromFile = new System.Windows.Forms.GroupBox();
			this.comboBoxImageResolution = new System.Windows.Forms.ComboBox();
			this.labelImageDragDropBehavior = new System.Windows.Forms.Label();
			this.comboBoxImageDragDropBehavior = new System.Windows.Forms.ComboBox();
			this.labelImageResolution = new System.Windows.Forms.Label();
			this.groupBoxCamera.SuspendLayout();
			this.groupBoxImageFromFile.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxCamera
			// 
			this.groupBoxCamera.Controls.Add(this.comboBoxVideoResolution);
			this.groupBoxCamera.Controls.Add(this.labelVideoResolution);
			this.groupBoxCamera.Controls.Add(this.comboBoxCameraFlip);
			this.groupBoxCamera.Controls.Add(this.lblCameraFlip);
			this.groupBoxCamera.Controls.Add(this.comboBoxCameraResolution);
			this.groupBoxCamera.Controls.Add(this.lblCameraResolution);
			resources.ApplyResources(this.groupBoxCamera, "groupBoxCamera");
			this.groupBoxCamera.Name = "groupBoxCamera";
			this.groupBoxCamera.TabStop = false;
			// 
			// comboBoxImageDragDropBehavior
			// 
			this.comboBoxImageDragDropBehavior.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxImageDragDropBehavior.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxImageDragDropBehavior, "comboBoxImageDragDropBehavior");
			this.comboBoxImageDragDropBehavior.Name = "comboBoxImageDragDropBehavior";
			// 
			// labelVideoResolution
			// 
			resources.ApplyResources(this.labelVideoResolution, "labelVideoResolution");
			this.labelVideoResolution.Name = "labelVideoResolution";
			// 
			// comboBoxVideoResolution
			// 
			this.comboBoxVideoResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxVideoResolution.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxVideoResolution, "comboBoxVideoResolution");
			this.comboBoxVideoResolution.Name = "comboBoxVideoResolution";
			// 
			// comboBoxCameraFlip
			// 
			this.comboBoxCameraFlip.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxCameraFlip.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxCameraFlip, "comboBoxCameraFlip");
			this.comboBoxCameraFlip.Name = "comboBoxCameraFlip";
			// 
			// lblCameraFlip
			// 
			resources.ApplyResources(this.lblCameraFlip, "lblCameraFlip");
			this.lblCameraFlip.Name = "lblCameraFlip";
			// 
			// comboBoxCameraResolution
			// 
			this.comboBoxCameraResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxCameraResolution.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxCameraResolution, "comboBoxCameraResolution");
			this.comboBoxCameraResolution.Name = "comboBoxCameraResolution";
			// 
			// lblCameraResolution
			// 
			resources.ApplyResources(this.lblCameraResolution, "lblCameraResolution");
			this.lblCameraResolution.Name = "lblCameraResolution";
			// 
			// groupBoxImageFromFile
			// 
			this.groupBoxImageFromFile.Controls.Add(this.comboBoxImageResolution);
			this.groupBoxImageFromFile.Controls.Add(this.comboBoxImageDragDropBehavior);
			this.groupBoxImageFromFile.Controls.Add(this.labelImageResolution);
			this.groupBoxImageFromFile.Controls.Add(this.labelImageDragDropBehavior);
			resources.ApplyResources(this.groupBoxImageFromFile, "groupBoxImageFromFile");
			this.groupBoxImageFromFile.Name = "groupBoxImageFromFile";
			this.groupBoxImageFromFile.TabStop = false;
			// 
			// comboBoxImageResolution
			// 
			this.comboBoxImageResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxImageResolution.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxImageResolution, "comboBoxImageResolution");
			this.comboBoxImageResolution.Name = "comboBoxImageResolution";
			// 
			// labelImageDragDropBehavior
			// 
			resources.ApplyResources(this.labelImageDragDropBehavior, "labelImageDragDropBehavior");
			this.labelImageDragDropBehavior.Name = "labelImageDragDropBehavior";
			// 
			// labelImageResolution
			// 
			resources.ApplyResources(this.labelImageResolution, "labelImageResolution");
			this.labelImageResolution.Name = "labelImageResolution";
			// 
			// PreferencePanelCamera
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxImageFromFile);
			this.Controls.Add(this.groupBoxCamera);
			this.Name = "PreferencePanelCamera";
			this.groupBoxCamera.ResumeLayout(false);
			this.groupBoxImageFromFile.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private GroupBox groupBoxCamera;
		private ComboBox comboBoxImageDragDropBehavior;
		private Label labelVideoResolution;
		private ComboBox comboBoxVideoResolution;
		private ComboBox comboBoxCameraFlip;
		private Label lblCameraFlip;
		private ComboBox comboBoxCameraResolution;
		private Label lblCameraResolution;
		private GroupBox groupBoxImageFromFile;
		private ComboBox comboBoxImageResolution;
		private Label labelImageDragDropBehavior;
		private Label labelImageResolution;
		#endregion
	}
}
