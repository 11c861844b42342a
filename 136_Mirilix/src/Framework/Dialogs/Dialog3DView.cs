/*
 * Edits the settings of one 3D view of a Scene3D and returns them as a View3D. Init stores the
 * scene, takes a clone of its render state and fills the controls, and OnLoad then moves the
 * accept button for international layouts. The OK and New buttons share buttonOK_Click. It checks
 * the name, writes projection, background, lighting and render mode into the clone, and records in
 * the has* flags which of these the view should carry. GetView3D builds the View3D from that
 * clone, the accepted name and those flags. Combo indexes are mapped to and from enum values by
 * hand, so both directions must change together.
 */
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Scene;
using Mirilix.Properties;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI.DropDown;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DradeZa;
namespace Mirilix.Framework.Dialogs
{
	public class Dialog3DView : Dialog
	{
		/// <summary>
		/// Result of Clone on the scene's render state, taken in Init. InitControls, buttonOK_Click
		/// and GetView3D all work on this instance.
		/// </summary>
		private Scene3D scene;

		private RenderState3D renderState;

		/// <summary>
		/// True when the dialog creates a view. In that case InitControls proposes a unique name
		/// and shows New in place of OK, and buttonOK_Click always checks the name. buttonNew_Click
		/// also sets it true, but only while its own call runs.
		/// </summary>
		private bool newView;

		/// <summary>
		/// Holds the current view's name from Init. buttonOK_Click compares the text box against it
		/// to detect a rename, then overwrites it with the accepted text that GetView3D applies.
		/// </summary>
		private string viewName;

		/// <summary>
		/// These five flags stay false until buttonOK_Click copies the checkbox states into them.
		/// If GetView3D runs before a successful click, every flag on the view is false.
		/// </summary>
		private bool hasLighting;

		private bool hasRenderMode;

		private bool hasBackground;

		private bool hasViewNodes;

		private bool hasCrossSection;

		private IContainer components;

		private Label labelViewName;

		private TextBox textBoxViewName;

		private GroupBox groupBoxCameraProperies;

		private ComboBox comboBoxProjection;

		private Label labelProjection;

		private Button buttonSelect;

		private Button buttonNew;

		private GroupBox groupBoxDisplaySettings;

		private CheckBox checkBoxCrossSectionInfo;

		private CheckBox checkBoxNodeVisibility;

		private ComboBox comboBoxRenderMode;

		private CheckBox checkBoxRenderMode;

		private ComboBox comboBoxLighting;

		private CheckBox checkBoxLighting;

		private Button buttonBackgroundColor;

		private CheckBox checkBoxBackgroundColor;

		private ContextMenuStrip contextMenuStripSelect;

		private ToolStripMenuItem toolStripMenuItemSelectModel;

		private ToolStripMenuItem toolStripMenuItemSelectFace;

		private ToolStripMenuItem toolStripMenuItemSelect3Points;

		private ToolStripMenuItem toolStripMenuItemFixToPart;

		private ToolStripMenuItem toolStripMenuItemTargetPoint;

		private Label labelPosition;

		public Dialog3DView()
		{
            this.InitializeComponent();
		}

        /// <summary>
        /// Must run before the dialog is shown and before GetView3D, because InitControls and both
        /// button handlers dereference scene and renderState. Always returns true.
        /// </summary>
        public bool Init(Scene3D pScene, bool pNewView)
        {
            this.scene = pScene;
            this.newView = pNewView;
            this.renderState = pScene.RenderState.Clone();
            this.viewName = this.renderState.CurrentView.ExternalName;
            this.InitControls();
            return true;
        }

		/// <summary>
		/// Combines the render state edited by buttonOK_Click with the accepted name and the has*
		/// flags. pNew is passed unchanged to BuildView3D.
		/// </summary>
		public View3D GetView3D(bool pNew)
		{
			View3D view3D = this.renderState.BuildView3D(null, pNew);
			view3D.ExternalName = this.viewName;
			view3D.HasLighting = this.hasLighting;
			view3D.HasRenderMode = this.hasRenderMode;
			view3D.HasBackground3D = this.hasBackground;
			view3D.HasViewNodes = this.hasViewNodes;
			view3D.HasCrossSection = this.hasCrossSection;
			return view3D;
		}

