/*
 * A modal Windows Forms dialog that collects PDF post-processing options: a PDF version and six
 * on/off flags. Each option lives in a private field mirrored by a control: property setters write
 * the field and push it into the control, and the control's change handler writes user edits back
 * into the field. Callers set values, call DoShowDialog, and then read the values back, either
 * through the properties or through the int/bool Get/Set wrappers. The constructor builds the
 * controls first and then replaces their captions with localized strings.
 */
using System.ComponentModel;
using System;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Plugin.Localization;

namespace Mirilix.Brewery.SaveFileDialog
{

	public class BBPostProcessDialog : Form
	{
        /// <summary>
        /// These fields are what callers read back. They change live as the user clicks, so they
        /// hold the edited values even when the dialog is cancelled.
        /// </summary>
        private bool m_bProcessMasks;
        private bool m_bFixStripedImageTransparency;
        private bool m_bCombineAdjacentImages;
        private bool m_bOptimizeSolidColorImages;
        private bool m_bRemoveTextClipping;
        private bool m_bSimplifyClippingPaths;
        private PdfVersionType m_ePDFVersion;
        private IContainer components = null;
        private Button buttonOK;
        private Button buttonCancel;
        private GroupBox groupBoxPostProcess;
        private Label labelPDFVersion;
        private ComboBox comboBoxPDFVersion;
        private CheckBox checkBoxRemoveTextClipping;
        private CheckBox checkBoxRemoveSolidColorImages;
        private CheckBox checkBoxFixStripedImageTransparency;
        private CheckBox checkBoxProcessWipeoutsTextmasksOLEObj;
        private CheckBox checkBoxCombineAdjacentImages;
        private CheckBox checkBoxSimplifyClippingPaths;
        /// <summary>
        /// The combo box position and the PdfVersionType value are the same number: the third item,
        /// index 2, is returned as 2.
        /// </summary>
        public int GetPDFVersion()
		{
			return (int) this.PDFVersion;
		}
		/// <summary>
		/// The int is cast without a range check. The PDFVersion setter then assigns it to
		/// SelectedIndex, which accepts only -1 to 4 for the five items; any other value throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public void SetPDFVersion( int pPDFVersion )
		{
			this.PDFVersion = (PdfVersionType) pPDFVersion;
		}
		public bool GetProcessMasks()
		{
			return this.ProcessMasks;
		}
		public void SetProcessMasks( bool pProcessMasks )
		{
			this.ProcessMasks = pProcessMasks;
		}
		public bool GetFixStripedImageTransparency()
		{
			return this.FixStripedImageTransparency;
		}
		public void SetFixStripedImageTransparency( bool pFixStripedImageTransparency )
		{
			this.FixStripedImageTransparency = pFixStripedImageTransparency;
		}
		public bool GetCombineAdjacentImages()
		{
			return this.CombineAdjacentImages;
		}
		public void SetCombineAdjacentImages( bool pCombineAdjacentImages )
		{
			this.CombineAdjacentImages = pCombineAdjacentImages;
		}
		public bool GetOptimizeSolidColorImages()
		{
			return this.OptimizeSolidColorImages;
		}
		public void SetOptimizeSolidColorImages( bool pOptimizeSolidColorImages )
		{
			this.OptimizeSolidColorImages = pOptimizeSolidColorImages;
		}
		public bool GetRemoveTextClipping()
		{
			return this.RemoveTextClipping;
		}
		public void SetRemoveTextClipping( bool pRemoveTextClipping )
		{
			this.RemoveTextClipping = pRemoveTextClipping;
		}
		/// <summary>
		/// Returns the DialogResult as an int. The OK button, also the AcceptButton, gives OK; the
		/// Cancel button or Escape, through CancelButton, gives Cancel. Callers should check this
		/// before trusting the fields.
		/// </summary>
		public int DoShowDialog( IWin32Window owner )
		{
			return (int) this.ShowDialog(owner);
		}
		public bool GetSimplifyClippingPaths()
		{
			return this.SimplifyClippingPaths;
		}
		public void SetSimplifyClippingPaths( bool pSimplifyClippingPaths )
		{
			this.SimplifyClippingPaths = pSimplifyClippingPaths;
		}
		public BBPostProcessDialog()
		{
			this.InitializeComponent();
			// Must follow InitializeComponent, because it writes into controls and combo items
			// that only exist afterwards.
			LocalizeTextContent();
		}
		private void LocalizeTextContent()
		{
			this.Text = CoreLoc.Translated.Text_BBPostProcessDialog;
			this.checkBoxCombineAdjacentImages.Text = CoreLoc.Translated.CheckBoxCombineAdjacentImages;
			this.checkBoxFixStripedImageTransparency.Text = CoreLoc.Translated.CheckBoxStriped;
			this.checkBoxProcessWipeoutsTextmasksOLEObj.Text = CoreLoc.Translated.CheckBoxProcessWipeoutsTextmasksOLEObj;
			this.checkBoxRemoveSolidColorImages.Text = CoreLoc.Translated.CheckBoxRemoveSolidColorImages;
			this.checkBoxRemoveTextClipping.Text = CoreLoc.Translated.CheckBoxRemoveTextClipping;
			this.checkBoxSimplifyClippingPaths.Text = CoreLoc.Translated.CheckBoxSimplifyPaths;
			// Replacing by index keeps the five placeholder items in place, so positions 0 to 4
			// still line up with PdfVersionType values.
			this.comboBoxPDFVersion.Items[0] = CoreLoc.Translated.ComboBoxVersionItems;
			this.comboBoxPDFVersion.Items[1] = CoreLoc.Translated.ComboBoxVersionItems1;
			this.comboBoxPDFVersion.Items[2] = CoreLoc.Translated.ComboBoxVersionItems2;
			this.comboBoxPDFVersion.Items[3] = CoreLoc.Translated.ComboBoxVersionItems3;
			this.comboBoxPDFVersion.Items[4] = CoreLoc.Translated.ComboBoxVersionItems4;
			this.groupBoxPostProcess.Text= CoreLoc.Translated.GroupBoxPostProcess_BBPostProcessDialog;
			this.labelPDFVersion.Text = CoreLoc.Translated.LabelPDFVersion;
			this.buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
			this.buttonOK.Text = CoreLoc.Translated.M_oButtonOK;
		}

