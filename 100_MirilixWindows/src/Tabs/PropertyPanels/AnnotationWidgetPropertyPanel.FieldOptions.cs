/*
 * Partial class of the widget property panel that ties its font, label, text-field, check-box,
 * radio-button and action controls to the form widget held in ActiveAnnotation. Each handler casts
 * ActiveAnnotation to AnnotationWidget, and usually its FormField to a more specific field type,
 * and returns quietly when either does not fit. It then writes the control's value into the widget
 * or field and calls UpdateAnnotation or UpdateAnnotation2. The Refresh methods go the other way,
 * filling controls from the field. Edits that change field data run inside a
 * BatchAnnotationManager Begin/End pair on the widget's document, so each becomes one named
 * transaction. The m_bLoading flag, set while controls are being filled, makes several handlers
 * skip their write-back.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Text;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.Actions;
using Mirilix.Types.Core.Enums;

using Mirilix.Windows.UI;
using Mirilix.Windows.UI.WinForms;
using Mirilix.Windows.View;
using Mirilix.Windows.Dialogs.Actions;
using Mirilix.Windows.DMS;
using Mirilix.Windows.UI.WinForms.Controls;

namespace Mirilix.Windows.Tabs.PropertyPanels
{
    using AnnotationPropertyPanel = Mirilix.Redline.DockTabs.PropertyPanels.AnnotationPropertyPanel;
    using Redline = Mirilix.Framework.Redline;
    /// <summary>
    /// This class exposes properties and actions available for Annotation Widgets
    /// </summary>
    public partial class AnnotationWidgetPropertyPanel : AnnotationPropertyPanel
    {
        #region Class Methods

        /// <summary>
        /// Toggles bold on the button only; nothing here writes the font directly, so
        /// UpdateAnnotation must run after the Checked change. A widget without a FontItem leaves
        /// the button untouched.
        /// </summary>
        private void toolStripButtonFontBold_Click(object sender, EventArgs e)
        {
            AnnotationWidget wgt = this.ActiveAnnotation as AnnotationWidget;
            if ((wgt == null) || (wgt.FontItem == null))
            {
                return;
            }

            this.toolStripButtonFontBold.Checked = !this.toolStripButtonFontBold.Checked;

            UpdateAnnotation();
        }

        /// <summary>
        /// Same pattern as bold: flips the italic button's Checked state, but only when the widget
        /// has a FontItem, then calls UpdateAnnotation.
        /// </summary>
        private void toolStripButtonFontItalic_Click(object sender, EventArgs e)
        {
            AnnotationWidget wgt = this.ActiveAnnotation as AnnotationWidget;
            if ((wgt == null) || (wgt.FontItem == null))
            {
                return;
            }

            this.toolStripButtonFontItalic.Checked = !this.toolStripButtonFontItalic.Checked;

            UpdateAnnotation();
        }

        /// <summary>
        /// Pushes the label text into the annotation when the box loses focus, calling
        /// UpdateAnnotation with false.
        /// </summary>
        private void textBoxLabelButton_Leave(object sender, EventArgs e)
        {
            UpdateAnnotation(false);
        }

        private void textBoxLabelButton_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Rebuilds the state list whenever the behavior changes. Index 1 offers three states
        /// (stateList entries 0, 1 and 2); any other index keeps only the normal state and drops
        /// the rollover and down captions from the widget. After UpdateAnnotation, the normal state
        /// is reselected.
        /// </summary>
        private void comboBoxBehavior_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            // Reset the list of state items           
            this.comboBoxState.Items.Clear();

            // Always include the "normal" state
            this.comboBoxState.Items.Add(this.stateList[0]);

            // Example: choosing behavior index 1 leaves comboBoxState with three items; choosing
            // index 0 or 2 leaves one.
            if (comboBox.SelectedIndex == 1)
            {
                this.comboBoxState.Items.Add(this.stateList[1]);
                this.comboBoxState.Items.Add(this.stateList[2]);
            }
            else // Clear out all of the captions except normal
            {
                AnnotationWidget wgt = this.ActiveAnnotation as AnnotationWidget;
                wgt.CaptionRollover = null;
                wgt.CaptionDown = null;
            }

            UpdateAnnotation();

            this.comboBoxState.SelectedIndex = 0;
        }

        /// <summary>
        /// Shows the caption of the chosen state in the label box: 0 is CaptionNormal, 1 is
        /// CaptionDown, 2 is CaptionRollover. Any other index, including -1 when nothing is
        /// selected, leaves the text as it is.
        /// </summary>
        private void listBoxState_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListBox list = (ListBox)sender;

            AnnotationWidget wgt = this.ActiveAnnotation as AnnotationWidget;

            switch (list.SelectedIndex)
            {
                case 0:
                    this.textBoxLabelButton.Text = wgt.CaptionNormal;
                    break;
                case 1:
                    this.textBoxLabelButton.Text = wgt.CaptionDown;
                    break;
                case 2:
                    this.textBoxLabelButton.Text = wgt.CaptionRollover;
                    break;
            }
        }

        /// <summary>
        /// Passes the current text and the key to the application's shared number-entry filter,
        /// which decides whether the typed character is taken.
        /// </summary>
        private void comboBoxFontSize_KeyPress(object sender, KeyPressEventArgs e)
        {
            Revu.Application.ProcessComboBoxNumberEntryKeyPress(this.comboBoxFontSize.Text, e);
        }

        /// <summary>
        /// Typed sizes are applied only on Return; picking from the list goes through
        /// SelectedIndexChanged instead.
        /// </summary>
        private void comboBoxFontSize_KeyUp(object sender, KeyEventArgs e)
        {
            // only try to set the value when they press the enter key. SelectedValueChanged updates the value when they change the selection
            if (e.KeyCode == Keys.Return)
            {
                float fontSize;
                // Text that does not parse as a float is ignored, so the widget keeps its old
                // size.
                if (!float.TryParse(this.comboBoxFontSize.Text, out fontSize))
                {
                    return;
                }
                // The parsed size is passed through RichTextHelper.GetValidFontSize before use, so
                // the widget gets the helper's valid size rather than the raw typed number.
                fontSize = RichTextHelper.GetValidFontSize(fontSize);

                AnnotationWidget wgt = this.ActiveAnnotation as AnnotationWidget;

                if ((wgt == null) || (wgt.FontItem == null))
                {
                    return;
                }
                 wgt.SetFontSizeRaw(fontSize, false);
                UpdateAnnotation();
            }
        }

        /// <summary>
        /// Applies a size picked from the list, skipped while the panel is loading values.
        /// </summary>
        private void comboBoxFontSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.m_bLoading)
            {
                return;
            }

            // pull out 'Auto' (.Net equivilent: Inherit)
            float fontSize = 0;
            // The localized Auto entry is sent as size 0; every other entry is parsed as a number.
            // SetFontSizeRaw gets true here but false on the Return path.
            if (this.comboBoxFontSize.Text != CoreLoc.Translated.StrAuto)
            {
                fontSize = float.Parse(this.comboBoxFontSize.Text);
            }

            AnnotationWidget wgt = this.ActiveAnnotation as AnnotationWidget;

            if ((wgt == null) || (wgt.FontItem == null))
            {
                return;
            }
            wgt.SetFontSizeRaw(fontSize, true);
            UpdateAnnotation();
        }

        /// <summary>
        /// Writes the alignment only for text fields, skipped while loading. The combo index is
        /// cast through byte to HorizontalAlignmentEnum, so the item order must follow the enum's
        /// values; RefreshTextFieldOptions casts back the same way.
        /// </summary>
        private void comboBoxTextFieldAlignment_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            AnnotationWidget wgt = this.ActiveAnnotation as AnnotationWidget;
            if (wgt == null)
            {
                return;
            }

            AcroFormFieldText formField = wgt.FormField as AcroFormFieldText;

            if (formField == null)
            {
                return;
            }

            formField.Justification =
            (HorizontalAlignmentEnum)(byte)this.comboBoxTextFieldAlignment.SelectedIndex;

            UpdateAnnotation();
        }

        /// <summary>
        /// Fills the alignment combo from a text field's Justification; other field types leave the
        /// combo unchanged.
        /// </summary>
        protected void RefreshTextFieldOptions()
        {
            AnnotationWidget wgt = this.ActiveAnnotation as AnnotationWidget;
            if ((wgt == null) || (wgt.FormField == null))
            {
                return;
            }

            AcroFormFieldText formField = wgt.FormField as AcroFormFieldText;
            if (formField == null)
            {
                return;
            }

            this.comboBoxTextFieldAlignment.SelectedIndex = (int)formField.Justification;
        }

        /// <summary>
        /// Fills the radio-button controls from the field: checked by default, in unison, the
        /// choice text and the style. Fields that are not radio buttons are skipped, leaving the
        /// controls as they were.
        /// </summary>
        protected void RefreshRadioButtonOptions()
        {
            AnnotationWidget wgt = this.ActiveAnnotation as AnnotationWidget;
            if ((wgt == null) || (wgt.FormField == null))
            {
                return;
            }

            AcroFormFieldButtonCheckBox formField = wgt.FormField as AcroFormFieldButtonCheckBox;
            if ((formField == null) || (formField.Radio == false))
            {
                return;
            }

            this.checkBoxRadioButtonCheckedByDefault.Checked = formField.DefaultChecked;
            this.checkBoxRadioButtonInUnison.Checked = formField.RadiosInUnison;

            // With an option list, the widget's ON appearance state name is parsed as an index
            // into it, and a failed parse gives 0. For example, ON state "2" shows Options[2], and
            // a name such as "Yes" shows Options[0]. Without options the export value is shown.
            if ((formField.Options != null) && (formField.Options.Count > 0))
            {
                int optionToSet = 0;
                int.TryParse(formField.Widget.GetASONValue(), out optionToSet);
                this.textBoxRadioButtonChoice.Text = formField.Options[optionToSet];
            }
            else
            {
                this.textBoxRadioButtonChoice.Text = formField.Widget.ExportValue;
            }

            int styleToSet = 0;

            // Maps the field style to the combo index used by
            // comboBoxRadioButtonStyle_SelectedIndexChanged: Cross 1, Check 2, Circle 3, Square 4,
            // Diamond 5, and anything else 0, which writes back as Star. A round trip such as
            // Circle → 3 → Circle keeps the style.
            switch (formField.Style)
            {
                case (AcroFormFieldButtonCheckBox.CheckStyleEnum.Check):
                    styleToSet = 2;
                    break;
                case (AcroFormFieldButtonCheckBox.CheckStyleEnum.Circle):
                    styleToSet = 3;
                    break;
                case (AcroFormFieldButtonCheckBox.CheckStyleEnum.Cross):
                    styleToSet = 1;
                    break;
                case (AcroFormFieldButtonCheckBox.CheckStyleEnum.Diamond):
                    styleToSet = 5;
                    break;
                case (AcroFormFieldButtonCheckBox.CheckStyleEnum.Square):
                    styleToSet = 4;
                    break;
                default:
                    styleToSet = 0;
                    break;
            }

            this.comboBoxRadioButtonStyle.SelectedIndex = styleToSet;
        }

        /// <summary>
        /// Check-box version of the refresh: reads checked by default, the export value and the
        /// style, and skips radio buttons.
        /// </summary>
        protected void RefreshCheckBoxOptions()
        {
            AnnotationWidget wgt = this.ActiveAnnotation as AnnotationWidget;
            if ((wgt == null) || (wgt.FormField == null))
            {
                return;
            }

            AcroFormFieldButtonCheckBox formField = wgt.FormField as AcroFormFieldButtonCheckBox;
            if ((formField == null) || (formField.Radio == true))
            {
                return;
            }

            this.checkBoxCheckBoxCheckedByDefault.Checked = formField.DefaultChecked;

            this.textBoxCheckBoxExportValue.Text = formField.Widget.ExportValue;

            int styleToSet = 0;

            // Same style-to-index table as the radio refresh; it must stay in step with
            // comboBoxCheckBoxStyle_SelectedIndexChanged.
            switch (formField.Style)
            {
                case (AcroFormFieldButtonCheckBox.CheckStyleEnum.Check):
                    styleToSet = 2;
                    break;
                case (AcroFormFieldButtonCheckBox.CheckStyleEnum.Circle):
                    styleToSet = 3;
                    break;
                case (AcroFormFieldButtonCheckBox.CheckStyleEnum.Cross):
                    styleToSet = 1;
                    break;
                case (AcroFormFieldButtonCheckBox.CheckStyleEnum.Diamond):
                    styleToSet = 5;
                    break;
                case (AcroFormFieldButtonCheckBox.CheckStyleEnum.Square):
                    styleToSet = 4;
                    break;
                default:
                    styleToSet = 0;
                    break;
            }

            this.comboBoxCheckBoxStyle.SelectedIndex = styleToSet;
        }

        /// <summary>
        /// Writes the chosen check-box style back to the field. Indexes 0 to 5 follow the refresh
        /// table, and anything else, such as -1, falls back to Star. Unlike most handlers it does
        /// not test m_bLoading, so setting SelectedIndex during a refresh also runs this.
        /// </summary>
        private void comboBoxCheckBoxStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            AnnotationWidget wgt = this.ActiveAnnotation as AnnotationWidget;
            if ((wgt == null) || (wgt.FormField == null))
            {
                return;
            }

            AcroFormFieldButtonCheckBox formField = wgt.FormField as AcroFormFieldButtonCheckBox;
            if ((formField == null) || (formField.Radio == true))
            {
                return;
            }
            switch (this.comboBoxCheckBoxStyle.SelectedIndex)
            {
                case 0:
                    formField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Star;
                    break;
                case 1:
                    formField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Cross;
                    break;
                case 2:
                    formField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Check;
                    break;
                case 3:
                    formField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Circle;
                    break;
                case 4:
                    formField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Square;
                    break;
                case 5:
                    formField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Diamond;
                    break;
                default:
                    formField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Star;
                    break;
            }

            this.UpdateAnnotation();
        }

        private void checkBoxCheckBoxCheckedByDefault_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Renames the check box's ON state to the export value typed by the user, as one
        /// transaction. An empty value is refused: an error is shown and the box shows the widget's
        /// export value again.
        /// </summary>
        protected void UpdateCheckBoxExportValue()
        {
            AnnotationWidget wgt = this.ActiveAnnotation as AnnotationWidget;

            if ((wgt == null) || (wgt.FormField == null))
            {
                return;
            }

            AcroFormFieldButtonCheckBox formField = wgt.FormField as AcroFormFieldButtonCheckBox;
            if ((formField == null) || (formField.Radio == true))
            {
                return;
            }

            // The transaction is opened before validation, so the empty-value return still closes
            // it through the finally block.
            DocumentContext docCtx = Redline.Core.ActiveDocumentCanvas.DocumentContext;
            Document doc = wgt.Document;
            Redline.Core.BatchAnnotationManager.Begin(doc, 
                                                      CoreLoc.Translated.StrTransactionChangeCheckBoxExportValue, 
                                                      docCtx.GetPagePosition());
            try
            {
                // do a little error checking
                if (String.IsNullOrEmpty(this.textBoxCheckBoxExportValue.Text))
                {
                    _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrExportValueCannotBeEmpty);
                    this.textBoxCheckBoxExportValue.Text = formField.Widget.ExportValue;
                    return;
                }
                
                // cache some variables for later
                bool on = formField.Checked;
                // Both flags are read before SetASOnValue, so the steps below act on the field's
                // state as it was before the rename.
                bool defChecked = formField.DefaultChecked;
                
                // First check for on keys because if this fails we don't want to do anything
                formField.SetASOnValue(this.textBoxCheckBoxExportValue.Text);
                
                // A field that is checked by default also gets the new name as its default value,
                // so the default keeps pointing at the renamed ON state.
                if (defChecked)
                {
                    // We have to also change the default value for the formField too
                    formField.DefaultValue = this.textBoxCheckBoxExportValue.Text;
                }
                
                // A field that was on is set checked again, so it ends on the renamed state.
                if (on)
                {
                    // this should rebuild the widget and select the right on key
                    formField.Checked = true;
                }
                UpdateAnnotation2();
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(doc);
            }
        }
        
        /// <summary>
        /// Export-value edits are committed only when the box loses focus; the TextChanged handler
        /// does nothing.
        /// </summary>
        private void textBoxCheckBoxExportValue_Leave(object sender, EventArgs e)
        {
            UpdateCheckBoxExportValue();
        }

        private void textBoxCheckBoxExportValue_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Radio-button twin of the check-box style handler, using the same index-to-style table,
        /// with Star for 0 and any index outside 0 to 5.
        /// </summary>
        private void comboBoxRadioButtonStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            AnnotationWidget wgt = this.ActiveAnnotation as AnnotationWidget;

            // If the wgt or the formField is null, we can't do anything
            if ((wgt == null) || (wgt.FormField == null))
            {
                return;
            }

            AcroFormFieldButtonCheckBox formField = wgt.FormField as AcroFormFieldButtonCheckBox;

            // We also can't do anything if the formField is null of if it is not a radio button
            if ((formField == null) || (formField.Radio == false))
            {
                return;
            }

            switch (this.comboBoxRadioButtonStyle.SelectedIndex)
            {
                case 0:
                    formField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Star;
                    break;
                case 1:
                    formField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Cross;
                    break;
                case 2:
                    formField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Check;
                    break;
                case 3:
                    formField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Circle;
                    break;
                case 4:
                    formField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Square;
                    break;
                case 5:
                    formField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Diamond;
                    break;
                default:
                    formField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Star;
                    break;
            }
            this.UpdateAnnotation();
        }

        /// <summary>
        /// Commits the radio choice on leaving the box, skipped while loading.
        /// ExecuteAnnotationUpdate is turned on around the update unless the document is temporary,
        /// and the finally block turns it off again even if the update throws.
        /// </summary>
        private void textBoxRadioButtonChoice_Leave(object sender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            try
            {
                if (!this.ActiveAnnotation.Document.IsTemp)
                {
                    this.ActiveAnnotation.ExecuteAnnotationUpdate = true;
                }
                UpdateRadioButtonChoice();
            }
            finally
            {
                this.ActiveAnnotation.ExecuteAnnotationUpdate = false;
            }
        }

        /// <summary>
        /// Gives the selected radio button the choice pValue, as an edit of the choice box does.
        /// </summary>
        public void SetChoiceValue(string pValue)
        {
            // Fills the box and then calls the Leave handler directly, so a value set from code
            // follows the same path as a user edit, including the m_bLoading check.
            this.textBoxRadioButtonChoice.Text = pValue;
            textBoxRadioButtonChoice_Leave(this.textBoxRadioButtonChoice, EventArgs.Empty);
        }

        /// <summary>
        /// Shows pName in the name box and, when the selected widget's field has another name, gives
        /// the field that name (it moves into the field group of that name) in one undo step. A
        /// name the form refuses is reported and the box shows the field's name again. The
        /// calculation scripts are left as they are (RenameFieldInScripts carries a name into them).
        /// </summary>
        public void SetTextBoxNameValue(string pName)
        {
            this.textBoxName.Text = pName;

            AnnotationWidget wgt = this.ActiveAnnotation as AnnotationWidget;
            // The name box is updated before this check, so it shows pName even when nothing is
            // renamed: while loading, with no widget or field, or when the full name already
            // matches.
            if (m_bLoading || wgt == null || wgt.FormField == null || wgt.FormField.NameFull == pName)
            {
                return;
            }

            Document doc = wgt.Document;
            DocumentContext docCtx = Redline.Core.ActiveDocumentCanvas.DocumentContext;
            Redline.Core.BatchAnnotationManager.Begin(doc, Mirilix.Core.Localization.Properties.Resources.strRename, docCtx.GetPagePosition());
            try
            {
                int widgetCount;
                // MoveFieldToGroup reports failure by returning false; the box then shows the
                // field's current full name again.
                if (!wgt.FormField.MoveFieldToGroup(doc.DocCatalog.AcroForm, pName, out widgetCount))
                {
                    _messageManager.DoErrorMessage(Mirilix.Core.Localization.Properties.Resources.ErrStrCannotRenameField);
                    this.textBoxName.Text = wgt.FormField.NameFull;
                }
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(doc);
            }
        }

        /// <summary>
        /// Renames the radio widget's ON state to the typed choice inside one transaction. When the
        /// field has a check-box parent and radios in unison is on, it also takes over the parent's
        /// value.
        /// </summary>
        protected void UpdateRadioButtonChoice()
        {
            AnnotationWidget wgt = this.ActiveAnnotation as AnnotationWidget;
            if ((wgt == null) || (wgt.FormField == null))
            {
                return;
            }

            AcroFormFieldButtonCheckBox formField = wgt.FormField as AcroFormFieldButtonCheckBox;

            if ((formField == null) || (formField.Radio == false))
            {
                return;
            }

            DocumentContext docCtx = Redline.Core.ActiveDocumentCanvas.DocumentContext;
            Document doc = wgt.Document;
            Redline.Core.BatchAnnotationManager.Begin(doc, 
                                                      CoreLoc.Translated.StrTransactionUpdateRadioButtonChoice, 
                                                      docCtx.GetPagePosition());
            try
            {
                // An empty choice is refused. The text box is then refilled from the option list
                // by parsing the ON state name as an index, which becomes 0 when parsing fails, or
                // from the export value itself.
                if (String.IsNullOrEmpty(this.textBoxRadioButtonChoice.Text))
                {
                    _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrChoiceCannotBeEmpty);

                    // reset the value

                    if ((formField.Options != null) && (formField.Options.Count > 0))
                    {
                        int optionToSet = 0;
                        int.TryParse(formField.Widget.GetASONValue(), out optionToSet);
                        this.textBoxRadioButtonChoice.Text = formField.Options[optionToSet];
                    }
                    else
                    {
                        this.textBoxRadioButtonChoice.Text = formField.Widget.ExportValue;
                    }

                    return;
                }

                // The ON state name becomes the typed text, so with options the stored name is the
                // text itself rather than an option index.
                formField.SetASOnValue(this.textBoxRadioButtonChoice.Text);

                if ((formField.Parent is AcroFormFieldButtonCheckBox) && (formField.RadiosInUnison == true))
                {
                    // Take over the value of the parent check box
                    formField.Value = (formField.Parent as AcroFormFieldButtonCheckBox).Value;
                }
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(doc);
            }    

            // The annotation update runs after the transaction has ended, and m_bLoading is
            // cleared afterward even if the update throws.
            try
            {
                UpdateAnnotation(false);
            }
            finally
            {
                m_bLoading = false;
            }
        }

        /// <summary>
        /// MouseClick is used rather than CheckedChanged, whose handler is empty, so a refresh that
        /// sets Checked from code does not start a transaction here.
        /// </summary>
        private void checkBoxRadioButtonCheckedByDefault_MouseClick(object sender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            AnnotationWidget wgt = this.ActiveAnnotation as AnnotationWidget;

            if ((wgt == null) || (wgt.FormField == null))
            {
                return;
            }

            AcroFormFieldButtonCheckBox formField = wgt.FormField as AcroFormFieldButtonCheckBox;
            if ((formField == null) || (formField.Radio == false))
            {
                return;
            }

            DocumentContext docCtx = Redline.Core.ActiveDocumentCanvas.DocumentContext;
            Document doc = wgt.Document;
            // The transaction name ends with the new state, for example " : 'True'" when the box
            // was just ticked.
            Redline.Core.BatchAnnotationManager.Begin(doc, 
                                                      CoreLoc.Translated.StrTransactionSetCheckedByDefault + " : '" + this.checkBoxRadioButtonCheckedByDefault.Checked + "'", 
                                                      docCtx.GetPagePosition());
            try {
                formField.DefaultChecked = this.checkBoxRadioButtonCheckedByDefault.Checked;
                // When the box is ticked, the field's value is set to this widget's ON state name.
                // It goes on the parent check box when there is one, otherwise on the field, which
                // makes this radio the selected one. Unticking only clears DefaultChecked.
                if (this.checkBoxRadioButtonCheckedByDefault.Checked)
                {
                    string asvalue = formField.Widget.GetASONValue();

                    if (formField.Parent is AcroFormFieldButtonCheckBox)
                    {
                        (formField.Parent as AcroFormFieldButtonCheckBox).Value = asvalue;
                    }
                    else
                    {
                        formField.Value = asvalue;
                    }
                }

                UpdateAnnotation2();

                // Appearances are reloaded after UpdateAnnotation2, still inside the transaction,
                // so the drawn state follows the new value.
                formField.Widget.ReloadAppearances();
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(doc);
            }
        }

        private void checkBoxRadioButtonCheckedByDefault_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Sets the in-unison flag from a user click, skipped while loading, as one transaction.
        /// </summary>
        private void checkBoxRadioButtonInUnison_MouseClick(object sender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            AnnotationWidget wgt = this.ActiveAnnotation as AnnotationWidget;

            if ((wgt == null) || (wgt.FormField == null))
            {
                return;
            }

            AcroFormFieldButtonCheckBox formField = wgt.FormField as AcroFormFieldButtonCheckBox;
            if ((formField == null) || (formField.Radio == false))
            {
                return;
            }

            DocumentContext docCtx = Redline.Core.ActiveDocumentCanvas.DocumentContext;
            Document doc = wgt.Document;
            Redline.Core.BatchAnnotationManager.Begin(doc, 
                                                      CoreLoc.Translated.StrTransactionSetRadioButtonInUnison, 
                                                      docCtx.GetPagePosition());
            try
            {
                // When the radio has a check box parent, the unison flag is stored on the parent and applies
                // to every radio in the group.
                if (formField.Parent is AcroFormFieldButtonCheckBox)
                {
                    (formField.Parent as AcroFormFieldButtonCheckBox).RadiosInUnison = this.checkBoxRadioButtonInUnison.Checked;
                }
                else
                {
                    formField.RadiosInUnison = this.checkBoxRadioButtonInUnison.Checked;
                }

                UpdateAnnotation();
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(doc);
            }
        }

        private void checkBoxRadioButtonInUnison_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Key value 13 is Return, which commits the choice without leaving the box. Unlike the
        /// Leave path, this does not test m_bLoading or set ExecuteAnnotationUpdate.
        /// </summary>
        private void textBoxRadioButtonChoice_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyValue == 13)
            {
                UpdateRadioButtonChoice();
            }
        }

        /// <summary>
        /// Setting the action rebuilds the action tree, so the tree shows the new value straight
        /// away.
        /// </summary>
        public AAction CallbackAction
        {
            get
            {
                return callbackAction;
            }
            set
            {
                this.callbackAction = value;
                this.RebuildTree();
            }
        }


        /// <summary>
        /// Opens the action editor on its ExecuteScript tab with a null starting action, and adds
        /// whatever it returns to the trigger chosen in comboBoxTrigger. A null result, for example
        /// when the editor is closed without an action, cancels the transaction so nothing is
        /// recorded; otherwise it is ended.
        /// </summary>
        private void buttonAddWidgetAction_Click(object sender, EventArgs e)
        {
            // The interaction key is saved before the editor opens, because the editor can change
            // the current interaction.
            string key = _inputManager.CurrentInteraction.Key;
            Document doc = Redline.Core.ActiveDocument;
            AAction action = null;
            AAction newAction = null;
            DocumentContext docCtx = Redline.Core.ActiveDocumentCanvas.DocumentContext;

            Redline.Core.BatchAnnotationManager.Begin(doc, 
                                                      CoreLoc.Translated.StrTransactionAddAction, 
                                                      docCtx.GetPagePosition());
            try
            {
                newAction = ActionsViewModel.GetAction(doc,
                                                       action,
                        					           ActionsViewModel.Tabs.ExecuteScript,
                        					           _messageManager,
                        					           null);
                if (newAction != null)
                {
                    this.AddAction(newAction);
                }
            }
            finally
            {
                if (newAction == null)
                {
                    Redline.Core.BatchAnnotationManager.Cancel(doc);
                }
                else
                {
                    Redline.Core.BatchAnnotationManager.End(doc);
                }
            }

            // This code fixes an issue that occurs when the JavaScript action editor closes a widget panel. The Execute
            // action editor calls InputManager.CurrentTool.ParseCommand, which reselects the current widget. This 
            // reselection does not raise the event OnCurrentInteractionChanged, which is normally supposed to make the
            // current property panel update itself. This blocks the panel from update itself. Setting the current interaction
            // to itself again fixes this issue.
            if (_inputManager.CurrentInteraction.Key != key)
            {
                _inputManager.SetCurrentInteraction(key);
            }

        }

        /// <summary>
        /// Attaches an action to the widget's slot for the selected trigger. An empty slot takes
        /// the action directly; a filled slot gets it appended to the end of its chain. The widget
        /// then rebuilds, the tree is rebuilt and the new action is selected.
        /// </summary>
        protected void AddAction(AAction newAction)
        {
            if (newAction == null)
            {
                return;
            }

            AnnotationWidget wgt = this.ActiveAnnotation as AnnotationWidget;
            if ((wgt == null) || (wgt.FormField == null))
            {
                return;
            }

            // Edit is called before any slot is changed.
            wgt.Edit();

            int triggerSelectedIndex = this.comboBoxTrigger.SelectedIndex;
            // The switch reads the SelectionItem's own Index rather than the combo position.
            // Indexes 0 to 5 come from InitializeActionTab, and any other index changes no slot.
            switch ((this.comboBoxTrigger.Items[triggerSelectedIndex] as SelectionItem).Index)
            {
                case 0: 
                    if (wgt.ActionClick == null)
                    {
                        wgt.ActionClick = newAction;
                    }
                    else
                    {
                        AppendAction(wgt.ActionClick, newAction);
                    }
                    break;
                case 1:
                    if (wgt.ActionMouseDown == null)
                    {
                        wgt.ActionMouseDown = newAction;
                    }
                    else
                    {
                        AppendAction(wgt.ActionMouseDown, newAction);
                    }
                    break;
                case 2:
                    if (wgt.ActionMouseEnter == null)
                    {
                        wgt.ActionMouseEnter = newAction;
                    }
                    else
                    {
                        AppendAction(wgt.ActionMouseEnter, newAction);
                    }
                    break;
                case 3:
                    if (wgt.ActionMouseExit == null)
                    {
                        wgt.ActionMouseExit = newAction;
                    }
                    else
                    {
                        AppendAction(wgt.ActionMouseExit, newAction);
                    }
                    break;
                case 4:
                    if (wgt.ActionOnFocus == null)
                    {
                        wgt.ActionOnFocus = newAction;
                    }
                    else
                    {
                        AppendAction(wgt.ActionOnFocus, newAction);
                    }
                    break;
                case 5:
                    if (wgt.ActionOnBlur == null)
                    {
                        wgt.ActionOnBlur = newAction;
                    }
                    else
                    {
                        AppendAction(wgt.ActionOnBlur, newAction);
                    }
                    break;
            }

            wgt.Rebuild(); 

            this.RebuildTree();
            this.SelectActionInTree(newAction);
        }

        /// <summary>
        /// Searches only the second level of the tree, the direct children of each top node, and
        /// selects and focuses the first action node whose action IsEqual to the given one. With no
        /// match, the selection stays as it was.
        /// </summary>
        protected void SelectActionInTree(AAction action)
        {
            if (action == null)
            {
                return;
            }

            foreach (TreeNode node in this.treeViewActions.Nodes)
            {
                foreach (TreeNode childNode in node.Nodes)
                {
                    if (childNode is TreeNodeAction)
                    {
                        TreeNodeAction tnAction = childNode as TreeNodeAction;
                        if (action.IsEqual(tnAction.Action))
                        {
                            this.treeViewActions.SelectedNode = childNode;
                            this.treeViewActions.Focus();
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the Next links to the last action and hangs the new one there. For example, chain
        /// A→B with C appended becomes A→B→C. A null for either argument changes nothing.
        /// </summary>
        protected void AppendAction(AAction action, AAction newAction)
        {
            if ((action == null) || (newAction == null))
            {
                return;
            }

            AAction actionNext = action;
            // find the last one
            while (actionNext.Next != null)
            {
                actionNext = actionNext.Next;
            }

            actionNext.Next = newAction as AAction;
        }

        /// <summary>
        /// Fills the trigger combo with six items whose Index values 0 to 5 match the cases in
        /// AddAction, so mouse up is 0 and on blur is 5. It then selects mouse up, rebuilds the
        /// tree and disables the edit, delete and move buttons.
        /// </summary>
        protected void InitializeActionTab()
        {
            this.comboBoxTrigger.Items.Clear();

            SelectionItem sItem = null;

            sItem = new SelectionItem(CoreLoc.Translated.StrActionMouseUp, 0);
            this.comboBoxTrigger.Items.Add(sItem);
            sItem = new SelectionItem(CoreLoc.Translated.StrActionMouseDown, 1);
            this.comboBoxTrigger.Items.Add(sItem);
            sItem = new SelectionItem(CoreLoc.Translated.StrActionMouseEnter, 2);
            this.comboBoxTrigger.Items.Add(sItem);
            sItem = new SelectionItem(CoreLoc.Translated.StrActionMouseExit, 3);
            this.comboBoxTrigger.Items.Add(sItem);
            sItem = new SelectionItem(CoreLoc.Translated.StrActionOnFocus, 4);
            this.comboBoxTrigger.Items.Add(sItem);
            sItem = new SelectionItem(CoreLoc.Translated.StrActionOnBlur, 5);
            this.comboBoxTrigger.Items.Add(sItem);

            this.comboBoxTrigger.SelectedIndex = 0;
                        
            this.RebuildTree();

            this.buttonActionEdit.Enabled = false;
            this.buttonActionDelete.Enabled = false;
            this.buttonActionDown.Enabled = false;
            this.buttonActionUp.Enabled = false;
        }

        #endregion
    }
}
