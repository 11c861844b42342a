/*
 * Handles the text-field options, validation and calculation parts of the widget property panel:
 * each handler reads the active AnnotationWidget's AcroFormField, updates the dependent controls
 * and writes the change back to the field. Handlers that react to control changes return before
 * writing while the shared m_bLoading flag is set, so filling the controls from a field does not
 * write into it. Validation and calculation writes sit inside a BatchAnnotationManager Begin/End
 * pair closed in a finally block. The Initialize methods fill the tabs from the field's stored
 * categories. The calculation handlers rebuild the field's calculate JavaScript, either as an
 * AFSimple_Calculate call from picked field names or from simplified notation translated by
 * ParseJavaCript, and register the field through AddCalculationField.
 */
using Mirilix.Core.Application;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Forms;
using Mirilix.Revu.Model.Core;
using Mirilix.Windows.Dialogs.AcroForms;
using Mirilix.Windows.UI.WPF;
using Mirilix.Windows.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.PropertyPanels
{
    using AnnotationPropertyPanel = Mirilix.Redline.DockTabs.PropertyPanels.AnnotationPropertyPanel;
    using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
    using Redline = Mirilix.Framework.Redline;

    public partial class AnnotationWidgetPropertyPanel : AnnotationPropertyPanel
    {
        /// <summary>
        /// Applies the spell-check option to the selected text field and to each AcroFormFieldText
        /// kid. While the box is checked, the password, file-selection and comb options are
        /// disabled; unchecking hands control back to EnableOptions.
        /// </summary>
        private void checkBoxTextFieldCheckSpelling_CheckedChanged(object sender, EventArgs e)
        {
            if (ActiveAnnotation is AnnotationWidget annot && annot.FormField != null)
            {
                AcroFormFieldText textField = GetControl<AcroFormFieldText>(annot);

                if (textField != null)
                {
                    if (checkBoxTextFieldCheckSpelling.Checked)
                    {
                        checkBoxTextFieldPassword.Enabled = false;
                        checkBoxTextFieldUsedForFileSelection.Enabled = false;
                        checkBoxtextFieldComb.Enabled = false;
                    }
                    else
                    {
                        EnableOptions();
                    }

                    // The enabling above also runs during loading, so the panel matches the loaded
                    // field; only the write to the field is skipped.
                    if (m_bLoading == true)
                    {
                        return;
                    }

                    // The field stores the negation, so checking the box clears DoNotSpellCheck
                    // and unchecking sets it.
                    textField.DoNotSpellCheck = !checkBoxTextFieldCheckSpelling.Checked;

                    // Kids get the same flag so every text widget of the field agrees; kids of
                    // other types are filtered out by OfType.
                    foreach (var kid in textField.GetKids().OfType<AcroFormFieldText>())
                    {
                        kid.DoNotSpellCheck = !checkBoxTextFieldCheckSpelling.Checked;
                    }

                    UpdateAnnotation2();
                }
            }
        }
        /// <summary>
        /// Turns comb mode on or off for the text field and its text kids, keeping MaxLen in step
        /// with it.
        /// </summary>
        private void checkBoxtextFieldComb_CheckedChanged(object sender, EventArgs e)
        {
            if (ActiveAnnotation is AnnotationWidget annot && annot.FormField != null)
            {
                AcroFormFieldText textField = GetControl<AcroFormFieldText>(annot);
                if (textField != null)
                {
                    // Comb mode disables every other text option here and enables only the comb
                    // character count box; unchecking reverses each of these.
                    checkBoxTextFieldMultiline.Enabled = !checkBoxtextFieldComb.Checked;
                    checkBoxTextFieldCheckSpelling.Enabled = !checkBoxtextFieldComb.Checked;
                    checkBoxTextFieldAllowRTF.Enabled = !checkBoxtextFieldComb.Checked;
                    checkBoxTextFieldLimitOf.Enabled = !checkBoxtextFieldComb.Checked;
                    checkBoxTextFieldPassword.Enabled = !checkBoxtextFieldComb.Checked;
                    checkBoxTextFieldScrollLongText.Enabled = !checkBoxtextFieldComb.Checked;
                    checkBoxTextFieldUsedForFileSelection.Enabled = !checkBoxtextFieldComb.Checked;
                    textBoxTextFieldCombOf.Enabled = checkBoxtextFieldComb.Checked;

                    // Example: with MaxLen 0 and comb checked, the box shows m_iDefaultMaxLen and
                    // that value becomes the limit; with MaxLen 12 it shows 12 and keeps 12.
                    // Unchecking comb shows 0 and sets the limit to 0, dropping any earlier
                    // MaxLen.
                    int charLimit = textField.MaxLen;

                    if (checkBoxtextFieldComb.Checked)
                    {
                        textBoxTextFieldCombOf.Text = textField.MaxLen == 0 ? m_iDefaultMaxLen.ToString() : textField.MaxLen.ToString();
                        if (charLimit == 0)
                            charLimit = m_iDefaultMaxLen;
                    }
                    else
                    {
                        textBoxTextFieldCombOf.Text = "0";
                        charLimit = 0;
                    }

                    // As with spell-check, the control state is updated even while loading, and
                    // only the write to the field is skipped.
                    if (m_bLoading == true)
                    {
                        return;
                    }

                    // Comb and MaxLen are written together because the comb box displays MaxLen;
                    // the default above keeps a newly checked comb from getting a limit of 0.
                    textField.Comb = checkBoxtextFieldComb.Checked;
                    textField.MaxLen = charLimit;

                    // Now update kids
                    foreach (var kid in textField.GetKids().OfType<AcroFormFieldText>())
                    {
                        kid.Comb = checkBoxtextFieldComb.Checked;
                        kid.MaxLen = charLimit;
                    }

                    UpdateAnnotation2();
                    // The whole view of the annotation's document is refreshed after the field and
                    // its kids change.
                    Redline.Core.DoViewRefresh(annot.Document, GraphicsUtil.RefreshFlags.All);
                }
            }
        }
        /// <summary>
        /// Switching to 'not validated' unchecks the other two validation buttons and removes the
        /// field's validate action inside one named batch. It does nothing while loading or when
        /// the button becomes unchecked.
        /// </summary>
        private void radioButtonValidationNotValidated_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bLoading == true)
            {
                return;
            }

            if (radioButtonValidationNotValidated.Checked)
            {
                radioButtonValidationRange.Checked = false;
                radioButtonValidationCustomScript.Checked = false;

                if (ActiveAnnotation is AnnotationWidget annot && annot.FormField != null)
                {
                    AcroFormField formField = annot.FormField;
                    if (formField == null)
                    {
                        return;
                    }
                    DocumentContext documentContext = Redline.Core.ActiveDocumentCanvas.DocumentContext;
                    Document document = annot.Document;
                    // Begin and End are paired through try/finally, so the batch is closed even if
                    // the update throws.
                    Redline.Core.BatchAnnotationManager.Begin(document, CoreLoc.Translated.StrTransactionNoValidation, documentContext.GetPagePosition());
                    try
                    {
                        // A null validate action is how the field is left without validation; the
                        // custom script box is then cleared to match.
                        formField.ActionFieldValidate = null;

                        UpdateAnnotation();

                        textBoxValidationCustom.Text = string.Empty;
                    }
                    finally
                    {
                        Redline.Core.BatchAnnotationManager.End(document);
                    }
                }
            }
        }
        /// <summary>
        /// This runs on a mouse click rather than on CheckedChanged, because the range
        /// CheckedChanged handler only unchecks the sibling buttons and does no document write.
        /// </summary>
        private void radioButtonValidationRange_MouseClick(object sender, EventArgs e)
        {
            if (m_bLoading == true)
            {
                return;
            }

            if (ActiveAnnotation is AnnotationWidget annot && annot.FormField != null)
            {
                AcroFormField formField = annot.FormField;
                if (formField == null)
                {
                    return;
                }

                DocumentContext documentContext = Redline.Core.ActiveDocumentCanvas.DocumentContext;
                Document document = annot.Document;
                // The batch name ends with the button's state, e.g. ': 'True'' after a click that
                // checks it.
                Redline.Core.BatchAnnotationManager.Begin(document, $"{CoreLoc.Translated.StrTransactionValidationRange} : '{radioButtonValidationRange.Checked.ToString()}'", documentContext.GetPagePosition());

                try
                {
                    if (radioButtonValidationRange.Checked)
                    {
                        // A new validation action is made on the field. GetValidationRange then
                        // reads its bounds back, so the From and To boxes show what the field now
                        // holds.
                        formField.NewValidationAction(false);
                        UpdateAnnotation();

                        string from, to;

                        formField.GetValidationRange(out from, out to);

                        textBoxValidationFrom.Enabled = true;
                        textBoxValidationFrom.Text = from;
                        textBoxValidationTo.Enabled = true;
                        textBoxValidationTo.Text = to;

                        textBoxValidationCustom.Text = string.Empty;
                    }
                    else
                    {
                        // If the click left the button unchecked, the range boxes are emptied and
                        // disabled, and the field's action is not touched in this branch.
                        textBoxValidationFrom.Text = string.Empty;
                        textBoxValidationFrom.Enabled = false;
                        textBoxValidationTo.Text = string.Empty;
                        textBoxValidationTo.Enabled = false;
                    }
                }
                finally
                {
                    Redline.Core.BatchAnnotationManager.End(document);
                }
            }
        }
        /// <summary>
        /// Keeps the three validation buttons mutually exclusive. Only becoming checked acts;
        /// becoming unchecked is ignored.
        /// </summary>
        private void radioButtonValidationRange_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonValidationRange.Checked)
            {
                radioButtonValidationNotValidated.Checked = false;
                radioButtonValidationCustomScript.Checked = false;
            }
        }
        /// <summary>
        /// Same exclusivity rule for the custom-script button; neither of these two handlers writes
        /// to the field.
        /// </summary>
        private void radioButtonValidationCustomScript_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonValidationCustomScript.Checked)
            {
                radioButtonValidationNotValidated.Checked = false;
                radioButtonValidationRange.Checked = false;
            }
        }
        /// <summary>
        /// Commits the lower bound when focus leaves the From box. If both boxes parse and From is
        /// greater, the To box is emptied so the range is never stored inverted; e.g. From 10 and
        /// To 5 clears To and saves a range with only a lower bound.
        /// </summary>
        private void textBoxValidationFrom_Leave(object sender, EventArgs e)
        {
            if (m_bLoading == true)
            {
                return;
            }

            // double.TryParse sets the out value to 0 on failure, replacing the -1 start value,
            // which is why clearing also needs both parses to succeed. From 10 with an empty To
            // gives toValue 0, which is smaller, yet nothing is cleared.
            double fromValue = -1;
            bool fromSuccesfullyParsed = double.TryParse(textBoxValidationFrom.Text, out fromValue);

            double toValue = -1;
            bool toSuccesfullyParsed = double.TryParse(textBoxValidationTo.Text, out toValue);

            if (fromValue > toValue && textBoxValidationFrom.Text != string.Empty)
            {
                if (fromSuccesfullyParsed && toSuccesfullyParsed)
                {
                    textBoxValidationTo.Text = string.Empty;
                    toValue = -1;
                }
            }

            // A side counts as active when its trimmed text is non-empty, whether or not that text
            // is a number.
            bool fromActive = !string.IsNullOrEmpty(textBoxValidationFrom.Text.Trim());
            bool toActive = !string.IsNullOrEmpty(textBoxValidationTo.Text.Trim());

            if (ActiveAnnotation is AnnotationWidget annot && annot.FormField != null)
            {
                AcroFormField formField = annot.FormField;
                if (formField == null)
                {
                    return;
                }
                DocumentContext documentContext = Redline.Core.ActiveDocumentCanvas.DocumentContext;
                Document document = annot.Document;
                Redline.Core.BatchAnnotationManager.Begin(document, CoreLoc.Translated.StrTransactionValidationFromChanged, documentContext.GetPagePosition());
                try
                {
                    // An empty side is still passed as the text "0" together with a false active
                    // flag, so NewValidationAction receives two non-empty strings.
                    string highValue = textBoxValidationTo.Text.Trim();

                    if (string.IsNullOrEmpty(highValue))
                    {
                        highValue = "0";
                    }

                    string lowValue = textBoxValidationFrom.Text.Trim();

                    if (string.IsNullOrEmpty(lowValue))
                    {
                        lowValue = "0";
                    }

                    formField.NewValidationAction(fromActive, lowValue, toActive, highValue);
                    UpdateAnnotationNoFocus();
                }
                finally
                {
                    Redline.Core.BatchAnnotationManager.End(document);
                }
            }
        }
        /// <summary>
        /// Mirror of textBoxValidationFrom_Leave: when To is smaller, From is emptied instead, so
        /// the box just edited wins. From 10 and To 5 clears From and saves only the upper bound 5.
        /// </summary>
        private void textBoxValidationTo_Leave(object sender, EventArgs e)
        {
            if (m_bLoading == true)
            {
                return;
            }

            double fromValue = -1;
            bool fromSuccesfullyParsed = double.TryParse(textBoxValidationFrom.Text, out fromValue);

            double toValue = -1;
            bool toSuccesfullyParsed = double.TryParse(textBoxValidationTo.Text, out toValue);

            // Empty To text is excluded by the text test, and text that is not a number is
            // excluded by the parse flags below.
            if (toValue < fromValue && textBoxValidationTo.Text != string.Empty)
            {
                if (fromSuccesfullyParsed && toSuccesfullyParsed)
                {
                    textBoxValidationFrom.Text = string.Empty;
                    fromValue = -1;
                }
            }

            bool fromActive = !string.IsNullOrEmpty(textBoxValidationFrom.Text.Trim());
            bool toActive = !string.IsNullOrEmpty(textBoxValidationTo.Text.Trim());

            if (ActiveAnnotation is AnnotationWidget annot && annot.FormField != null)
            {
                AcroFormField formField = annot.FormField;
                if (formField == null)
                {
                    return;
                }
                DocumentContext documentContext = Redline.Core.ActiveDocumentCanvas.DocumentContext;
                Document document = annot.Document;
                Redline.Core.BatchAnnotationManager.Begin(document, CoreLoc.Translated.StrTransactionValidationToChanged, documentContext.GetPagePosition());
                try
                {
                    string highValue = textBoxValidationTo.Text.Trim();

                    if (string.IsNullOrEmpty(highValue))
                    {
                        highValue = "0";
                    }

                    string lowValue = textBoxValidationFrom.Text.Trim();

                    if (string.IsNullOrEmpty(lowValue))
                    {
                        lowValue = "0";
                    }

                    formField.NewValidationAction(fromActive, lowValue, toActive, highValue);
                    UpdateAnnotationNoFocus();
                }
                finally
                {
                    Redline.Core.BatchAnnotationManager.End(document);
                }
            }
        }
        /// <summary>
        /// Opens the JavaScript editor for the validation script. On OK, the custom button is
        /// checked, an empty script removes the validate action, and any other script is written
        /// into the field's action, which is created first only if the field had none when the
        /// dialog opened. A range action already on the field receives the new code in place.
        /// </summary>
        private void buttonValidationEditCustomScript_Click(object sender, EventArgs e)
        {
            if (ActiveAnnotation is AnnotationWidget annot && annot.FormField != null)
            {
                AcroFormField formField = annot.FormField;
                if (formField == null)
                {
                    return;
                }

                DialogJavascriptEditor dialog = new DialogJavascriptEditor(_messageManager);
                dialog.ShowDocumentJavascriptButton(true);

                // Captured before the dialog opens; its null test after OK decides whether a new
                // action must be created.
                ActionJavaScript javaScript = formField.ActionFieldValidate;

                // The existing action is shown in the editor only when the field's validation is
                // already Custom, so a range action is not offered as a script to edit.
                if (formField.GetValidationCategory() == DradeZa.Forms.AcroFormField.ValidationCategory.Custom)
                {
                    dialog.JavascriptAction = javaScript;
                }

                if (dialog.ShowDialog(this.Handle) == true)
                {
                    DocumentContext documentContext = Redline.Core.ActiveDocumentCanvas.DocumentContext;
                    Document document = formField.Document;
                    Redline.Core.BatchAnnotationManager.Begin(document, CoreLoc.Translated.StrValidationEditCustomScript, documentContext.GetPagePosition());
                    try
                    {
                        // Checking this button runs its CheckedChanged handler above, which
                        // unchecks the other two buttons without writing to the field.
                        radioButtonValidationCustomScript.Checked = true;

                        string script = dialog.Code;
                        textBoxValidationCustom.Text = script;

                        if (string.IsNullOrEmpty(script))
                        {
                            formField.ActionFieldValidate = null;
                            UpdateAnnotation();
                        }
                        else
                        {
                            if (javaScript == null)
                            {
                                formField.NewValidationAction(true);
                            }

                            formField.ActionFieldValidate.EditJavaScriptCode(script);
                            UpdateAnnotation();
                        }
                    }
                    finally
                    {
                        Redline.Core.BatchAnnotationManager.End(document);
                    }
                }
            }
        }

        /// <summary>
        /// Selects the format category combo entry for the field: None is 0, Numeric 1, Percentage
        /// 2, Date 3, Time 4, Special 5 and Custom 6. Any category not listed falls back to 0, as
        /// None does. PopulateFormatControls then fills in the rest of the tab.
        /// </summary>
        protected void InitializeFieldFormatTab()
        {
            if (ActiveAnnotation is AnnotationWidget annot && annot.FormField != null)
            {
                AcroFormField formField = annot.FormField;
                ActionJavaScript format = formField.ActionFieldFormat;

                switch (formField.GetFormatCategory())
                {
                    case DradeZa.Forms.AcroFormField.FormatCategory.None:
                    default:
                        comboBoxFormatCategory.SelectedIndex = 0;
                        break;
                    case DradeZa.Forms.AcroFormField.FormatCategory.Numeric:
                        comboBoxFormatCategory.SelectedIndex = 1;
                        break;
                    case DradeZa.Forms.AcroFormField.FormatCategory.Percentage:
                        comboBoxFormatCategory.SelectedIndex = 2;
                        break;
                    case DradeZa.Forms.AcroFormField.FormatCategory.Date:
                        comboBoxFormatCategory.SelectedIndex = 3;
                        break;
                    case DradeZa.Forms.AcroFormField.FormatCategory.Time:
                        comboBoxFormatCategory.SelectedIndex = 4;
                        break;
                    case DradeZa.Forms.AcroFormField.FormatCategory.Special:
                        comboBoxFormatCategory.SelectedIndex = 5;
                        break;
                    case DradeZa.Forms.AcroFormField.FormatCategory.Custom:
                        comboBoxFormatCategory.SelectedIndex = 6;
                        break;
                }

                PopulateFormatControls();
            }
        }
        /// <summary>
        /// Sets the validation buttons and boxes from the field's stored validation. Only Range
        /// enables the From and To boxes, only Custom fills the script text from
        /// GetValidationScript, and None or any other category clears everything. The range is read
        /// before the switch but used only in the Range case.
        /// </summary>
        protected void InitializeFieldValidateTab()
        {
            if (ActiveAnnotation is AnnotationWidget annot && annot.FormField != null)
            {
                AcroFormField formField = annot.FormField;

                string from, to;
                formField.GetValidationRange(out from, out to);

                switch (formField.GetValidationCategory())
                {
                    case DradeZa.Forms.AcroFormField.ValidationCategory.Range:
                        // Checking a button here also runs its CheckedChanged handler, which
                        // unchecks the other two.
                        radioButtonValidationRange.Checked = true;
                        textBoxValidationFrom.Enabled = true;
                        textBoxValidationFrom.Text = from;
                        textBoxValidationTo.Enabled = true;
                        textBoxValidationTo.Text = to;
                        textBoxValidationCustom.Text = string.Empty;
                        break;
                    case DradeZa.Forms.AcroFormField.ValidationCategory.Custom:
                        radioButtonValidationCustomScript.Checked = true;
                        textBoxValidationFrom.Text = string.Empty;
                        textBoxValidationFrom.Enabled = false;
                        textBoxValidationTo.Text = string.Empty;
                        textBoxValidationTo.Enabled = false;
                        textBoxValidationCustom.Text = formField.GetValidationScript();
                        break;
                    case DradeZa.Forms.AcroFormField.ValidationCategory.None:
                    default:
                        radioButtonValidationNotValidated.Checked = true;
                        textBoxValidationFrom.Text = string.Empty;
                        textBoxValidationFrom.Enabled = false;
                        textBoxValidationTo.Text = string.Empty;
                        textBoxValidationTo.Enabled = false;
                        textBoxValidationCustom.Text = string.Empty;
                        break;
                }
            }
        }
        /// <summary>
        /// Fills the calculation tab from the field's calculation category. Combo indexes follow
        /// comboBoxFieldCalculate_SelectedIndexChanged: 0 is none, 1 an operation on picked fields,
        /// 2 simplified notation and 3 a custom script.
        /// </summary>
        protected void InitializeFieldCalculateTab()
        {
            // While loading, the operations combo is reset to its first entry, SUM. If a previous
            // calculate index was recorded, it is reset to -1 and the method stops without reading
            // the field; when it is already -1, the field is read. The value -1 matches no entry,
            // so the next selection of an entry is not seen as a repeat.
            if (m_bLoading == true)
            {
                if (m_iPreviousIndexFieldCalculate != -1)
                {
                    comboBoxCalculationOperations.SelectedIndex = 0;
                    m_iPreviousIndexFieldCalculate = -1;
                    return;
                }
                else
                {
                     comboBoxCalculationOperations.SelectedIndex = 0;
                }
            }

            if (ActiveAnnotation is AnnotationWidget annot && annot.FormField != null)
            {
                AcroFormField formField = annot.FormField;
                if (formField == null)
                {
                    return;
                }

                DradeZa.Forms.AcroFormField.CalculationCategory calculationMode = formField.GetCalculationCategory();

                switch (calculationMode)
                {
                    case DradeZa.Forms.AcroFormField.CalculationCategory.Custom:
                        // The index is set before the text because the mode change handler clears
                        // all three calculation text boxes; text written first would be lost.
                        comboBoxFieldCalculate.SelectedIndex = 3;
                        {
                            // The custom script text is taken straight from the calculate action's
                            // code and then passed to CheckCalculationOrderConflict.
                            string mathScript = formField.ActionFieldCalculate.Code.Script;
                            textBoxCalculationCustomScript.Text = mathScript;
                            CheckCalculationOrderConflict(formField, mathScript);
                            break;
                        }
                    case DradeZa.Forms.AcroFormField.CalculationCategory.Simplified:
                        comboBoxFieldCalculate.SelectedIndex = 2;
                        {
                            string script = formField.GetCalculationSimplifiedScript();
                            textBoxCalculationSimplified.Text = script;
                            CheckCalculationOrderConflict(formField, script);
                            break;
                        }
                    case DradeZa.Forms.AcroFormField.CalculationCategory.Operation:
                        {
                            comboBoxFieldCalculate.SelectedIndex = 1;

                            string operation, fieldNames;
                            // Operation mode stores an operation name and a list of field names.
                            // The name is mapped to the operations combo, and an unknown name is
                            // shown as SUM at index 0.
                            formField.GetSimpleCalculationParams(out operation, out fieldNames);

                            textBoxCalculationFieldNames.Text = fieldNames;
                            comboBoxCalculationOperations.SelectedIndex = OperationStringToIndex(operation);
                            CheckCalculationOrderConflict(formField, fieldNames);
                            break;
                        }

                    case DradeZa.Forms.AcroFormField.CalculationCategory.None:
                    default:
                        comboBoxFieldCalculate.SelectedIndex = 0;
                        // The warning label is hidden here, while the other modes pass their text
                        // to CheckCalculationOrderConflict instead.
                        lblCalculationWarning.Visible = false;
                        break;
                }
            }
        }
        /// <summary>
        /// Maps an operations combo index to the quoted string literal that UpdateSimpleCalculation
        /// embeds in AFSimple_Calculate; e.g. 2 gives "AVG" with its quote marks. An index outside
        /// 0 to 4, such as -1 when nothing is selected, falls back to "SUM".
        /// </summary>
        protected string OperationIndexToString(int operation)
        {
            string[] opsCalculate = { "\"SUM\"", "\"PRD\"", "\"AVG\"", "\"MIN\"", "\"MAX\"" };

            if (operation < 0 || operation >= opsCalculate.Length)
            {
                return "\"SUM\"";
            }

            return opsCalculate[operation];
        }
        /// <summary>
        /// Reverse mapping from an unquoted operation name to its combo index, in the same order as
        /// OperationIndexToString. The comparison is exact and case-sensitive, and any other text,
        /// null included, gives 0.
        /// </summary>
        protected int OperationStringToIndex(string operation)
        {
            if (operation == "SUM")
            {
                return 0;
            }

            if (operation == "PRD")
            {
                return 1;
            }

            if (operation == "AVG")
            {
                return 2;
            }

            if (operation == "MIN")
            {
                return 3;
            }

            if (operation == "MAX")
            {
                return 4;
            }

            return 0;
        }
        /// <summary>
        /// Shows the group for the chosen calculation mode and, outside loading, drops the field's
        /// current calculate action. Choosing none also takes the field out of the calculation
        /// list.
        /// </summary>
        private void comboBoxFieldCalculate_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Outside loading, picking the same mode again does nothing. During loading the
            // handler always runs, so the controls are laid out for the field being shown.
            if (m_bLoading == false && m_iPreviousIndexFieldCalculate == comboBoxFieldCalculate.SelectedIndex)
            {
                return;
            }

            m_iPreviousIndexFieldCalculate = comboBoxFieldCalculate.SelectedIndex;

            // Every mode change clears all three calculation text boxes and hides the warning,
            // which is why callers set the combo index before writing any of those boxes.
            textBoxCalculationCustomScript.Text = string.Empty;
            textBoxCalculationFieldNames.Text = string.Empty;
            textBoxCalculationSimplified.Text = string.Empty;
            lblCalculationWarning.Visible = false;

            AcroFormField formField = null;

            AnnotationWidget annot = ActiveAnnotation as AnnotationWidget;
            if (annot != null && annot.FormField != null)
            {
                formField = annot.FormField;
            }

            // The batch is opened only outside loading and with an annotation. The finally block
            // tests the same condition, so every Begin gets its End, including on the early
            // returns inside the switch.
            if (m_bLoading == false && annot != null)
            {
                DocumentContext documentContext = Redline.Core.ActiveDocumentCanvas.DocumentContext;
                Redline.Core.BatchAnnotationManager.Begin(annot.Document, CoreLoc.Translated.StrTransactionCalculationChanged, documentContext.GetPagePosition());
            }

            try
            {
                switch (comboBoxFieldCalculate.SelectedIndex)
                {
                    // The default label shares case 0, so an index of -1 or one out of range is
                    // treated as no calculation.
                    default:
                    case 0:
                        // No Calculate
                        groupBoxCalculateCalculation.Visible = true;
                        comboBoxCalculationOperations.Enabled = false;
                        buttonCalculationPickFields.Enabled = false;
                        groupBoxCalculateCustom.Visible = false;
                        groupBoxCalculateSimplified.Visible = false;

                        // During loading, or with no form field, only the layout changes; this
                        // return still passes through the finally block.
                        if (m_bLoading == true || formField == null)
                        {
                            return;
                        }

                        // Turning calculation off removes the action and passes the field to
                        // RemoveCalculationField, the counterpart of AddCalculationField.
                        formField.ActionFieldCalculate = null;
                        RemoveCalculationField(formField);
                        UpdateAnnotation();
                        break;
                    case 1:
                        // Calculation
                        groupBoxCalculateCalculation.Visible = true;
                        comboBoxCalculationOperations.Enabled = true;
                        buttonCalculationPickFields.Enabled = true;
                        groupBoxCalculateCustom.Visible = false;
                        groupBoxCalculateSimplified.Visible = false;
                        break;
                    case 2:
                        // Simplified Field Notation
                        groupBoxCalculateCalculation.Visible = false;
                        groupBoxCalculateCustom.Visible = false;
                        groupBoxCalculateSimplified.Visible = true;
                        break;
                    case 3:
                        // Custom Calculation Script
                        groupBoxCalculateCalculation.Visible = false;
                        groupBoxCalculateCustom.Visible = true;
                        groupBoxCalculateSimplified.Visible = false;
                        break;
                }

                if (m_bLoading == true)
                {
                    return;
                }

                // For modes 1 to 3 the old calculate action is dropped here. In this panel, new
                // ones are created by UpdateSimpleCalculation and
                // buttonEditSimplifiedFieldNotation_Click.
                if (formField != null)
                {
                    formField.ActionFieldCalculate = null;
                }
            }
            finally
            {
                if (m_bLoading == false && annot != null)
                {
                    Redline.Core.BatchAnnotationManager.End(annot.Document);
                }
            }
        }
        /// <summary>
        /// Lets the user pick the fields for an operation calculation. The current comma-separated
        /// names are split, empty entries are dropped and each name is trimmed, so "Total, , Tax"
        /// preselects Total and Tax.
        /// </summary>
        private void buttonCalculationPickFields_Click(object sender, EventArgs e)
        {
            if (ActiveAnnotation is AnnotationWidget annot && annot.FormField != null)
            {
                AcroFormField formField = annot.FormField;
                if (formField == null)
                {
                    return;
                }

                DialogSelectFormFields dialog = new DialogSelectFormFields();

                List<string> selectedFields = new List<string>();

                foreach (string field in textBoxCalculationFieldNames.Text.Split(new char[]{ ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    selectedFields.Add(field.Trim());
                }

                dialog.SetSelectedFields(selectedFields);

                if (dialog.ShowDialog(this.FindForm().Handle) == true)
                {
                    // The combo moves to operation mode first. If that changes the index, its
                    // handler clears the old action and the text boxes, and
                    // UpdateSimpleCalculation then writes the new ones.
                    comboBoxFieldCalculate.SelectedIndex = 1;
                    UpdateSimpleCalculation(formField, dialog.GetSelectedFields());
                }
            }
        }
        /// <summary>
        /// Builds an AFSimple_Calculate call from the selected operation and field names and stores
        /// it as the field's calculate script inside one batch. For SUM with Total and Tax, the
        /// code is AFSimple_Calculate("SUM", new Array ("Total", "Tax")); and the names box shows
        /// Total, Tax. An empty list gives an empty Array and an empty names box.
        /// </summary>
        protected void UpdateSimpleCalculation(AcroFormField formField, List<string> selectedFields)
        {
            DocumentContext documentContext = Redline.Core.ActiveDocumentCanvas.DocumentContext;
            Redline.Core.BatchAnnotationManager.Begin(formField.Document, CoreLoc.Translated.StrTransactionUpdateSimpleCalculation, documentContext.GetPagePosition());

            try
            {
                // An action is created only if none exists, so an existing calculate action object
                // is reused and its code replaced.
                if (formField.ActionFieldCalculate == null)
                {
                    formField.NewCalculationAction();
                }

                string command = "AFSimple_Calculate(";
                command += OperationIndexToString(comboBoxCalculationOperations.SelectedIndex);
                command += ", new Array (";

                string separator = string.Empty;
                string fieldNames = string.Empty;

                foreach (string s in selectedFields)
                {
                    // The separator is empty before the first name and ", " after it, so neither
                    // string starts with a comma.
                    command += separator + "\"" + s + "\"";
                    fieldNames += separator + s;
                    separator = ", ";
                }

                textBoxCalculationFieldNames.Text = fieldNames;
                CheckCalculationOrderConflict(formField, fieldNames);

                command += "));";

                formField.ActionFieldCalculate.EditJavaScriptCode(command);
                UpdateAnnotation();

                // When the parent has the same runtime type as this field, the parent is
                // registered and recalculated in place of the child.
                if (formField.Parent != null && formField.GetType() == formField.Parent.GetType())
                {
                    formField = formField.Parent;
                }

                AddCalculationField(formField);
                // The field is recalculated right away, after it has been added to the calculation
                // list.
                formField.ProcessCalculate(formField);
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(formField.Document);
            }
        }
        /// <summary>
        /// Registers the field in the calculation list of the AcroForm of
        /// Redline.Core.ActiveDocument, not of the field's own Document property.
        /// </summary>
        public void AddCalculationField(AcroFormField formField)
        {
            AcroForm acroForm = Redline.Core.ActiveDocument.DocCatalog.AcroForm;
            acroForm.AddCalculationField(formField);
        }
        /// <summary>
        /// Edits the calculation in simplified field notation. The dialog opens with the field's
        /// current simplified text. On OK, the combo moves to mode 2, empty text removes the
        /// calculation, and any other text is translated by ParseJavaCript and stored.
        /// </summary>
        private void buttonEditSimplifiedFieldNotation_Click(object sender, EventArgs e)
        {
            if (ActiveAnnotation is AnnotationWidget annot && annot.FormField != null)
            {
                AcroFormField formField = annot.FormField;
                if (formField == null)
                {
                    return;
                }
                DialogJavascriptEditor dialog = new DialogJavascriptEditor(_messageManager);
                dialog.ShowDocumentJavascriptButton(false);

                ActionJavaScript javaScript = formField.ActionFieldCalculate;

                string code = formField.GetCalculationSimplifiedScript();
                dialog.Code = code;

                if (dialog.ShowDialog(this.Handle) == true)
                {
                    DocumentContext documentContext = Redline.Core.ActiveDocumentCanvas.DocumentContext;
                    Redline.Core.BatchAnnotationManager.Begin(formField.Document, CoreLoc.Translated.StrTransactionEditSimplifiedFieldNotation, documentContext.GetPagePosition());
                    try
                    {
                        // Set before the text box and action are written, because the mode change
                        // handler clears the text boxes and the calculate action when the index
                        // changes.
                        comboBoxFieldCalculate.SelectedIndex = 2;

                        textBoxCalculationSimplified.Text = dialog.Code;
                        code = dialog.Code;
                        CheckCalculationOrderConflict(formField, code);

                        // Empty text turns calculation off the same way mode 0 does, including
                        // removal from the calculation list.
                        if (string.IsNullOrEmpty(code))
                        {
                            formField.ActionFieldCalculate = null;
                            RemoveCalculationField(formField);
                            UpdateAnnotation();
                        }
                        else
                        {
                            if (formField.ActionFieldCalculate == null)
                            {
                                formField.NewCalculationAction();
                            }

                            string parsedScript = ParseJavaCript(code);

                            code = $"/** BVCALC {code} EVCALC **/event.value={parsedScript}";
                            formField.ActionFieldCalculate.EditJavaScriptCode(code);
                            UpdateAnnotation();
                            // Here the edited field itself is registered, with no switch to a
                            // same-type parent.
                            AddCalculationField(formField);

                            formField.ProcessCalculate(formField);
                        }
                    }
                    finally
                    {
                        Redline.Core.BatchAnnotationManager.End(formField.Document);
                    }
                }
            }
        }

        /// <summary>
        /// Translates simplified notation into JavaScript. Every character other than an ASCII
        /// letter, digit or underscore is a separator and is copied unchanged. Each run between
        /// separators is copied as is if it parses as a double, and otherwise is wrapped as
        /// AFMakeNumber(getField("name").value). Empty runs, as between two adjacent separators,
        /// add nothing.
        /// </summary>
        protected string ParseJavaCript(string javaScript)
        {
            string newJavaScript = string.Empty;

            // eg. Total + Tax => AFMakeNumber(getField("Total").value) + AFMakeNumber(getField("Tax").value)
            Regex regex = new Regex("[^a-zA-Z0-9_]");
            // With no separators the collection is empty, and the else branch treats the whole
            // text as one token.
            MatchCollection matches = regex.Matches(javaScript);

            if (matches != null && matches.Count > 0)
            {
                int start = 0;
                int previousIndex = 0;

                for (int i = 0, count = matches.Count; i < count; i++)
                {
                    // start is a length for Substring, not a position. For the first match it is
                    // the match index; after that, it is the gap between two separators minus one.
                    if (i == 0)
                    {
                        start = matches[i].Index;
                    }
                    else
                    {
                        // Trace for Total + Tax: the separators are at 5, 6 and 7. The first pass
                        // takes Substring(0, 5), which is Total. The next two take lengths (6-5)-1
                        // = 0 and (7-6)-1 = 0, so the space and the plus are copied alone, and
                        // previousIndex ends at 8 for the tail Tax.
                        start = (matches[i].Index - matches[i - 1].Index) - 1;
                    }

                    string str = javaScript.Substring(previousIndex, start);

                    double val;
                    // A decimal point is also a separator, so Price*1.5 splits into Price, 1 and
                    // 5. Both digit runs parse and are copied around the copied point, giving
                    // AFMakeNumber(getField("Price").value)*1.5.
                    if (double.TryParse(str, out val))
                    {
                        newJavaScript += str;   // Constant
                    }
                    else if (!string.IsNullOrEmpty(str))
                    {
                        newJavaScript += $"AFMakeNumber(getField(\"{str}\").value)";
                        // Field name
                    }

                    newJavaScript += javaScript[matches[i].Index].ToString(); // Append the operator
                    previousIndex = matches[i].Index + 1;
                }

                // The loop only emits runs that end at a separator, so the text after the last one
                // is handled here; if the text ends with a separator, nothing remains.
                if (previousIndex < javaScript.Length)
                {
                    start = javaScript.Length - previousIndex;
                    string str = javaScript.Substring(previousIndex, start);

                    double val;
                    if (double.TryParse(str, out val))
                    {
                        newJavaScript += str; // constant
                    }
                    else if (!string.IsNullOrEmpty(str))
                    {
                        newJavaScript += $"AFMakeNumber(getField(\"{str}\").value)";
                        // Field name
                    }
                }
            }
            else
            {
                // Text with no separator character at all is a single constant or field name.
                double val;
                // Empty input is returned unchanged, so an empty script stays empty instead of
                // becoming a getField call.
                if (string.IsNullOrEmpty(javaScript) || double.TryParse(javaScript, out val))
                {
                    newJavaScript = javaScript;
                }
                else
                {
                    newJavaScript = $"AFMakeNumber(getField(\"{javaScript}\").value)";
                }
            }

            return newJavaScript;
        }
    }
}