		/// <summary>
		/// Only in international localization, where translated captions may be wider, is the
		/// visible accept button placed just left of Cancel. Its Left is Cancel.Left minus the
		/// button's width, its right margin and Cancel's left margin; for example, Cancel at 300
		/// with width 75 and margins of 3 gives 219.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (!LocalizationUtil.IsInternational)
			{
				return;
			}
			if (this.newView)
			{
				this.buttonNew.Left = this.buttonCancel.Left - (this.buttonNew.Width + this.buttonNew.Margin.Right + this.buttonCancel.Margin.Left);
				return;
			}
			// OK grows to its preferred width but never shrinks, while New keeps its designer
			// width.
			int preferredWidth = this.buttonOK.PreferredSize.Width;
			if (preferredWidth > this.buttonOK.Width)
			{
				this.buttonOK.Width = preferredWidth;
			}
			this.buttonOK.Left = this.buttonCancel.Left - (this.buttonOK.Width + this.buttonOK.Margin.Right + this.buttonCancel.Margin.Left);
		}

		private void InitControls()
		{
			// For a new view, New takes OK's place and becomes the accept button, so Enter creates
			// the view. OnLoad may move it again afterwards.
			if (this.newView)
			{
				this.textBoxViewName.Text = this.scene.Annotation3D.GetNewUniqueViewName();
				this.buttonOK.Visible = false;
				this.buttonNew.Location = this.buttonOK.Location;
				AcceptButton = this.buttonNew;
			}
			else
			{
				this.textBoxViewName.Text = this.viewName;
				AcceptButton = this.buttonOK;
			}
			// The projection list order is fixed at 0 for perspective and 1 for orthographic, and
			// buttonOK_Click reads it in the same order.
			if (this.renderState.Projection.Type == Projection3D.ProjectionTypeEnum.Perspective)
			{
				this.comboBoxProjection.SelectedIndex = 0;
			}
			else
			{
				this.comboBoxProjection.SelectedIndex = 1;
			}
			this.checkBoxBackgroundColor.Checked = this.renderState.CurrentView.HasBackground3D;
			this.buttonBackgroundColor.BackColor = this.renderState.BackgroundColor.ToGDIColor();
			this.checkBoxLighting.Checked = this.renderState.CurrentView.HasLighting;
			// When the scene has no artwork lights, the first lighting entry is removed and every
			// index moves down by one. For example, None maps to index 1 normally
			// but to 0 without that entry. Artwork then maps to -1, which leaves nothing
			// selected.
			int lightingIndexOffset = 0;
			if (this.scene.ArtWorkLights == null)
			{
				this.comboBoxLighting.Items.RemoveAt(0);
				lightingIndexOffset = -1;
			}
			switch (this.renderState.LightingMode)
			{
			case Lighting3D.Lighting3DEnum.Artwork:
				this.comboBoxLighting.SelectedIndex = lightingIndexOffset;
				break;
			case Lighting3D.Lighting3DEnum.None:
				this.comboBoxLighting.SelectedIndex = lightingIndexOffset + 1;
				break;
			case Lighting3D.Lighting3DEnum.White:
				this.comboBoxLighting.SelectedIndex = lightingIndexOffset + 2;
				break;
			case Lighting3D.Lighting3DEnum.Day:
				this.comboBoxLighting.SelectedIndex = lightingIndexOffset + 3;
				break;
			case Lighting3D.Lighting3DEnum.Night:
				this.comboBoxLighting.SelectedIndex = lightingIndexOffset + 4;
				break;
			case Lighting3D.Lighting3DEnum.Hard:
				this.comboBoxLighting.SelectedIndex = lightingIndexOffset + 5;
				break;
			case Lighting3D.Lighting3DEnum.Primary:
				this.comboBoxLighting.SelectedIndex = lightingIndexOffset + 6;
				break;
			case Lighting3D.Lighting3DEnum.Blue:
				this.comboBoxLighting.SelectedIndex = lightingIndexOffset + 7;
				break;
			case Lighting3D.Lighting3DEnum.Red:
				this.comboBoxLighting.SelectedIndex = lightingIndexOffset + 8;
				break;
			case Lighting3D.Lighting3DEnum.Cube:
				this.comboBoxLighting.SelectedIndex = lightingIndexOffset + 9;
				break;
			case Lighting3D.Lighting3DEnum.CAD:
				this.comboBoxLighting.SelectedIndex = lightingIndexOffset + 10;
				break;
			case Lighting3D.Lighting3DEnum.Headlamp:
				this.comboBoxLighting.SelectedIndex = lightingIndexOffset + 11;
				break;
			}
			this.checkBoxRenderMode.Checked = this.renderState.CurrentView.HasRenderMode;
			// The render mode combo does not follow the enum order. Indexes 0 to 14 are Solid,
			// SolidWireframe, SolidOutline, ShadedVertices, Vertices, Transparent, Wireframe,
			// ShadedWireframe, HiddenWireframe, TransparentWireframe, BoundingBox, Illustration,
			// ShadedIllustration, TransparentBoundingBox and TransparentBoundingBoxOutline. The
			// switch in buttonOK_Click is its exact inverse.
			switch (this.renderState.RenderMode)
			{
			case RenderMode3D.RenderModeEnum.Solid:
				this.comboBoxRenderMode.SelectedIndex = 0;
				break;
			case RenderMode3D.RenderModeEnum.SolidOutline:
				this.comboBoxRenderMode.SelectedIndex = 2;
				break;
			case RenderMode3D.RenderModeEnum.SolidWireframe:
				this.comboBoxRenderMode.SelectedIndex = 1;
				break;
			case RenderMode3D.RenderModeEnum.Illustration:
				this.comboBoxRenderMode.SelectedIndex = 11;
				break;
			case RenderMode3D.RenderModeEnum.Wireframe:
				this.comboBoxRenderMode.SelectedIndex = 6;
				break;
			case RenderMode3D.RenderModeEnum.ShadedWireframe:
				this.comboBoxRenderMode.SelectedIndex = 7;
				break;
			case RenderMode3D.RenderModeEnum.HiddenWireframe:
				this.comboBoxRenderMode.SelectedIndex = 8;
				break;
			case RenderMode3D.RenderModeEnum.TransparentWireframe:
				this.comboBoxRenderMode.SelectedIndex = 9;
				break;
			case RenderMode3D.RenderModeEnum.BoundingBox:
				this.comboBoxRenderMode.SelectedIndex = 10;
				break;
			case RenderMode3D.RenderModeEnum.ShadedIllustration:
				this.comboBoxRenderMode.SelectedIndex = 12;
				break;
			case RenderMode3D.RenderModeEnum.TransparentBoundingBox:
				this.comboBoxRenderMode.SelectedIndex = 13;
				break;
			case RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline:
				this.comboBoxRenderMode.SelectedIndex = 14;
				break;
			case RenderMode3D.RenderModeEnum.Vertices:
				this.comboBoxRenderMode.SelectedIndex = 4;
				break;
			case RenderMode3D.RenderModeEnum.ShadedVertices:
				this.comboBoxRenderMode.SelectedIndex = 3;
				break;
			case RenderMode3D.RenderModeEnum.Transparent:
				this.comboBoxRenderMode.SelectedIndex = 5;
				break;
			}
			this.checkBoxNodeVisibility.Checked = this.renderState.CurrentView.HasViewNodes;
			// A new view also starts with cross-section info checked when the cross-section
			// manager reports sectioning enabled, even if the current view does not carry it.
			this.checkBoxCrossSectionInfo.Checked = (this.renderState.CurrentView.HasCrossSection || (this.newView && this.renderState.CrossSectionManager.IsCrossSectionEnabled));
			// The CheckedChanged handlers are already wired, but setting Checked raises them only
			// when the value changes. Calling them directly also syncs the enabled state of the
			// colour button and both combos when a box stays unchecked.
			this.checkBoxBackgroundColor_CheckedChanged(null, null);
			this.checkBoxLighting_CheckedChanged(null, null);
			this.checkBoxRenderMode_CheckedChanged(null, null);
			// A pick only repaints the button; buttonOK_Click later reads its BackColor as the
			// background colour.
			ColorDropDown.AttachButton(this.buttonBackgroundColor, false, true, false, this.OnBackgroundColorSelected);
		}

