/*
 * Builds the forms preferences panel, which edits the single-key shortcut, highlight color and
 * dynamic XFA settings. Between LoadSettings and SaveSettings the highlight color, alpha included,
 * is held in the color button's BackColor. The color drop-down and the opacity slider each rebuild
 * that color: the drop-down keeps the slider's alpha with new RGB, and the slider keeps RGB with a
 * new alpha. A warning dialog created once in the constructor is shown when the user turns dynamic
 * XFA on.
 */
#region

using System;
using System.Drawing;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Properties;
using Mirilix.Utilities.GUI.DropDown;

#endregion

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
	public class PreferencePanelForms : APreferencePanel
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="PreferencePanelForms"/> class.
		/// </summary>
		public PreferencePanelForms()
			: base()
		{
			InitializeComponent();

			// Attaches the color drop-down to the button; picked colors arrive in
			// ColorDropDownHandler.
			ColorDropDown.AttachButton(this.btnHighlightColor, true, true, false, this.ColorDropDownHandler);
			// Replaces literal backslash-r backslash-n sequences in the resource text with real
			// line breaks before the dialog is built.
			m_msgForm = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, Mirilix.Properties.Resources.WarnStrEnableDynamicXFA.Replace("\\r\\n", Environment.NewLine)); 
			m_msgForm.StartPosition = FormStartPosition.CenterParent;
		}

		#endregion

		#region Public Properties

		/// <inheritdoc/>
		public override string Key
		{
			get
			{
				return "Forms";
			}
		}

		/// <inheritdoc/>
		public override string Category
		{
			get
			{
				return Mirilix.Properties.Resources.StrPreferencePanelForms;
			}
		}

		#endregion

		#region Public Methods

		/// <inheritdoc/>
		public override void LoadSettings()
		{
			this.checkBoxEnableSingleKeyShortcutsWithFormFields.Checked = APreferences.Keg.EnableSingleKeyShortcutsWithFormFields;
			Color lColor = Color.FromArgb(APreferences.Keg.FormsHighlightColor);
			
			this.btnHighlightColor.BackColor = lColor;
			// The slider value is 254 minus alpha: alpha 204 gives 50, and alpha 254 gives 0.
			this.TrackBarHilightOpacity.Value = 254 - lColor.A;

			// Set before Checked, so the CheckedChanged raised by loading finds no change from the
			// flag and shows no warning.
			this.m_NeedDynamicXFAWarning = APreferences.Keg.EnableDynamicXFA;
			this.checkboxEnableDynamicXFA.Checked = this.m_NeedDynamicXFAWarning;
		}

		/// <inheritdoc/>
		public override void SaveSettings()
		{
			APreferences.Keg.EnableSingleKeyShortcutsWithFormFields = this.checkBoxEnableSingleKeyShortcutsWithFormFields.Checked;
			APreferences.Keg.FormsHighlightColor = this.btnHighlightColor.BackColor.ToArgb();
			APreferences.Keg.EnableDynamicXFA = this.checkboxEnableDynamicXFA.Checked;
		}
		#endregion
		#region Fields

		private DialogMessage m_msgForm;
		private Boolean m_NeedDynamicXFAWarning;

		#region

		private void ColorDropDownHandler(Color newColor)
		{
			// Alpha is rebuilt from the slider: value 0 gives 254, and value 254 gives 0.
			var lColor = Color.FromArgb(254 - TrackBarHilightOpacity.Value, newColor.R, newColor.G, newColor.B);
			btnHighlightColor.BackColor = lColor;
		}

		/// <summary>
		/// Wired to the slider's Scroll event, which fires only on user movement, so setting Value
		/// in LoadSettings does not rebuild the color.
		/// </summary>
		private void trackbarHilightOpacity_ValueChanged(object sender, EventArgs e)
		{
			Color lcur = btnHighlightColor.BackColor;
			Color lnewcolor = Color.FromArgb(254 - TrackBarHilightOpacity.Value, lcur.R, lcur.G, lcur.B);
			btnHighlightColor.BackColor = lnewcolor;

		}

		private void checkBoxEnableDynamicXFA_CheckedChanged(object sender, EventArgs e)
		{
			// Shows the warning only when the box becomes checked while the last recorded state
			// was unchecked.
			if (this.checkboxEnableDynamicXFA.Checked && this.checkboxEnableDynamicXFA.Checked != this.m_NeedDynamicXFAWarning)
			{
				m_msgForm.ShowDialog();
			}
			this.m_NeedDynamicXFAWarning = this.checkboxEnableDynamicXFA.Checked;
		}

		private void checkBoxEnableSingleKeyShortcutsWithFormFields_CheckedChanged(object sender, EventArgs e)
		{
		}
		#endregion

		#endregion

		#region Protected Methods

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.m_owner != null)
			{
				this.m_owner.Dispose();
			}

			// The warning dialog is owned by this panel and disposed with it.
			if (disposing && this.m_msgForm != null)
			{
				this.m_msgForm.Dispose();
			}

			base.Dispose(disposing);
		}
		#endregion
		#region Fields

		private System.ComponentModel.IContainer m_owner;

		#endregion

		#region Windows Form Designer Generated Code


		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelForms));
			this.groupBoxForms = new System.Windows.Forms.GroupBox();
			this.checkboxEnableDynamicXFA = new System.Windows.Forms.CheckBox();
			this.labelHilightOpacityTransparent = new System.Windows.Forms.Label();
			this.labelHighlightOpacityOpaque = new System.Windows.Forms.Label();
			this.TrackBarHilightOpacity = new System.Windows.Forms.TrackBar();
			this.labelHilightOpacity = new System.Windows.Forms.Label();
			this.btnHighlightColor = new System.Windows.Forms.Button();
			this.labelChangeHilightColor = new System.Windows.Forms.Label();
			this.checkBoxEnableSingleKeyShortcutsWithFormFields = new System.Windows.Forms.CheckBox();
			this.groupBoxForms.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.TrackBarHilightOpacity)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBoxForms
			// 
			this.groupBoxForms.Controls.Add(this.checkboxEnableDynamicXFA);
			this.groupBoxForms.Controls.Add(this.labelHilightOpacityTransparent);
			this.groupBoxForms.Controls.Add(this.labelHighlightOpacityOpaque);
			this.groupBoxForms.Controls.Add(this.TrackBarHilightOpacity);
			this.groupBoxForms.Controls.Add(this.labelHilightOpacity);
			this.groupBoxForms.Controls.Add(this.btnHighlightColor);
			this.groupBoxForms.Controls.Add(this.labelChangeHilightColor);
			this.groupBoxForms.Controls.Add(this.checkBoxEnableSingleKeyShortcutsWithFormFields);
			resources.ApplyResources(this.groupBoxForms, "groupBoxForms");
			this.groupBoxForms.Name = "groupBoxForms";
			this.groupBoxForms.TabStop = false;
			// 
			// checkboxEnableDynamicXFA
			// 
			resources.ApplyResources(this.checkboxEnableDynamicXFA, "checkboxEnableDynamicXFA");
			this.checkboxEnableDynamicXFA.Name = "checkboxEnableDynamicXFA";
			this.checkboxEnableDynamicXFA.UseVisualStyleBackColor = true;
			this.checkboxEnableDynamicXFA.CheckedChanged += new System.EventHandler(this.checkBoxEnableDynamicXFA_CheckedChanged);
			// 
			// labelHilightOpacityTransparent
			// 
			resources.ApplyResources(this.labelHilightOpacityTransparent, "labelHilightOpacityTransparent");
			this.labelHilightOpacityTransparent.Name = "labelHilightOpacityTransparent";
			// 
			// labelHighlightOpacityOpaque
			// 
			resources.ApplyResources(this.labelHighlightOpacityOpaque, "labelHighlightOpacityOpaque");
			this.labelHighlightOpacityOpaque.Name = "labelHighlightOpacityOpaque";
			// 
			// TrackBarHilightOpacity
			// 
			resources.ApplyResources(this.TrackBarHilightOpacity, "trackBarHilightOpacity");
			this.TrackBarHilightOpacity.Maximum = 254;
			this.TrackBarHilightOpacity.Name = "trackBarHilightOpacity";
			this.TrackBarHilightOpacity.TickFrequency = 51;
			this.TrackBarHilightOpacity.Scroll += new System.EventHandler(this.trackbarHilightOpacity_ValueChanged);
			// 
			// labelHilightOpacity
			// 
			resources.ApplyResources(this.labelHilightOpacity, "labelHilightOpacity");
			this.labelHilightOpacity.Name = "labelHilightOpacity";
			// 
			// btnHighlightColor
			// 
			resources.ApplyResources(this.btnHighlightColor, "buttonHilightColor");
			this.btnHighlightColor.Name = "buttonHilightColor";
			this.btnHighlightColor.UseVisualStyleBackColor = true;
			// 
			// labelChangeHilightColor
			// 
			resources.ApplyResources(this.labelChangeHilightColor, "labelChangeHilightColor");
			this.labelChangeHilightColor.Name = "labelChangeHilightColor";
			// 
			// checkBoxEnableSingleKeyShortcutsWithFormFields
			// 
			resources.ApplyResources(this.checkBoxEnableSingleKeyShortcutsWithFormFields, "checkBoxEnableSingleKeyShortcutsWithFormFields");
			this.checkBoxEnableSingleKeyShortcutsWithFormFields.Name = "checkBoxEnableSingleKeyShortcutsWithFormFields";
			this.checkBoxEnableSingleKeyShortcutsWithFormFields.UseVisualStyleBackColor = true;
			this.checkBoxEnableSingleKeyShortcutsWithFormFields.CheckedChanged += new System.EventHandler(this.checkBoxEnableSingleKeyShortcutsWithFormFields_CheckedChanged);
			// 
			// PreferencePanelForms
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxForms);
			this.Name = "PreferencePanelForms";
			this.groupBoxForms.ResumeLayout(false);
			this.groupBoxForms.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.TrackBarHilightOpacity)).EndInit();
			this.ResumeLayout(false);

		}

		private GroupBox groupBoxForms;
		private Button btnHighlightColor;
		private Label labelChangeHilightColor;
		private CheckBox checkBoxEnableSingleKeyShortcutsWithFormFields;
		private TrackBar TrackBarHilightOpacity;
		private Label labelHilightOpacity;
		private CheckBox checkboxEnableDynamicXFA;
		private Label labelHilightOpacityTransparent;
		private Label labelHighlightOpacityOpaque;
		#endregion
	}
}
