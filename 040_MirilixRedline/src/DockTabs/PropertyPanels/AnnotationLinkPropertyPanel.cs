/*
 * Edits the link-specific properties of a hyperlink annotation. RefreshDisplay copies the active
 * hyperlink's border width, border style and click action into the controls while m_bLoading is
 * set. UpdateAnnotationData writes the visibility checkbox, thickness and style choice back to the
 * annotation, then passes the annotation on to the base class. Changes to the style combo and the
 * checkbox both go through UpdateAnnotation, while the two action buttons either replace the click
 * action inside a batch or run the current action.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.JavaScript;
using DradeZa.Util;
using Mirilix.Redline.Properties;

namespace Mirilix.Redline.DockTabs.PropertyPanels {

	/// <summary> Various link property options </summary>
	public class AnnotationLinkPropertyPanel : AnnotationPropertyPanel {

		private IContainer components;
		private ComboBox comboBoxLinkStyle;
		private GroupBox groupBoxAction;
		private Button buttonActionEdit;
		private Label labelActionDescriptionValue;
		private Label labelActionDescription;
		private Label labelActionTypeValue;
		private Label labelActionType;
		private CheckBox checkBoxLinkVisible;
		private Button buttonActionExecute;

		/// <summary> Constructor </summary>
		public AnnotationLinkPropertyPanel() {
			InitializeComponent();
			PanelCaption = Resources.Link;

			// Border thickness is limited to 1 through 12 on this panel, and RefreshDisplay passes
			// the loaded width through Clamp with this control.
			base.numericUpDownThickness.Minimum = 1;
			base.numericUpDownThickness.Maximum = 12;
		}

		/// <summary> The user has requested to dispose this dialog.  cleanup controls etc </summary>
		protected override void Dispose( bool disposing ) {

			if( disposing && ( components != null ) ) {
				components.Dispose();
			}

			base.Dispose( disposing );
		}

		private void InitializeComponent() {
			ComponentResourceManager resources = new ComponentResourceManager( typeof( AnnotationLinkPropertyPanel ) );
			this.comboBoxLinkStyle = new ComboBox();
			this.groupBoxAction = new GroupBox();
			this.buttonActionExecute = new Button();
			this.buttonActionEdit = new Button();
			this.labelActionDescriptionValue = new Label();
			this.labelActionDescription = new Label();
			this.labelActionTypeValue = new Label();
			this.labelActionType = new Label();
			this.checkBoxLinkVisible = new CheckBox();
			( (ISupportInitialize)this.numericUpDownThickness ).BeginInit();
			( (ISupportInitialize)this.numericUpDownOpacity ).BeginInit();
			this.panelMain.SuspendLayout();
			this.collapsePanelGeneral.SuspendLayout();
			this.collapsePanelAppearance.SuspendLayout();
			this.collapsePanelOptions.SuspendLayout();
			this.collapsePanelLayout.SuspendLayout();
			( (ISupportInitialize)this.numericUpDownRotation ).BeginInit();
			this.panelGeneralLower.SuspendLayout();
			this.groupBoxAction.SuspendLayout();
			this.SuspendLayout();
			// 
			// numericUpDownThickness
			// 
			resources.ApplyResources( this.numericUpDownThickness, "numericUpDownThickness" );
			// 
			// labelThickness
			// 
			resources.ApplyResources( this.labelThickness, "labelThickness" );
			// 
			// numericUpDownOpacity
			// 
			resources.ApplyResources( this.numericUpDownOpacity, "numericUpDownOpacity" );
			// 
			// labelOpacity
			// 
			resources.ApplyResources( this.labelOpacity, "labelOpacity" );
			// 
			// buttonFillColor
			// 
			resources.ApplyResources( this.buttonFillColor, "buttonFillColor" );
			// 
			// labelFillColor
			// 
			resources.ApplyResources( this.labelFillColor, "labelFillColor" );
			// 
			// comboBoxStyle
			// 
			resources.ApplyResources( this.comboBoxStyle, "comboBoxStyle" );
			// 
			// labelStyle
			// 
			resources.ApplyResources( this.labelStyle, "labelStyle" );
			// 
			// panelMain
			// 
			resources.ApplyResources( this.panelMain, "panelMain" );
			// 
			// collapsePanelAppearance
			// 
			this.collapsePanelAppearance.Controls.Add( this.comboBoxLinkStyle );
			this.collapsePanelAppearance.Controls.Add( this.checkBoxLinkVisible );
			this.collapsePanelAppearance.Controls.Add( this.groupBoxAction );
			resources.ApplyResources( this.collapsePanelAppearance, "collapsePanelAppearance" );
			this.collapsePanelAppearance.Controls.SetChildIndex( this.numericUpDownOpacity, 0 );
			this.collapsePanelAppearance.Controls.SetChildIndex( this.labelFillColor, 0 );
			this.collapsePanelAppearance.Controls.SetChildIndex( this.buttonFillColor, 0 );
			this.collapsePanelAppearance.Controls.SetChildIndex( this.comboBoxStyle, 0 );
			this.collapsePanelAppearance.Controls.SetChildIndex( this.labelThickness, 0 );
			this.collapsePanelAppearance.Controls.SetChildIndex( this.labelOpacity, 0 );
			this.collapsePanelAppearance.Controls.SetChildIndex( this.groupBoxAction, 0 );
			this.collapsePanelAppearance.Controls.SetChildIndex( this.checkBoxLinkVisible, 0 );
			this.collapsePanelAppearance.Controls.SetChildIndex( this.labelStyle, 0 );
			this.collapsePanelAppearance.Controls.SetChildIndex( this.comboBoxLinkStyle, 0 );
			this.collapsePanelAppearance.Controls.SetChildIndex( this.numericUpDownThickness, 0 );
			this.collapsePanelAppearance.Controls.SetChildIndex( this.buttonColor, 0 );
			this.collapsePanelAppearance.Controls.SetChildIndex( this.labelColor, 0 );
			// 
			// collapsePanelOptions
			// 
			resources.ApplyResources( this.collapsePanelOptions, "collapsePanelOptions" );
			// 
			// collapsePanelLayout
			// 
			resources.ApplyResources( this.collapsePanelLayout, "collapsePanelLayout" );
			// 
			// labelRotation
			// 
			resources.ApplyResources( this.labelRotation, "labelRotation" );
			// 
			// numericUpDownRotation
			// 
			resources.ApplyResources( this.numericUpDownRotation, "numericUpDownRotation" );
			// 
			// comboBoxLinkStyle
			// 
			this.comboBoxLinkStyle.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxLinkStyle.FormattingEnabled = true;
			this.comboBoxLinkStyle.Items.AddRange( new object[] {
				resources.GetString( "comboBoxLinkStyle.Items" ),
				resources.GetString( "comboBoxLinkStyle.Items1" ),
				resources.GetString( "comboBoxLinkStyle.Items2" ) } );
			resources.ApplyResources( this.comboBoxLinkStyle, "comboBoxLinkStyle" );
			this.comboBoxLinkStyle.Name = "comboBoxLinkStyle";
			this.comboBoxLinkStyle.SelectedIndexChanged += new EventHandler( this.comboBoxLinkStyle_SelectedIndexChanged );
			// 
			// groupBoxAction
			// 
			resources.ApplyResources( this.groupBoxAction, "groupBoxAction" );
			this.groupBoxAction.Controls.Add( this.buttonActionExecute );
			this.groupBoxAction.Controls.Add( this.buttonActionEdit );
			this.groupBoxAction.Controls.Add( this.labelActionDescriptionValue );
			this.groupBoxAction.Controls.Add( this.labelActionDescription );
			this.groupBoxAction.Controls.Add( this.labelActionTypeValue );
			this.groupBoxAction.Controls.Add( this.labelActionType );
			this.groupBoxAction.Name = "groupBoxAction";
			this.groupBoxAction.TabStop = false;
			// 
			// buttonActionExecute
			// 
			resources.ApplyResources( this.buttonActionExecute, "buttonActionExecute" );
			this.buttonActionExecute.Name = "buttonActionExecute";
			this.buttonActionExecute.UseVisualStyleBackColor = true;
			this.buttonActionExecute.Click += new EventHandler( this.buttonActionExecute_Click );
			// 
			// buttonActionEdit
			// 
			resources.ApplyResources( this.buttonActionEdit, "buttonActionEdit" );
			this.buttonActionEdit.Name = "buttonActionEdit";
			this.buttonActionEdit.UseVisualStyleBackColor = true;
			this.buttonActionEdit.Click += new EventHandler( this.buttonActionEdit_Click );
			// 
			// labelActionDescriptionValue
			// 
			resources.ApplyResources( this.labelActionDescriptionValue, "labelActionDescriptionValue" );
			this.labelActionDescriptionValue.AutoEllipsis = true;
			this.labelActionDescriptionValue.Name = "labelActionDescriptionValue";
			// 
			// labelActionDescription
			// 
			resources.ApplyResources( this.labelActionDescription, "labelActionDescription" );
			this.labelActionDescription.Name = "labelActionDescription";
			// 
			// labelActionTypeValue
			// 
			resources.ApplyResources( this.labelActionTypeValue, "labelActionTypeValue" );
			this.labelActionTypeValue.AutoEllipsis = true;
			this.labelActionTypeValue.Name = "labelActionTypeValue";
			// 
			// labelActionType
			// 
			resources.ApplyResources( this.labelActionType, "labelActionType" );
			this.labelActionType.Name = "labelActionType";
			// 
			// checkBoxLinkVisible
			// 
			resources.ApplyResources( this.checkBoxLinkVisible, "checkBoxLinkVisible" );
			this.checkBoxLinkVisible.Name = "checkBoxLinkVisible";
			this.checkBoxLinkVisible.UseVisualStyleBackColor = true;
			this.checkBoxLinkVisible.CheckedChanged += new EventHandler( this.checkBoxLinkVisible_CheckedChanged );
			// 
			// AnnotationLinkPropertyPanel
			// 
			resources.ApplyResources( this, "$this" );
			this.Name = "AnnotationLinkPropertyPanel";
			( (ISupportInitialize)this.numericUpDownThickness ).EndInit();
			( (ISupportInitialize)this.numericUpDownOpacity ).EndInit();
			this.panelMain.ResumeLayout( false );
			this.collapsePanelGeneral.ResumeLayout( false );
			this.collapsePanelGeneral.PerformLayout();
			this.collapsePanelAppearance.ResumeLayout( false );
			this.collapsePanelAppearance.PerformLayout();
			this.collapsePanelOptions.ResumeLayout( false );
			this.collapsePanelLayout.ResumeLayout( false );
			this.collapsePanelLayout.PerformLayout();
			( (ISupportInitialize)this.numericUpDownRotation ).EndInit();
			this.panelGeneralLower.ResumeLayout( false );
			this.panelGeneralLower.PerformLayout();
			this.groupBoxAction.ResumeLayout( false );
			this.ResumeLayout( false );
		}

		/// <summary> Builds the list of controls that are located on the right. </summary>
		/// <param name="pRightControls"> A list of controls </param>
		protected override void BuildRightControls( List<Control> pRightControls ) {

			base.BuildRightControls( pRightControls );
			pRightControls.Add( this.comboBoxLinkStyle );
			pRightControls.Add( this.checkBoxLinkVisible );

		}

		/// <summary> Indicates that this panel supports options (ie. left and right alignment) </summary>
		protected override bool SupportOptions {
			get {
				return false;
			}
		}

		/// <summary> Indicates that this panel supports line styles </summary>
		protected override bool StyleHandled {
			get {
				return true;
			}
		}

		/// <summary> Refresh the display to show the properties of the selected annotation </summary>
		public override void RefreshDisplay() {

			try {

				// The flag stays set for the whole refresh, including the base call, and the
				// finally block clears it even if a step throws.
				m_bLoading = true;

				RefreshEnabled();

				// Do not allow replies
				linkLabelReplies.Enabled = false;

				AnnotationHyperlink oHyperlink = ActiveAnnotation as AnnotationHyperlink;

				if( oHyperlink != null ) {

					// The layout section is shown only for hyperlinks with no quad points.
					collapsePanelLayout.Visible = ( oHyperlink.QuadPoints.Count == 0 );

					float fBorderWidth = oHyperlink.BorderWidth;

					// A border width of exactly zero means the link is invisible; the thickness
					// box then shows 1, so checking the box again starts from a value inside its
					// range.
					bool bBorderVisible = ( fBorderWidth != 0 );
					checkBoxLinkVisible.Checked = bBorderVisible;

					if( bBorderVisible ) {
						numericUpDownThickness.Value = Clamp( numericUpDownThickness, (decimal)fBorderWidth );
					} else {
						numericUpDownThickness.Value = (decimal)1f;
					}

					// Color, thickness and style are editable only when the border is visible and
					// the annotation is neither locked nor read-only.
					labelColor.Enabled = buttonColor.Enabled = bBorderVisible && !oHyperlink.Locked && !oHyperlink.ReadOnly;
					labelThickness.Enabled = numericUpDownThickness.Enabled = bBorderVisible && !oHyperlink.Locked && !oHyperlink.ReadOnly;
					labelStyle.Enabled = comboBoxLinkStyle.Enabled = bBorderVisible && !oHyperlink.Locked && !oHyperlink.ReadOnly;

					// Indexes 0, 1 and 2 must match both the order of the combo items and the
					// switch in UpdateAnnotationData; any other border style clears the selection.
					switch( oHyperlink.BorderStyle ) {

						case Annotation.BorderStyleEnu.Solid:
							comboBoxLinkStyle.SelectedIndex = 0;
							break;

						case Annotation.BorderStyleEnu.Dashed:
							comboBoxLinkStyle.SelectedIndex = 1;
							break;

						case Annotation.BorderStyleEnu.Underline:
							comboBoxLinkStyle.SelectedIndex = 2;
							break;

						default:
							comboBoxLinkStyle.SelectedIndex = -1;
							break;
					}

					// update the action controls
					AAction oAction = oHyperlink.ActionClick;

					if( oAction != null ) {
						labelActionTypeValue.Text = oAction.TextType;
						labelActionDescriptionValue.Text = oAction.TextDescription;
					} else {
						// With no click action, the type shows the "No" resource and the
						// description is blank.
						labelActionTypeValue.Text = Resources.No;
						labelActionDescriptionValue.Text = "";
					}

				}

				base.RefreshDisplay();

			} finally {
				m_bLoading = false;
			}
		}

		/// <summary> Update the data of the actual annotation we are using </summary>
		/// <param name="pAnn"> Annotation to update the color info in </param>
		protected override void UpdateAnnotationData( Annotation pAnn ) {

			AnnotationHyperlink oAnn = pAnn as AnnotationHyperlink;

			if( oAnn != null ) {

				bool bBorderVisible = checkBoxLinkVisible.Checked;

				if( bBorderVisible ) {
					oAnn.BorderWidth = (float)decimal.ToDouble( numericUpDownThickness.Value );
				} else {
					// Unchecking the box stores width 0, which RefreshDisplay reads back as an
					// invisible border.
					oAnn.BorderWidth = 0;
				}

				int nSelectedIndex = comboBoxLinkStyle.SelectedIndex;

				// Index -1 matches no case, so the border style is left as it was; choosing Dashed
				// also sets a one-entry dash pattern of 3.
				switch( nSelectedIndex ) {

					case 0:
						oAnn.BorderStyle = Annotation.BorderStyleEnu.Solid;
						break;

					case 1:
						oAnn.BorderStyle = Annotation.BorderStyleEnu.Dashed;
						oAnn.BorderPattern = new float[] { 3 };
						break;

					case 2:
						oAnn.BorderStyle = Annotation.BorderStyleEnu.Underline;
						break;

				}

				// Update the rest of the base data
				base.UpdateAnnotationData( pAnn );
			}
		}

		private void comboBoxLinkStyle_SelectedIndexChanged( object sender, EventArgs e ) {
			UpdateAnnotation();
		}

		private void checkBoxLinkVisible_CheckedChanged( object sender, EventArgs e ) {
			UpdateAnnotation();
		}

		private void buttonActionEdit_Click( object sender, EventArgs e ) {

			AnnotationHyperlink oHyper = ActiveAnnotation as AnnotationHyperlink;

			if( oHyper != null ) {

				AAction oAction = null;

				// BEGIN transactability....
				try {

					// The batch opens before the action dialog; the finally block ends it only
					// when a new action was returned and cancels it otherwise, including on an
					// exception.
					m_oRedline.BatchAnnotationManager.Begin( oHyper.Document, Resources.T_CHANGE_ACTION, null );
					m_oRedline.ActiveDocumentContext.SelectAnnotations( null );

					// Get the old action
					AAction oOldAction = oHyper.ActionClick;
					oAction = Mirilix.Windows.Dialogs.Actions.ActionsViewModel.GetAction( oHyper.Document, oOldAction, m_oRedline );

					if( oAction == null ) {
						// Returning here still runs the finally block, so a cancelled dialog
						// cancels the batch.
						return;
					}

					// Edit is called before the action is replaced and Rebuild after it.
					oHyper.Edit();
					oHyper.ActionClick = oAction;
					oHyper.Rebuild();

				} finally {

					if( oAction != null ) {
						m_oRedline.BatchAnnotationManager.End( oHyper.Document );
					} else {
						m_oRedline.BatchAnnotationManager.Cancel( oHyper.Document );
					}
				}

				// the interaction mode could have been changed in DialogActions, chage it back
				if( m_oRedline.InputManager.CurrentInteraction.Key != "AddLink" ) {
					// After the dialog, the AddLink interaction is selected again if a different
					// one is now current.
					m_oRedline.InputManager.SetCurrentInteraction( "AddLink" );
				}

				RefreshDisplay();
			}
		}

		private void buttonActionExecute_Click( object sender, EventArgs e ) {

			AnnotationHyperlink oHyper = ActiveAnnotation as AnnotationHyperlink;

			if( oHyper != null ) {

				AAction oAction = oHyper.ActionClick;

				if( oAction != null ) {
					// The action runs with no JavaScript event attached; nothing happens when the
					// link has no click action.
					m_oRedline.DoAction( oAction, (JavaScriptEvent)null, false );
				}

			}

		}

	}

}