		/// <summary>
		/// Unchecking a box disables its editor; buttonOK_Click reads that editor only while the
		/// box is checked.
		/// </summary>
		private void checkBoxBackgroundColor_CheckedChanged(object sender, EventArgs e)
		{
			this.buttonBackgroundColor.Enabled = this.checkBoxBackgroundColor.Checked;
		}

		private void checkBoxLighting_CheckedChanged(object sender, EventArgs e)
		{
			this.comboBoxLighting.Enabled = this.checkBoxLighting.Checked;
		}

		private void checkBoxRenderMode_CheckedChanged(object sender, EventArgs e)
		{
			this.comboBoxRenderMode.Enabled = this.checkBoxRenderMode.Checked;
		}

		private void buttonSelect_Click(object sender, EventArgs e)
		{
        }

		private void OnBackgroundColorSelected(Color color)
		{
			this.buttonBackgroundColor.BackColor = color;
		}

		private void buttonNew_Click(object sender, EventArgs e)
		{
			// Forces newView so buttonOK_Click checks the name even when it equals the original,
			// then restores the flag. buttonNew carries DialogResult.Yes, so a successful New
			// closes the dialog with Yes.
			bool wasNewView = this.newView;
			this.newView = true;
			this.buttonOK_Click(sender, e);
			this.newView = wasNewView;
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			// Setting DialogResult back to None keeps the modal dialog open after the clicked
			// button has assigned its result, so the name can be corrected. Neither renderState
			// nor the flags change on this path.
			if (string.IsNullOrEmpty(this.textBoxViewName.Text))
			{
				Redline.Core.DoErrorMessage(Resources.Err3DViewCannotBeBlank);
				base.DialogResult = DialogResult.None;
				return;
			}
			// The name is checked only for a new or renamed view, so an existing view keeping its
			// name does not clash with itself. The error is shown when CheckViewNameExists returns
			// false.
			if (this.newView || this.textBoxViewName.Text != this.viewName)
			{
				if (!this.scene.Annotation3D.CheckViewNameExists(this.textBoxViewName.Text))
				{
					Redline.Core.DoErrorMessage(string.Format(Resources.Err3DViewNameAlreadyExists, this.textBoxViewName.Text));
					base.DialogResult = DialogResult.None;
					return;
				}
			}
			this.viewName = this.textBoxViewName.Text;
			// Index 1 selects orthographic, and any other index, including -1, falls back to
			// perspective. The part group's world bounding box is passed along with the type.
			switch (this.comboBoxProjection.SelectedIndex)
			{
			case 1:
				this.renderState.Projection.SetProjectionType(this.scene.PartGroup.WorldBB, Projection3D.ProjectionTypeEnum.Orthographic);
				break;
			default:
				this.renderState.Projection.SetProjectionType(this.scene.PartGroup.WorldBB, Projection3D.ProjectionTypeEnum.Perspective);
				break;
			}
			// Each has* flag is assigned inside its condition, so it is recorded even when false.
			// The matching render state field is written only when the box is checked; otherwise
			// it keeps its cloned value.
			if (this.hasBackground = this.checkBoxBackgroundColor.Checked)
			{
				this.renderState.BackgroundColor = this.buttonBackgroundColor.BackColor.ToBBColor();
			}
			if (this.hasLighting = this.checkBoxLighting.Checked)
			{
				int lightingIndex = this.comboBoxLighting.SelectedIndex;
				// Reverses the offset from InitControls: without artwork lights the list lacks its
				// first entry, so Day at index 2 becomes 3. An index outside 0 to 11 leaves
				// LightingMode unchanged.
				if (this.scene.ArtWorkLights == null)
				{
					lightingIndex++;
				}
				switch (lightingIndex)
				{
				case 0:
					this.renderState.LightingMode = Lighting3D.Lighting3DEnum.Artwork;
					break;
				case 1:
					this.renderState.LightingMode = Lighting3D.Lighting3DEnum.None;
					break;
				case 2:
					this.renderState.LightingMode = Lighting3D.Lighting3DEnum.White;
					break;
				case 3:
					this.renderState.LightingMode = Lighting3D.Lighting3DEnum.Day;
					break;
				case 4:
					this.renderState.LightingMode = Lighting3D.Lighting3DEnum.Night;
					break;
				case 5:
					this.renderState.LightingMode = Lighting3D.Lighting3DEnum.Hard;
					break;
				case 6:
					this.renderState.LightingMode = Lighting3D.Lighting3DEnum.Primary;
					break;
				case 7:
					this.renderState.LightingMode = Lighting3D.Lighting3DEnum.Blue;
					break;
				case 8:
					this.renderState.LightingMode = Lighting3D.Lighting3DEnum.Red;
					break;
				case 9:
					this.renderState.LightingMode = Lighting3D.Lighting3DEnum.Cube;
					break;
				case 10:
					this.renderState.LightingMode = Lighting3D.Lighting3DEnum.CAD;
					break;
				case 11:
					this.renderState.LightingMode = Lighting3D.Lighting3DEnum.Headlamp;
					break;
				}
			}
			if (this.hasRenderMode = this.checkBoxRenderMode.Checked)
			{
				// Inverse of the render mode mapping in InitControls. An index of -1 leaves the
				// mode as it was.
				switch (this.comboBoxRenderMode.SelectedIndex)
				{
				case 0:
					this.renderState.SetRenderMode(RenderMode3D.RenderModeEnum.Solid);
					break;
				case 2:
					this.renderState.SetRenderMode(RenderMode3D.RenderModeEnum.SolidOutline);
					break;
				case 1:
					this.renderState.SetRenderMode(RenderMode3D.RenderModeEnum.SolidWireframe);
					break;
				case 11:
					this.renderState.SetRenderMode(RenderMode3D.RenderModeEnum.Illustration);
					break;
				case 6:
					this.renderState.SetRenderMode(RenderMode3D.RenderModeEnum.Wireframe);
					break;
				case 7:
					this.renderState.SetRenderMode(RenderMode3D.RenderModeEnum.ShadedWireframe);
					break;
				case 8:
					this.renderState.SetRenderMode(RenderMode3D.RenderModeEnum.HiddenWireframe);
					break;
				case 9:
					this.renderState.SetRenderMode(RenderMode3D.RenderModeEnum.TransparentWireframe);
					break;
				case 10:
					this.renderState.SetRenderMode(RenderMode3D.RenderModeEnum.BoundingBox);
					break;
				case 12:
					this.renderState.SetRenderMode(RenderMode3D.RenderModeEnum.ShadedIllustration);
					break;
				case 13:
					this.renderState.SetRenderMode(RenderMode3D.RenderModeEnum.TransparentBoundingBox);
					break;
				case 14:
					this.renderState.SetRenderMode(RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline);
					break;
				case 4:
					this.renderState.SetRenderMode(RenderMode3D.RenderModeEnum.Vertices);
					break;
				case 3:
					this.renderState.SetRenderMode(RenderMode3D.RenderModeEnum.ShadedVertices);
					break;
				case 5:
					this.renderState.SetRenderMode(RenderMode3D.RenderModeEnum.Transparent);
					break;
				}
			}
			// Node visibility and cross-section info are recorded only as flags; no render state
			// field is written for them here.
			this.hasViewNodes = this.checkBoxNodeVisibility.Checked;
			this.hasCrossSection = this.checkBoxCrossSectionInfo.Checked;
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The combo item lists come from resources in a fixed order (2 projection, 15 render mode,
        /// 12 lighting entries) that the index switches depend on. Reordering them requires
        /// updating both switches. Each control in turn gets SetChildIndex 0, so the last call
        /// leaves Cancel frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(Dialog3DView));
            this.labelViewName = new Label();
            this.textBoxViewName = new TextBox();
            this.groupBoxCameraProperies = new GroupBox();
            this.labelPosition = new Label();
            this.buttonSelect = new Button();
            this.labelProjection = new Label();
            this.comboBoxProjection = new ComboBox();
            this.buttonNew = new Button();
            this.groupBoxDisplaySettings = new GroupBox();
            this.checkBoxCrossSectionInfo = new CheckBox();
            this.checkBoxNodeVisibility = new CheckBox();
            this.comboBoxRenderMode = new ComboBox();
            this.checkBoxRenderMode = new CheckBox();
            this.comboBoxLighting = new ComboBox();
            this.checkBoxLighting = new CheckBox();
            this.buttonBackgroundColor = new Button();
            this.checkBoxBackgroundColor = new CheckBox();
            this.contextMenuStripSelect = new ContextMenuStrip(this.components);
            this.toolStripMenuItemSelectModel = new ToolStripMenuItem();
            this.toolStripMenuItemSelectFace = new ToolStripMenuItem();
            this.toolStripMenuItemSelect3Points = new ToolStripMenuItem();
            this.toolStripMenuItemFixToPart = new ToolStripMenuItem();
            this.toolStripMenuItemTargetPoint = new ToolStripMenuItem();
            this.groupBoxCameraProperies.SuspendLayout();
            this.groupBoxDisplaySettings.SuspendLayout();
            this.contextMenuStripSelect.SuspendLayout();
            base.SuspendLayout();
            componentResourceManager.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new EventHandler(buttonOK_Click);
            componentResourceManager.ApplyResources(this.buttonCancel, "buttonCancel");
            componentResourceManager.ApplyResources(this.labelViewName, "labelViewName");
            this.labelViewName.Name = "labelViewName";
            componentResourceManager.ApplyResources(this.textBoxViewName, "textBoxViewName");
            this.textBoxViewName.Name = "textBoxViewName";
            componentResourceManager.ApplyResources(this.groupBoxCameraProperies, "groupBoxCameraProperies");
            this.groupBoxCameraProperies.Controls.Add(this.labelPosition);
            this.groupBoxCameraProperies.Controls.Add(this.buttonSelect);
            this.groupBoxCameraProperies.Controls.Add(this.labelProjection);
            this.groupBoxCameraProperies.Controls.Add(this.comboBoxProjection);
            this.groupBoxCameraProperies.Name = "groupBoxCameraProperies";
            this.groupBoxCameraProperies.TabStop = false;
            componentResourceManager.ApplyResources(this.labelPosition, "labelPosition");
            this.labelPosition.Name = "labelPosition";
            this.buttonSelect.Image = Resources.down_arrow_16x16;
            componentResourceManager.ApplyResources(this.buttonSelect, "buttonSelect");
            this.buttonSelect.Name = "buttonSelect";
            this.buttonSelect.UseVisualStyleBackColor = true;
            this.buttonSelect.Click += new EventHandler(buttonSelect_Click);
            componentResourceManager.ApplyResources(this.labelProjection, "labelProjection");
            this.labelProjection.Name = "labelProjection";
            this.comboBoxProjection.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxProjection.FormattingEnabled = true;
            this.comboBoxProjection.Items.AddRange(new object[]
            {
                componentResourceManager.GetString("comboBoxProjection.Items"),
                componentResourceManager.GetString("comboBoxProjection.Items1")
            });
            componentResourceManager.ApplyResources(this.comboBoxProjection, "comboBoxProjection");
            this.comboBoxProjection.Name = "comboBoxProjection";
            componentResourceManager.ApplyResources(this.buttonNew, "buttonNew");
            this.buttonNew.DialogResult = DialogResult.Yes;
            this.buttonNew.Name = "buttonNew";
            this.buttonNew.UseVisualStyleBackColor = true;
            this.buttonNew.Click += new EventHandler(buttonNew_Click);
            componentResourceManager.ApplyResources(this.groupBoxDisplaySettings, "groupBoxDisplaySettings");
            this.groupBoxDisplaySettings.Controls.Add(this.checkBoxCrossSectionInfo);
            this.groupBoxDisplaySettings.Controls.Add(this.checkBoxNodeVisibility);
            this.groupBoxDisplaySettings.Controls.Add(this.comboBoxRenderMode);
            this.groupBoxDisplaySettings.Controls.Add(this.checkBoxRenderMode);
            this.groupBoxDisplaySettings.Controls.Add(this.comboBoxLighting);
            this.groupBoxDisplaySettings.Controls.Add(this.checkBoxLighting);
            this.groupBoxDisplaySettings.Controls.Add(this.buttonBackgroundColor);
            this.groupBoxDisplaySettings.Controls.Add(this.checkBoxBackgroundColor);
            this.groupBoxDisplaySettings.Name = "groupBoxDisplaySettings";
            this.groupBoxDisplaySettings.TabStop = false;
            componentResourceManager.ApplyResources(this.checkBoxCrossSectionInfo, "checkBoxCrossSectionInfo");
            this.checkBoxCrossSectionInfo.Name = "checkBoxCrossSectionInfo";
            this.checkBoxCrossSectionInfo.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.checkBoxNodeVisibility, "checkBoxNodeVisibility");
            this.checkBoxNodeVisibility.Name = "checkBoxNodeVisibility";
            this.checkBoxNodeVisibility.UseVisualStyleBackColor = true;
            this.comboBoxRenderMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxRenderMode.DropDownWidth = 180;
            this.comboBoxRenderMode.FormattingEnabled = true;
            this.comboBoxRenderMode.Items.AddRange(new object[]
            {
                componentResourceManager.GetString("comboBoxRenderMode.Items"),
                componentResourceManager.GetString("comboBoxRenderMode.Items1"),
                componentResourceManager.GetString("comboBoxRenderMode.Items2"),
                componentResourceManager.GetString("comboBoxRenderMode.Items3"),
                componentResourceManager.GetString("comboBoxRenderMode.Items4"),
                componentResourceManager.GetString("comboBoxRenderMode.Items5"),
                componentResourceManager.GetString("comboBoxRenderMode.Items6"),
                componentResourceManager.GetString("comboBoxRenderMode.Items7"),
                componentResourceManager.GetString("comboBoxRenderMode.Items8"),
                componentResourceManager.GetString("comboBoxRenderMode.Items9"),
                componentResourceManager.GetString("comboBoxRenderMode.Items10"),
                componentResourceManager.GetString("comboBoxRenderMode.Items11"),
                componentResourceManager.GetString("comboBoxRenderMode.Items12"),
                componentResourceManager.GetString("comboBoxRenderMode.Items13"),
                componentResourceManager.GetString("comboBoxRenderMode.Items14")
            });
            componentResourceManager.ApplyResources(this.comboBoxRenderMode, "comboBoxRenderMode");
            this.comboBoxRenderMode.Name = "comboBoxRenderMode";
            componentResourceManager.ApplyResources(this.checkBoxRenderMode, "checkBoxRenderMode");
            this.checkBoxRenderMode.Name = "checkBoxRenderMode";
            this.checkBoxRenderMode.UseVisualStyleBackColor = true;
            this.checkBoxRenderMode.CheckedChanged += new EventHandler(this.checkBoxRenderMode_CheckedChanged);
            this.comboBoxLighting.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxLighting.FormattingEnabled = true;
            this.comboBoxLighting.Items.AddRange(new object[]
            {
                componentResourceManager.GetString("comboBoxLighting.Items"),
                componentResourceManager.GetString("comboBoxLighting.Items1"),
                componentResourceManager.GetString("comboBoxLighting.Items2"),
                componentResourceManager.GetString("comboBoxLighting.Items3"),
                componentResourceManager.GetString("comboBoxLighting.Items4"),
                componentResourceManager.GetString("comboBoxLighting.Items5"),
                componentResourceManager.GetString("comboBoxLighting.Items6"),
                componentResourceManager.GetString("comboBoxLighting.Items7"),
                componentResourceManager.GetString("comboBoxLighting.Items8"),
                componentResourceManager.GetString("comboBoxLighting.Items9"),
                componentResourceManager.GetString("comboBoxLighting.Items10"),
                componentResourceManager.GetString("comboBoxLighting.Items11")
            });
            componentResourceManager.ApplyResources(this.comboBoxLighting, "comboBoxLighting");
            this.comboBoxLighting.Name = "comboBoxLighting";
            componentResourceManager.ApplyResources(this.checkBoxLighting, "checkBoxLighting");
            this.checkBoxLighting.Name = "checkBoxLighting";
            this.checkBoxLighting.UseVisualStyleBackColor = true;
            this.checkBoxLighting.CheckedChanged += new EventHandler(this.checkBoxLighting_CheckedChanged);
            componentResourceManager.ApplyResources(this.buttonBackgroundColor, "buttonBackgroundColor");
            this.buttonBackgroundColor.Name = "buttonBackgroundColor";
            this.buttonBackgroundColor.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.checkBoxBackgroundColor, "checkBoxBackgroundColor");
            this.checkBoxBackgroundColor.Name = "checkBoxBackgroundColor";
            this.checkBoxBackgroundColor.UseVisualStyleBackColor = true;
            this.checkBoxBackgroundColor.CheckedChanged += new EventHandler(this.checkBoxBackgroundColor_CheckedChanged);
            this.contextMenuStripSelect.Items.AddRange(new ToolStripItem[]
            {
                this.toolStripMenuItemSelectModel,
                this.toolStripMenuItemSelectFace,
                this.toolStripMenuItemSelect3Points,
                this.toolStripMenuItemFixToPart,
                this.toolStripMenuItemTargetPoint
            });
            this.contextMenuStripSelect.Name = "contextMenuStripSelect";
            componentResourceManager.ApplyResources(this.contextMenuStripSelect, "contextMenuStripSelect");
            this.toolStripMenuItemSelectModel.Name = "toolStripMenuItemSelectModel";
            componentResourceManager.ApplyResources(this.toolStripMenuItemSelectModel, "toolStripMenuItemSelectModel");
            this.toolStripMenuItemSelectFace.Name = "toolStripMenuItemSelectFace";
            componentResourceManager.ApplyResources(this.toolStripMenuItemSelectFace, "toolStripMenuItemSelectFace");
            this.toolStripMenuItemSelect3Points.Name = "toolStripMenuItemSelect3Points";
            componentResourceManager.ApplyResources(this.toolStripMenuItemSelect3Points, "toolStripMenuItemSelect3Points");
            this.toolStripMenuItemFixToPart.Name = "toolStripMenuItemFixToPart";
            componentResourceManager.ApplyResources(this.toolStripMenuItemFixToPart, "toolStripMenuItemFixToPart");
            this.toolStripMenuItemTargetPoint.Name = "toolStripMenuItemTargetPoint";
            componentResourceManager.ApplyResources(this.toolStripMenuItemTargetPoint, "toolStripMenuItemTargetPoint");
            componentResourceManager.ApplyResources(this, "$this");
            base.Controls.Add(this.labelViewName);
            base.Controls.Add(this.textBoxViewName);
            base.Controls.Add(this.buttonNew);
            base.Controls.Add(this.groupBoxCameraProperies);
            base.Controls.Add(this.groupBoxDisplaySettings);
            Name = "Dialog3DView";
            base.Controls.SetChildIndex(this.groupBoxDisplaySettings, 0);
            base.Controls.SetChildIndex(this.groupBoxCameraProperies, 0);
            base.Controls.SetChildIndex(this.buttonNew, 0);
            base.Controls.SetChildIndex(this.textBoxViewName, 0);
            base.Controls.SetChildIndex(this.labelViewName, 0);
            base.Controls.SetChildIndex(this.buttonOK, 0);
            base.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBoxCameraProperies.ResumeLayout(false);
            this.groupBoxDisplaySettings.ResumeLayout(false);
            this.groupBoxDisplaySettings.PerformLayout();
            this.contextMenuStripSelect.ResumeLayout(false);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
	}
}