		/// <summary>
		/// Assigning SelectedIndex raises SelectedIndexChanged when the index changes. That handler
		/// writes the same value back to the field, so the round trip is harmless.
		/// </summary>
		public PdfVersionType PDFVersion
		{
			get
			{
				return this.m_ePDFVersion;
			}
			set
			{
				this.m_ePDFVersion = value;
				this.comboBoxPDFVersion.SelectedIndex = (int) this.m_ePDFVersion;
			}
		}
	
		public bool RemoveTextClipping
		{
			get
			{
				return this.m_bRemoveTextClipping;
			}
			set
			{
				this.m_bRemoveTextClipping = value;
				// Setting Checked raises CheckedChanged only on an actual change, and the handler
				// rewrites the same field, so setter and handler cannot loop.
				this.checkBoxRemoveTextClipping.Checked = this.m_bRemoveTextClipping;
			}
		}
		
		public bool SimplifyClippingPaths
		{
			get
			{
				return this.m_bSimplifyClippingPaths;
			}
			set
			{
				this.m_bSimplifyClippingPaths = value;
				this.checkBoxSimplifyClippingPaths.Checked = this.m_bSimplifyClippingPaths;
			}
		}
		
		public bool ProcessMasks
		{
			get
			{
				return this.m_bProcessMasks;
			}
			set
			{
				this.m_bProcessMasks = value;
				this.checkBoxProcessWipeoutsTextmasksOLEObj.Checked = this.m_bProcessMasks;
			}
		}
		
		public bool FixStripedImageTransparency
		{
			get
			{
				return this.m_bFixStripedImageTransparency;
			}
			set
			{
				this.m_bFixStripedImageTransparency = value;
				this.checkBoxFixStripedImageTransparency.Checked = this.m_bFixStripedImageTransparency;
			}
		}
		
		public bool CombineAdjacentImages
		{
			get
			{
				return this.m_bCombineAdjacentImages;
			}
			set
			{
				this.m_bCombineAdjacentImages = value;
				this.checkBoxCombineAdjacentImages.Checked = this.m_bCombineAdjacentImages;
			}
		}
		
		public bool OptimizeSolidColorImages
		{
			get
			{
				return this.m_bOptimizeSolidColorImages;
			}
			set
			{
				this.m_bOptimizeSolidColorImages = value;
				// This property is bound to checkBoxRemoveSolidColorImages; its setter and handler
				// must stay paired with that control.
				this.checkBoxRemoveSolidColorImages.Checked = this.m_bOptimizeSolidColorImages;
			}
		}

		private void comboBoxPDFVersion_SelectedIndexChanged( object sender, EventArgs e )
		{
			// If the selection is cleared, the index is -1, and the field receives
			// (PdfVersionType)-1.
			this.m_ePDFVersion = (PdfVersionType) this.comboBoxPDFVersion.SelectedIndex;
		}
		private void checkBoxRemoveTextClipping_CheckedChanged( object sender, EventArgs e )
		{
			this.m_bRemoveTextClipping = this.checkBoxRemoveTextClipping.Checked;
		}
		private void checkBoxProcessWipeoutsTextmasksOLEObj_CheckedChanged( object sender, EventArgs e )
		{
			this.m_bProcessMasks = this.checkBoxProcessWipeoutsTextmasksOLEObj.Checked;
		}
		/// <summary>
		/// This handler serves checkBoxFixStripedImageTransparency. It is wired by name in
		/// InitializeComponent, so renaming it means updating that wiring.
		/// </summary>
		private void checkBoxComineImageStripes_CheckedChanged( object sender, EventArgs e )
		{
			this.m_bFixStripedImageTransparency = this.checkBoxFixStripedImageTransparency.Checked;
		}
		private void checkBoxCombineAdjacentImages_CheckedChanged( object sender, EventArgs e )
		{
			this.m_bCombineAdjacentImages = this.checkBoxCombineAdjacentImages.Checked;
		}
		private void checkBoxRemoveSolidColorImages_CheckedChanged( object sender, EventArgs e )
		{
			this.m_bOptimizeSolidColorImages = this.checkBoxRemoveSolidColorImages.Checked;
		}
		private void checkBoxSimplifyClippingPaths_CheckedChanged( object sender, EventArgs e )
		{
			this.m_bSimplifyClippingPaths = this.checkBoxSimplifyClippingPaths.Checked;
		}

		/// <summary>
		/// Disposes the components container when one exists, then lets the base Form dispose its
		/// child controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Creates the controls, applies sizes and positions from the form's resources, and wires
		/// the change handlers. The combo box is a DropDownList, so only its five items can be
		/// chosen. Their placeholder strings are overwritten by LocalizeTextContent. SuspendLayout
		/// and ResumeLayout batch the layout work until every control has been added.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( BBPostProcessDialog ) );
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.groupBoxPostProcess = new System.Windows.Forms.GroupBox();
			this.checkBoxSimplifyClippingPaths = new System.Windows.Forms.CheckBox();
			this.checkBoxCombineAdjacentImages = new System.Windows.Forms.CheckBox();
			this.checkBoxRemoveSolidColorImages = new System.Windows.Forms.CheckBox();
			this.checkBoxFixStripedImageTransparency = new System.Windows.Forms.CheckBox();
			this.checkBoxProcessWipeoutsTextmasksOLEObj = new System.Windows.Forms.CheckBox();
			this.checkBoxRemoveTextClipping = new System.Windows.Forms.CheckBox();
			this.labelPDFVersion = new System.Windows.Forms.Label();
			this.comboBoxPDFVersion = new System.Windows.Forms.ComboBox();
			this.groupBoxPostProcess.SuspendLayout();
			this.SuspendLayout();
			resources.ApplyResources( this.buttonOK, "buttonOK" );
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			resources.ApplyResources( this.buttonCancel, "buttonCancel" );
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			resources.ApplyResources( this.groupBoxPostProcess, "groupBoxPostProcess" );
			this.groupBoxPostProcess.Controls.Add( this.checkBoxSimplifyClippingPaths );
			this.groupBoxPostProcess.Controls.Add( this.checkBoxCombineAdjacentImages );
			this.groupBoxPostProcess.Controls.Add( this.checkBoxRemoveSolidColorImages );
			this.groupBoxPostProcess.Controls.Add( this.checkBoxFixStripedImageTransparency );
			this.groupBoxPostProcess.Controls.Add( this.checkBoxProcessWipeoutsTextmasksOLEObj );
			this.groupBoxPostProcess.Controls.Add( this.checkBoxRemoveTextClipping );
			this.groupBoxPostProcess.Controls.Add( this.labelPDFVersion );
			this.groupBoxPostProcess.Controls.Add( this.comboBoxPDFVersion );
			this.groupBoxPostProcess.Name = "groupBoxPostProcess";
			this.groupBoxPostProcess.TabStop = false;
			resources.ApplyResources( this.checkBoxSimplifyClippingPaths, "checkBoxSimplifyClippingPaths" );
			this.checkBoxSimplifyClippingPaths.Name = "checkBoxSimplifyClippingPaths";
			this.checkBoxSimplifyClippingPaths.UseVisualStyleBackColor = true;
			this.checkBoxSimplifyClippingPaths.CheckedChanged += new System.EventHandler( this.checkBoxSimplifyClippingPaths_CheckedChanged );
			resources.ApplyResources( this.checkBoxCombineAdjacentImages, "checkBoxCombineAdjacentImages" );
			this.checkBoxCombineAdjacentImages.Name = "checkBoxCombineAdjacentImages";
			this.checkBoxCombineAdjacentImages.UseVisualStyleBackColor = true;
			this.checkBoxCombineAdjacentImages.CheckedChanged += new System.EventHandler( this.checkBoxCombineAdjacentImages_CheckedChanged );
			resources.ApplyResources( this.checkBoxRemoveSolidColorImages, "checkBoxRemoveSolidColorImages" );
			this.checkBoxRemoveSolidColorImages.Name = "checkBoxRemoveSolidColorImages";
			this.checkBoxRemoveSolidColorImages.UseVisualStyleBackColor = true;
			this.checkBoxRemoveSolidColorImages.CheckedChanged += new System.EventHandler( this.checkBoxRemoveSolidColorImages_CheckedChanged );
			resources.ApplyResources( this.checkBoxFixStripedImageTransparency, "checkBoxFixStripedImageTransparency" );
			this.checkBoxFixStripedImageTransparency.Name = "checkBoxFixStripedImageTransparency";
			this.checkBoxFixStripedImageTransparency.UseVisualStyleBackColor = true;
			this.checkBoxFixStripedImageTransparency.CheckedChanged += new System.EventHandler( this.checkBoxComineImageStripes_CheckedChanged );
			resources.ApplyResources( this.checkBoxProcessWipeoutsTextmasksOLEObj, "checkBoxProcessWipeoutsTextmasksOLEObj" );
			this.checkBoxProcessWipeoutsTextmasksOLEObj.Name = "checkBoxProcessWipeoutsTextmasksOLEObj";
			this.checkBoxProcessWipeoutsTextmasksOLEObj.UseVisualStyleBackColor = true;
			this.checkBoxProcessWipeoutsTextmasksOLEObj.CheckedChanged += new System.EventHandler( this.checkBoxProcessWipeoutsTextmasksOLEObj_CheckedChanged );
			resources.ApplyResources( this.checkBoxRemoveTextClipping, "checkBoxRemoveTextClipping" );
			this.checkBoxRemoveTextClipping.Name = "checkBoxRemoveTextClipping";
			this.checkBoxRemoveTextClipping.UseVisualStyleBackColor = true;
			this.checkBoxRemoveTextClipping.CheckedChanged += new System.EventHandler( this.checkBoxRemoveTextClipping_CheckedChanged );
			resources.ApplyResources( this.labelPDFVersion, "labelPDFVersion" );
			this.labelPDFVersion.Name = "labelPDFVersion";
			this.comboBoxPDFVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPDFVersion.FormattingEnabled = true;
			this.comboBoxPDFVersion.Items.AddRange( new object[] {
            "comboBoxPDFVersion.Items",
            "comboBoxPDFVersion.Items1",
            "comboBoxPDFVersion.Items2",
            "comboBoxPDFVersion.Items3",
            "comboBoxPDFVersion.Items4"} );
			resources.ApplyResources( this.comboBoxPDFVersion, "comboBoxPDFVersion" );
			this.comboBoxPDFVersion.Name = "comboBoxPDFVersion";
			this.comboBoxPDFVersion.SelectedIndexChanged += new System.EventHandler( this.comboBoxPDFVersion_SelectedIndexChanged );
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources( this, "$this" );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add( this.groupBoxPostProcess );
			this.Controls.Add( this.buttonCancel );
			this.Controls.Add( this.buttonOK );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BBPostProcessDialog";
			this.ShowInTaskbar = false;
			this.groupBoxPostProcess.ResumeLayout( false );
			this.groupBoxPostProcess.PerformLayout();
			this.ResumeLayout( false );
		}
	}
}
