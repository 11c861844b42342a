namespace Mirilix.Windows.Tabs.PropertyPanels
{
    using AnnotationPropertyPanel = Mirilix.Redline.DockTabs.PropertyPanels.AnnotationPropertyPanel;
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    using Mirilix.Core.Logger;
    using Mirilix.Core.Localization;
    using Mirilix.Core.Utilities;
    using DradeZa.Actions;
    using DradeZa.Forms;
    using DradeZa.JavaScript;
    using Mirilix.Windows.Dialogs.AcroForms;
    using Mirilix.Windows.UI.WPF;
    using Mirilix.Windows.View;
    using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
    using PDF = DradeZa;
    using Redline = Mirilix.Framework.Redline;

    /// <summary>Represents the property panel corresponding to annotation widgets.</summary>
    public partial class AnnotationWidgetPropertyPanel : AnnotationPropertyPanel
    {
        /// <summary>Removes a field from calculation field list and updates the calculation order of the fields.</summary>
        /// <param name="formField">The calculation field being removed from a document.</param>
        public void RemoveCalculationField(DradeZa.Forms.AcroFormField formField)
        {
            // The form is taken from the active document, not from formField.Document, so the
            // removal works on the calculation list of whatever document is currently in view.
            var acroform = Redline.Core.ActiveDocument.DocCatalog.AcroForm;

            // When the field has a parent and is not itself in the calculation list, the parent is
            // what gets removed from the calculation list and what is tested for the combo box reset below.
            if (formField.Parent != null && (acroform.CalculationFields == null || !new List<AcroFormField>(acroform.CalculationFields).Contains(formField)))
            {
                // if the current field does not contain a calculation action, we want to remove the parent that contains one instead
                formField = formField.Parent;
            }

            // A child that is not in the list is replaced by its parent even when the parent is
            // not in the list either, so the parent is what gets passed here in that case too.
            acroform.RemoveCalculationField(formField);

            // This test runs after the parent substitution, so for a substituted child field it checks the
            // parent's type. The custom text is cleared with CK_None through the
            // AcroFormFieldChoice base.
            if (formField is PDF.Forms.AcroFormFieldChoiceComboBox)
            {
                ((DradeZa.Forms.AcroFormFieldChoice)((DradeZa.Forms.AcroFormFieldChoiceComboBox)formField)).SetCustomText(CommitKeyEnu.NotCommitted, null);
            }
        }

        /// <summary>Changes a field's name when it is being referenced in calculation scripts.</summary>
        /// <param name="pField">The calculation field being renamed.</param>
        /// <param name="pNewName">The new field name.</param>
        public void RenameFieldInScripts(DradeZa.Forms.AcroFormField pField, string pNewName)
        {
            // The document context is used only for the page position that is recorded with the
            // transaction.
            var documentContext = Redline.Core.ActiveDocumentCanvas.DocumentContext;

            // Every script rewrite below falls inside this one batch, named by the localized
            // rename transaction string, so renaming touches all dependent scripts as a single
            // grouped edit.
            Redline.Core.BatchAnnotationManager.Begin(pField.Document, CoreLoc.Translated.StrTransactionRenameFieldsInCalculation, documentContext.GetPagePosition());
            // The finally block makes End run even if one script edit throws partway through, so
            // the batch is never left open.
            try
            {
                // Only fields in the calculation order list are scanned. Format, keystroke or
                // validation scripts that mention the old name are not rewritten here.
                foreach (var current in pField.Document.DocCatalog.AcroForm.CalculationFields)
                {
                    // Fields are compared by reference, so the renamed field's own calculation
                    // script is skipped.
                    if (current != pField)
                    {
                        string csScript = current.ActionFieldCalculate.Code.Script;
                        // Contains is a cheap case-sensitive pre-check. A script that holds the
                        // name only inside a longer name passes it and is then rewritten with
                        // unchanged text. Example: renaming price to cost turns "price" and
                        // "price.tax" into "cost" and "cost.tax", because the lookbehind allows a
                        // start after a quote and the lookahead allows a following dot. It leaves
                        // "unitprice" and "a.price" alone. The lambda makes the new name literal,
                        // so a "$" in it is not read as a group reference.
                        if (csScript.Contains(pField.NameFull))
                        {
                            // Case-sensitive replacement of every whole occurrence of the full
                            // name, including one inside a string literal, but not one inside a
                            // longer name.
                            csScript = Regex.Replace(csScript, @"(?<![\w.])" + Regex.Escape(pField.NameFull) + @"(?!\w)", m => pNewName);
                            (current.ActionFieldCalculate).EditJavaScriptCode(csScript, true);
                        }
                    }
                }
            }
            finally
            {
                // Paired with the Begin above on the same document, whether or not any script
                // changed.
                Redline.Core.BatchAnnotationManager.End(pField.Document);
            }
            // Runs after the batch has closed, so the panel is refreshed only once, after all
            // edits.
            RefreshDisplay();
        }

        /// <summary>
        /// Opens the JavaScript editor for the field's calculation. On OK, an empty script removes
        /// the field's calculation entirely, and a non-empty one is stored, registered in the
        /// calculation order and run.
        /// </summary>
        private void buttonCustomCalculationField_Click(object sender, EventArgs e)
        {
            if (ActiveAnnotation is PDF.Annotations.AnnotationWidget && (((PDF.Annotations.AnnotationWidget)ActiveAnnotation).FormField != null))
            {
                DradeZa.Forms.AcroFormField formField = ((PDF.Annotations.AnnotationWidget)ActiveAnnotation).FormField;
                if (formField == null)
                {
                    return;
                }
                // The document JavaScript button is shown in the dialog before it opens.
                var dialog = new DialogJavascriptEditor(_messageManager);
                dialog.ShowDocumentJavascriptButton(true);
                // Captured before the dialog opens, so the decision below about creating a new
                // action reflects the state the field had when the button was clicked.
                ActionJavaScript existingAction = formField.ActionFieldCalculate;
                // Only a custom calculation is handed to the dialog. For simplified or operation
                // calculations the dialog's JavascriptAction is left unset, even though such a
                // field may already carry a calculate action.
                if (formField.GetCalculationCategory() == AcroFormField.CalculationCategory.Custom)
                {
                    dialog.JavascriptAction = existingAction;
                }

                // ShowDialog returns a nullable bool, so both false and null count as cancel and
                // leave the field and the panel unchanged.
                if (dialog.ShowDialog(Handle) == true)
                {
                    var documentContext = Redline.Core.ActiveDocumentCanvas.DocumentContext;

                    Redline.Core.BatchAnnotationManager.Begin(formField.Document, CoreLoc.Translated.StrTransactionEditCustomCalculationField, documentContext.GetPagePosition());
                    try
                    {
                        // The combo box and the script text box are set before the document is
                        // changed, so the panel reflects the dialog result in both branches,
                        // including the empty-script branch.
                        comboBoxFieldCalculate.SelectedIndex = 3;
                        var script = dialog.Code;
                        textBoxCalculationCustomScript.Text = script;
                        // This runs before AddCalculationField. For a field not yet in the
                        // calculation list, IndexOf returns -1 and the warning stays hidden. An
                        // empty script also leaves it hidden.
                        CheckCalculationOrderConflict(formField, script);
                        if (string.IsNullOrEmpty(script))
                        {
                            // The action is cleared first. RemoveCalculationField then chooses
                            // between the field and its parent only by list membership, not by
                            // whether an action is present.
                            formField.ActionFieldCalculate = null;
                            RemoveCalculationField(formField);
                            UpdateAnnotation();
                        }
                        else
                        {
                            // A new action is created only when the field had none. An existing
                            // action, even one from a simplified or operation calculation, has its
                            // code overwritten instead.
                            if (existingAction == null)
                            {
                                formField.NewCalculationAction();
                            }

                            formField.ActionFieldCalculate.EditJavaScriptCode(script, true);
                            UpdateAnnotation();
                            // The field is added to the calculation order after the annotation
                            // update, and its calculation is then run with the field itself as the
                            // argument, in that order.
                            AddCalculationField(formField);
                            formField.ProcessCalculate(formField);
                        }
                    }
                    finally
                    {
                        // Closes the batch opened above, even if any step in the try block threw.
                        Redline.Core.BatchAnnotationManager.End(formField.Document);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the list of source field names from the comma-separated text box and passes it
        /// to UpdateSimpleCalculation. This happens without a batch of its own in this handler.
        /// </summary>
        private void comboBoxCalculationOperations_SelectedIndexChanged(object sender, EventArgs e)
        {
            // While the panel is being filled, changing the combo box programmatically must not
            // write a calculation back to the field.
            if (m_bLoading)
            {
                return;
            }

            if (ActiveAnnotation is PDF.Annotations.AnnotationWidget && ((PDF.Annotations.AnnotationWidget)ActiveAnnotation).FormField != null)
            {
                DradeZa.Forms.AcroFormField formField = ((PDF.Annotations.AnnotationWidget)ActiveAnnotation).FormField;
                if (formField == null)
                {
                    return;
                }

                List<string> fieldNames = new List<string>();
                // Example: " a, b ,,c" splits to " a", " b " and "c", and trimming gives a, b and
                // c. An entry made only of spaces, as in "a, ,b", survives the split and is added
                // as an empty string.
                string[] parts = textBoxCalculationFieldNames.Text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts != null)
                {
                    foreach (string fieldName in parts)
                    {
                        fieldNames.Add(fieldName.Trim());
                    }
                }

                UpdateSimpleCalculation(formField, fieldNames);
            }
        }

        /// <summary>
        /// Shows exactly one format group box for the selected category, then refreshes the format
        /// controls. The index is cast straight to FormatCategory, so the combo box items must be
        /// in the enum's order. The default branch covers None, no selection (-1) and any index
        /// outside the enum.
        /// </summary>
        private void comboBoxFormatCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (comboBoxFormatCategory.SelectedIndex)
            {
                case (int)AcroFormField.FormatCategory.Numeric:
                    groupBoxFormatNone.Visible = false;
                    groupBoxFormatNumber.Visible = true;
                    groupBoxFormatPercentage.Visible = false;
                    groupBoxFormatDate.Visible = false;
                    groupBoxFormatTime.Visible = false;
                    groupBoxFormatCustom.Visible = false;
                    groupBoxFormatSpecial.Visible = false;
                    break;
                case (int)AcroFormField.FormatCategory.Percentage:
                    groupBoxFormatNone.Visible = false;
                    groupBoxFormatNumber.Visible = false;
                    groupBoxFormatPercentage.Visible = true;
                    groupBoxFormatDate.Visible = false;
                    groupBoxFormatTime.Visible = false;
                    groupBoxFormatCustom.Visible = false;
                    groupBoxFormatSpecial.Visible = false;
                    break;
                case (int)AcroFormField.FormatCategory.Date:
                    groupBoxFormatNone.Visible = false;
                    groupBoxFormatNumber.Visible = false;
                    groupBoxFormatPercentage.Visible = false;
                    groupBoxFormatDate.Visible = true;
                    groupBoxFormatTime.Visible = false;
                    groupBoxFormatCustom.Visible = false;
                    groupBoxFormatSpecial.Visible = false;
                    break;
                case (int)AcroFormField.FormatCategory.Time:
                    groupBoxFormatNone.Visible = false;
                    groupBoxFormatNumber.Visible = false;
                    groupBoxFormatPercentage.Visible = false;
                    groupBoxFormatDate.Visible = false;
                    groupBoxFormatTime.Visible = true;
                    groupBoxFormatCustom.Visible = false;
                    groupBoxFormatSpecial.Visible = false;
                    break;
                case (int)AcroFormField.FormatCategory.Special:
                    groupBoxFormatNone.Visible = false;
                    groupBoxFormatNumber.Visible = false;
                    groupBoxFormatPercentage.Visible = false;
                    groupBoxFormatDate.Visible = false;
                    groupBoxFormatTime.Visible = false;
                    groupBoxFormatCustom.Visible = false;
                    groupBoxFormatSpecial.Visible = true;
                    break;
                case (int)AcroFormField.FormatCategory.Custom:
                    groupBoxFormatNone.Visible = false;
                    groupBoxFormatNumber.Visible = false;
                    groupBoxFormatPercentage.Visible = false;
                    groupBoxFormatDate.Visible = false;
                    groupBoxFormatTime.Visible = false;
                    groupBoxFormatCustom.Visible = true;
                    groupBoxFormatSpecial.Visible = false;
                    break;

                case (int)AcroFormField.FormatCategory.None:
                default:
                    groupBoxFormatNone.Visible = true;
                    groupBoxFormatNumber.Visible = false;
                    groupBoxFormatPercentage.Visible = false;
                    groupBoxFormatDate.Visible = false;
                    groupBoxFormatTime.Visible = false;
                    groupBoxFormatCustom.Visible = false;
                    groupBoxFormatSpecial.Visible = false;
                    break;
            }

            // Runs even while loading so the controls get filled. Outside loading it also replaces
            // the field's format and keystroke actions with new ones for the chosen category, so a
            // user's category change discards the previous scripts.
            this.PopulateFormatControls();

            // The view refresh is skipped during loading, because nothing in the document has
            // changed yet.
            if (m_bLoading)
            {
                return;
            }

            // Refreshes the document view with the Background refresh flag after a user-initiated
            // category change.
            Redline.Core.DoViewRefresh(ActiveAnnotation.Document, GraphicsUtil.RefreshFlags.Background);
        }

        /// <summary>
        /// Shows the warning label when the script text mentions the full name of any field that
        /// comes after this field in the calculation order. Example: for an order A, B, C and field
        /// B with script "A + C", i starts at 1, the loop checks C at index 2, finds it, and shows
        /// the warning.
        /// </summary>
        private void CheckCalculationOrderConflict(DradeZa.Forms.AcroFormField pCalculatedField, string pCalculationScript)
        {
            // Reset first, so a warning left over from a previously shown field does not persist
            // when no conflict is found.
            lblCalculationWarning.Visible = false;

            var calculationTree = new List<AcroFormField>(pCalculatedField.Document.DocCatalog.AcroForm.CalculationFields);
            // A field that is not in the calculation list gives -1, and no warning is possible.
            int i = calculationTree.IndexOf(pCalculatedField);
            if (i >= 0 && !string.IsNullOrEmpty(pCalculationScript))
            {
                // Only fields after this one are checked, because earlier fields are calculated
                // before it and can be referenced without a conflict.
                for (i = i + 1; i < calculationTree.Count; i++)
                {
                    // The match is a case-insensitive substring test, so a later field named "C"
                    // also matches inside a longer word such as "Count" in the script.
                    if (pCalculationScript.IndexOf(calculationTree[i].NameFull, StringComparison.InvariantCultureIgnoreCase) >= 0)
                    {
                        this.lblCalculationWarning.Visible = true;
                        // One match is enough to show the warning, so the scan stops at the first
                        // one.
                        return;
                    }
                }
            }
        }

        /// <summary>Checks whether the calculation script of the current field includes the next fields on the calculation
        /// order. If this happens, calculation of default and calculated value won't follow the calculation order.</summary>
        /// <param name="pFormField">The field being analyzed.</param>
        public void CheckCalculationOrderConflict(DradeZa.Forms.AcroFormField pFormField)
        {
            // Hidden before any test, so a null field or a field with no calculation always ends
            // with the warning hidden.
            this.lblCalculationWarning.Visible = false;
            if (pFormField == null)
            {
                return;
            }

            // Chooses the text to scan according to how the calculation is stored. The private
            // overload then does the order check.
            switch (pFormField.GetCalculationCategory())
            {
                case AcroFormField.CalculationCategory.Custom:
                    string calculationScript = pFormField.ActionFieldCalculate.Code.Script;
                    CheckCalculationOrderConflict(pFormField, calculationScript);
                    break;
                case AcroFormField.CalculationCategory.Simplified:
                    // For a simplified calculation, the script returned by
                    // GetCalculationSimplifiedScript is scanned.
                    string scriptSimplified = pFormField.GetCalculationSimplifiedScript();
                    CheckCalculationOrderConflict(pFormField, scriptSimplified);
                    break;
                case AcroFormField.CalculationCategory.Operation:
                    string operation;
                    string fieldNames;
                    // For an operation calculation, only the field-name list is scanned. The
                    // operation name itself is ignored.
                    pFormField.GetSimpleCalculationParams(out operation, out fieldNames);
                    CheckCalculationOrderConflict(pFormField, fieldNames);
                    break;
                case AcroFormField.CalculationCategory.None:
                default:
                    break;
            }
        }

        /// <summary>
        /// Fills the controls of the current format category from the field's stored actions. When
        /// not loading, it first creates new format and keystroke actions for the category selected
        /// in the combo box and resets validation.
        /// </summary>
        protected void PopulateFormatControls()
        {
            if (!(ActiveAnnotation is PDF.Annotations.AnnotationWidget) || ((PDF.Annotations.AnnotationWidget)ActiveAnnotation).FormField == null)
            {
                return;
            }

            var widget = ((PDF.Annotations.AnnotationWidget)ActiveAnnotation);
            var formField = widget.FormField;

            // create empty JS actions
            if (!m_bLoading)
            {
                if (formField == null)
                {
                    return;
                }

                // Supplies the page position recorded with the new-format transaction.
                var documentContext = Redline.Core.ActiveDocumentCanvas.DocumentContext;
                Redline.Core.BatchAnnotationManager.Begin(formField.Document, CoreLoc.Translated.StrTransactionNewFormat, documentContext.GetPagePosition());
                try
                {
                    // The category comes from the combo box index, not from the field, so the new
                    // actions follow the user's choice.
                    formField.NewFormatAction((AcroFormField.FormatCategory)comboBoxFormatCategory.SelectedIndex);
                    formField.NewKeystrokeAction((AcroFormField.FormatCategory)comboBoxFormatCategory.SelectedIndex);
                    // Validation is reset whenever the format category is changed by the user.
                    formField.ResetValidationAction();
                    // The field is rebuilt inside the same batch, so the action changes and the
                    // rebuild are grouped together.
                    UpdateAnnotation2();
                }
                finally
                {
                    Redline.Core.BatchAnnotationManager.End(formField.Document);
                }

                // Runs after the batch has closed, once validation has been reset.
                InitializeFieldValidateTab();
            }

            // The category is read back from the field rather than from the combo box, and the
            // matching Populate method parses that field's stored actions.
            switch (formField.GetFormatCategory())
            {
                case AcroFormField.FormatCategory.Custom:
                    this.PopulateCustomFormatControls();
                    break;
                case AcroFormField.FormatCategory.Special:
                    this.PopulateSpecialFormatControls();
                    break;
                case AcroFormField.FormatCategory.Time:
                    this.PopulateTimeFormatControls();
                    break;
                case AcroFormField.FormatCategory.Date:
                    this.PopulateDateFormatControls();
                    break;
                case AcroFormField.FormatCategory.Numeric:
                    this.PopulateNumberFormatControls();
                    break;
                case AcroFormField.FormatCategory.Percentage:
                    this.PopulatePercentageFormatControls();
                    break;

                case AcroFormField.FormatCategory.None:
                default:
                    this.PopulateNoFormatControls();
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the field after a format change. For a child field it rebuilds the parent tree
        /// first and then the field itself, so a child listed among its parent's Kids is rebuilt
        /// twice. A top-level field goes through UpdateAnnotation(false) instead.
        /// </summary>
        protected void UpdateAnnotation2()
        {
            // Does nothing while loading, so filling the panel never triggers rebuilds.
            if (m_bLoading)
            {
                return;
            }

            if (!(ActiveAnnotation is PDF.Annotations.AnnotationWidget) || ((PDF.Annotations.AnnotationWidget)ActiveAnnotation).FormField == null)
            {
                return;
            }

            var widget = ((PDF.Annotations.AnnotationWidget)ActiveAnnotation);
            var formField = widget.FormField;

            if (formField.Parent != null)
            {
                this.RebuildField(formField.Parent);
                this.RebuildField(formField);
            }
            else
            {
                this.UpdateAnnotation(false);
            }
        }

        /// <summary>
        /// Rebuilds a field, then its widget, then each of its kids recursively. Every level opens
        /// its own batch on the active context's document, so the batches nest as deep as the field
        /// tree.
        /// </summary>
        protected void RebuildField(DradeZa.Forms.AcroFormField field)
        {
            if (field == null)
            {
                return;
            }

            var documentContext = Redline.Core.ActiveDocumentCanvas.DocumentContext;
            var pCurrentPage = documentContext.ActivePage;
            // The transaction name is the literal "RebuildField", not a localized string, and it
            // uses the active context's document rather than field.Document.
            Redline.Core.BatchAnnotationManager.Begin(documentContext.Document, "RebuildField", documentContext.GetPagePosition());
            try
            {
                // The widget is put into edit state before its own Rebuild, and this happens after
                // the field itself has been rebuilt.
                field.Rebuild();
                if (field.Widget != null)
                {
                    ((PDF.Annotations.Annotation)field.Widget).Edit();
                    ((PDF.Annotations.Annotation)field.Widget).Rebuild();
                }

                if (field.Kids == null)
                {
                    // Returning inside the try still runs the finally block, so End is called for
                    // leaf fields too.
                    return;
                }

                foreach (var kid in field.Kids)
                {
                    // Each kid opens a nested Begin/End inside this field's batch.
                    this.RebuildField(kid);
                }
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(documentContext.Document);
            }
        }

        /// <summary>
        /// The None category has no controls to fill.
        /// </summary>
        protected void PopulateNoFormatControls()
        {
        }

        /// <summary>
        /// Copies the raw format and keystroke scripts into the custom text boxes. When an action
        /// is missing, its text box keeps whatever text it already had.
        /// </summary>
        protected void PopulateCustomFormatControls()
        {
            if (!(ActiveAnnotation is PDF.Annotations.AnnotationWidget) || ((PDF.Annotations.AnnotationWidget)ActiveAnnotation).FormField == null)
            {
                return;
            }

            var widget = ((PDF.Annotations.AnnotationWidget)ActiveAnnotation);
            var formField = widget.FormField;
            if (formField == null)
            {
                return;
            }

            ActionJavaScript actionFormat = formField.ActionFieldFormat;
            if (actionFormat != null)
            {
                textBoxCustomFormat.Text = actionFormat.Code.Script;
            }

            ActionJavaScript actionKeyStroke = formField.ActionFieldKeyStroke;
            if (actionKeyStroke != null)
            {
                textBoxCustomKeyStrokeFormat.Text = actionKeyStroke.Code.Script;
            }
        }

        /// <summary>
        /// Selects the matching special format preset. If the stored format is not a preset, it
        /// selects the list's last entry and shows the raw format in the custom text box.
        /// </summary>
        protected void PopulateSpecialFormatControls()
        {
            if (!(ActiveAnnotation is PDF.Annotations.AnnotationWidget) || ((PDF.Annotations.AnnotationWidget)ActiveAnnotation).FormField == null)
            {
                return;
            }

            var widget = ((PDF.Annotations.AnnotationWidget)ActiveAnnotation);
            var formField = widget.FormField;
            if (formField == null)
            {
                return;
            }

            // Falls back to the keystroke action when there is no format action. Only this special
            // category does that.
            var action = formField.ActionFieldFormat;
            if (action == null)
            {
                action = formField.ActionFieldKeyStroke;
            }

            // A null result from CreateFromAction, meaning the action is missing or not
            // recognized, leaves the controls as they were.
            ActionFormatSpecial format = ActionFormatSpecial.CreateFromAction(action);
            if (format == null)
            {
                return;
            }

            // An index of -1 means the stored format is not one of the listed presets.
            if (format.SpecialFormatIndex != -1)
            {
                listBoxSpecialFormats.SelectedIndex = format.SpecialFormatIndex;
            }
            else
            {
                var items = listBoxSpecialFormats.Items.Count;
                listBoxSpecialFormats.SelectedIndex = items - 1;
                textBoxSpecialFormatCustom.Visible = true;
                textBoxSpecialFormatCustom.Text = format.SpecialFormat;
            }
        }

        /// <summary>
        /// Same pattern as the special formats, but it reads only the format action, with no
        /// keystroke fallback.
        /// </summary>
        protected void PopulateTimeFormatControls()
        {
            if (!(ActiveAnnotation is PDF.Annotations.AnnotationWidget) || ((PDF.Annotations.AnnotationWidget)ActiveAnnotation).FormField == null)
            {
                return;
            }

            var widget = ((PDF.Annotations.AnnotationWidget)ActiveAnnotation);
            var formField = widget.FormField;
            if (formField == null)
            {
                return;
            }

            ActionFormatTime format = ActionFormatTime.CreateFromAction(formField.ActionFieldFormat);
            if (format == null)
            {
                return;
            }

            if (format.TimeFormatIndex != -1)
            {
                listBoxTimeFormats.SelectedIndex = format.TimeFormatIndex;
            }
            else
            {
                var items = listBoxTimeFormats.Items.Count;
                listBoxTimeFormats.SelectedIndex = items - 1;
                textBoxTimeFormatCustom.Visible = true;
                textBoxTimeFormatCustom.Text = format.TimeFormat;
            }
        }

        /// <summary>
        /// Selects the date preset. If the preset index is -1, it first looks for a list item whose
        /// text equals the stored format exactly, and uses the last entry with the custom text box
        /// only when none matches.
        /// </summary>
        protected void PopulateDateFormatControls()
        {
            if (!(ActiveAnnotation is PDF.Annotations.AnnotationWidget) || ((PDF.Annotations.AnnotationWidget)ActiveAnnotation).FormField == null)
            {
                return;
            }

            var widget = ((PDF.Annotations.AnnotationWidget)ActiveAnnotation);
            var formField = widget.FormField;
            if (formField == null)
            {
                return;
            }

            ActionFormatDate format = ActionFormatDate.CreateFromAction(formField.ActionFieldFormat);
            if (format == null)
            {
                return;
            }

            if (format.DateFormatIndex != -1)
            {
                listBoxDateFormats.SelectedIndex = format.DateFormatIndex;
            }
            else
            {
                // Example: a stored format equal to the text of item 4 selects index 4 and
                // returns, leaving the custom text box untouched.
                var items = listBoxDateFormats.Items.Count;
                for (int i = 0; i < items; i++)
                {
                    if ((string)listBoxDateFormats.Items[i] == format.DateFormat)
                    {
                        this.listBoxDateFormats.SelectedIndex = i;
                        return;
                    }
                }
                this.listBoxDateFormats.SelectedIndex = items - 1; //SelectedIndex will trigger OnSelected Index changed
                this.textBoxDateFormatCustom.Visible = true;
                this.textBoxDateFormatCustom.Text = format.DateFormat;
            }
        }

        /// <summary>
        /// Sets the percentage decimal places and separator combo boxes from the indices parsed out
        /// of the format action.
        /// </summary>
        protected void PopulatePercentageFormatControls()
        {
            if (!(ActiveAnnotation is PDF.Annotations.AnnotationWidget) || ((PDF.Annotations.AnnotationWidget)ActiveAnnotation).FormField == null)
            {
                return;
            }

            var widget = ((PDF.Annotations.AnnotationWidget)ActiveAnnotation);
            var formField = widget.FormField;
            if (formField == null)
            {
                return;
            }

            var format = ActionFormatPercentage.CreateFromAction(formField.ActionFieldFormat);
            if (format == null)
            {
                return;
            }

            comboBoxTextFieldPercentageDecimalPlaces.SelectedIndex = format.DecimalPlacesIndex;
            comboBoxTextFieldPercentageSeparatorStyle.SelectedIndex = format.SeparatorStyleIndex;
        }

        /// <summary>
        /// Fills every numeric option from the parsed format action, decoding the negative style
        /// into two check boxes and the currency placement into one of four symbol locations.
        /// </summary>
        protected void PopulateNumberFormatControls()
        {
            if (!(ActiveAnnotation is PDF.Annotations.AnnotationWidget) || ((PDF.Annotations.AnnotationWidget)ActiveAnnotation).FormField == null)
            {
                return;
            }

            var widget = ((PDF.Annotations.AnnotationWidget)ActiveAnnotation);
            var formField = widget.FormField;
            if (formField == null)
            {
                return;
            }

            var format = ActionFormatNumeric.CreateFromAction(formField.ActionFieldFormat);
            if (format == null)
            {
                return;
            }

            this.comboBoxTextFieldDecimalPlaces.SelectedIndex = format.DecimalPlacesIndex;
            this.comboBoxTextFieldSeparatorStyle.SelectedIndex = format.SeparatorStyleIndex;
            this.comboBoxTextFieldCurrencySymbol.Text = format.GetDisplayCurrencySymbol();
            // Decodes NegativeStyle: values 2 and 3 check the parentheses box and values 1 and 3
            // check the red text box. For example, 3 checks both boxes.
            this.checkBoxTextFieldShowParentheses.Checked = (format.NegativeStyle == 2 || format.NegativeStyle == 3);
            this.checkBoxTextFieldUseRedText.Checked = (format.NegativeStyle == 1 || format.NegativeStyle == 3);

            // These four tests mirror the mapping in the symbol location handler. When the symbol
            // is not prepended, only AfterWithSpace matters and gives 2 or 3. When it is
            // prepended, only BeforeWithSpace matters and gives 0 or 1, so exactly one test
            // matches.
            if (format.AfterWithSpace && !format.CurrencyPrepend)
            {
                this.comboBoxTextFieldSymbolLocation.SelectedIndex = 2;
            }

            if (!format.AfterWithSpace && !format.CurrencyPrepend)
            {
                this.comboBoxTextFieldSymbolLocation.SelectedIndex = 3;
            }

            if (format.BeforeWithSpace && format.CurrencyPrepend)
            {
                this.comboBoxTextFieldSymbolLocation.SelectedIndex = 0;
            }

            if (!format.BeforeWithSpace && format.CurrencyPrepend)
            {
                this.comboBoxTextFieldSymbolLocation.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// The numeric handlers share one pattern: parse the format action, change one property,
        /// regenerate both the format and keystroke scripts from the same object, write them back
        /// and rebuild, all in one batch. A format action that does not parse as numeric makes the
        /// handler return before any batch opens.
        /// </summary>
        private void comboBoxTextFieldDecimalPlaces_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            if (!(ActiveAnnotation is PDF.Annotations.AnnotationWidget) || ((PDF.Annotations.AnnotationWidget)ActiveAnnotation).FormField == null)
            {
                return;
            }

            var widget = ((PDF.Annotations.AnnotationWidget)ActiveAnnotation);
            var formField = widget.FormField;
            if (formField == null)
            {
                return;
            }

            ActionJavaScript actionFormat = formField.ActionFieldFormat;
            ActionJavaScript actionKeystroke = formField.ActionFieldKeyStroke;
            ActionFormatNumeric format = ActionFormatNumeric.CreateFromAction(actionFormat);
            if (format == null)
            {
                return;
            }

            var documentContext = Redline.Core.ActiveDocumentCanvas.DocumentContext;
            Redline.Core.BatchAnnotationManager.Begin(formField.Document, CoreLoc.Translated.StrTransactionNewFormat, documentContext.GetPagePosition());
            try
            {
                // Writes the selected decimal places index into the parsed format object.
                format.DecimalPlacesIndex = this.comboBoxTextFieldDecimalPlaces.SelectedIndex;
                // Both scripts come from the same format object, so display formatting and
                // keystroke handling stay consistent.
                string js = format.ToString();
                string js2 = format.ToStringKeyStroke();

                actionFormat.EditJavaScriptCode(js, true);
                actionKeystroke.EditJavaScriptCode(js2, true);
                // Rebuilds the field inside the batch, so the script edits and the rebuild are
                // grouped together.
                UpdateAnnotation2();
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(formField.Document);
            }
        }

        /// <summary>
        /// Same parse, change, regenerate and rebuild pattern, applied to the separator style
        /// index.
        /// </summary>
        private void comboBoxTextFieldSeparatorStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            if (!(ActiveAnnotation is PDF.Annotations.AnnotationWidget) || ((PDF.Annotations.AnnotationWidget)ActiveAnnotation).FormField == null)
            {
                return;
            }

            var widget = ((PDF.Annotations.AnnotationWidget)ActiveAnnotation);
            var formField = widget.FormField;
            if (formField == null)
            {
                return;
            }

            ActionJavaScript actionFormat = formField.ActionFieldFormat;
            ActionJavaScript actionKeystroke = formField.ActionFieldKeyStroke;
            ActionFormatNumeric format = ActionFormatNumeric.CreateFromAction(actionFormat);
            if (format == null)
            {
                return;
            }

            var documentContext = Redline.Core.ActiveDocumentCanvas.DocumentContext;
            Redline.Core.BatchAnnotationManager.Begin(formField.Document, CoreLoc.Translated.StrTransactionNewFormat, documentContext.GetPagePosition());
            try
            {
                format.SeparatorStyleIndex = this.comboBoxTextFieldSeparatorStyle.SelectedIndex;
                string js = format.ToString();
                string js2 = format.ToStringKeyStroke();

                actionFormat.EditJavaScriptCode(js, true);
                actionKeystroke.EditJavaScriptCode(js2, true);
                UpdateAnnotation2();
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(formField.Document);
            }
        }

        /// <summary>
        /// Same pattern, but the symbol is read from the combo box's Text and converted back by
        /// SetDisplayCurrencySymbol, the counterpart of GetDisplayCurrencySymbol used when the
        /// controls are filled.
        /// </summary>
        private void comboBoxTextFieldCurrencySymbol_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            if (!(ActiveAnnotation is PDF.Annotations.AnnotationWidget) || ((PDF.Annotations.AnnotationWidget)ActiveAnnotation).FormField == null)
            {
                return;
            }

            var widget = ((PDF.Annotations.AnnotationWidget)ActiveAnnotation);
            var formField = widget.FormField;
            if (formField == null)
            {
                return;
            }

            ActionJavaScript actionFormat = formField.ActionFieldFormat;
            ActionJavaScript actionKeystroke = formField.ActionFieldKeyStroke;
            ActionFormatNumeric format = ActionFormatNumeric.CreateFromAction(actionFormat);
            if (format == null)
            {
                return;
            }

            var documentContext = Redline.Core.ActiveDocumentCanvas.DocumentContext;
            Redline.Core.BatchAnnotationManager.Begin(formField.Document, CoreLoc.Translated.StrTransactionNewFormat, documentContext.GetPagePosition());
            try
            {
                format.SetDisplayCurrencySymbol(this.comboBoxTextFieldCurrencySymbol.Text);
                string js = format.ToString();
                string js2 = format.ToStringKeyStroke();
                actionFormat.EditJavaScriptCode(js, true);
                actionKeystroke.EditJavaScriptCode(js2, true);
                UpdateAnnotation2();
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(formField.Document);
            }
        }

        /// <summary>
        /// Turns the selected symbol location into the three placement flags and rewrites both
        /// scripts.
        /// </summary>
        private void comboBoxTextFieldSymbolLocation_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            if (!(ActiveAnnotation is PDF.Annotations.AnnotationWidget) || ((PDF.Annotations.AnnotationWidget)ActiveAnnotation).FormField == null)
            {
                return;
            }

            var widget = ((PDF.Annotations.AnnotationWidget)ActiveAnnotation);
            var formField = widget.FormField;
            if (formField == null)
            {
                return;
            }

            ActionJavaScript actionFormat = formField.ActionFieldFormat;
            ActionJavaScript actionKeystroke = formField.ActionFieldKeyStroke;
            var format = ActionFormatNumeric.CreateFromAction(actionFormat);
            if (format == null)
            {
                return;
            }

            var documentContext = Redline.Core.ActiveDocumentCanvas.DocumentContext;
            Redline.Core.BatchAnnotationManager.Begin(formField.Document, CoreLoc.Translated.StrTransactionNewFormat, documentContext.GetPagePosition());
            try
            {
                // 0 puts the symbol before with a space, 1 before without one, 2 after with a
                // space and 3 after without one. Any other index, such as -1, leaves the flags
                // unchanged, but the scripts are still regenerated and written.
                switch (this.comboBoxTextFieldSymbolLocation.SelectedIndex)
                {
                    case 0:
                        format.BeforeWithSpace = true;
                        format.AfterWithSpace = false;
                        format.CurrencyPrepend = true;
                        break;
                    case 1:
                        format.BeforeWithSpace = false;
                        format.AfterWithSpace = false;
                        format.CurrencyPrepend = true;
                        break;
                    case 2:
                        format.BeforeWithSpace = false;
                        format.AfterWithSpace = true;
                        format.CurrencyPrepend = false;
                        break;
                    case 3:
                        format.BeforeWithSpace = false;
                        format.AfterWithSpace = false;
                        format.CurrencyPrepend = false;
                        break;
                }

                string js = format.ToString();
                string js2 = format.ToStringKeyStroke();
                actionFormat.EditJavaScriptCode(js, true);
                actionKeystroke.EditJavaScriptCode(js2, true);
                UpdateAnnotation2();
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(formField.Document);
            }
        }

        /// <summary>
        /// Both check boxes go through one method, which recomputes the style from both boxes.
        /// </summary>
        private void checkBoxTextFieldShowParentheses_CheckedChanged(object sender, EventArgs e)
        {
            SetNegativeStyle();
        }

        private void checkBoxTextFieldUseRedText_CheckedChanged(object sender, EventArgs e)
        {
            SetNegativeStyle();
        }

        /// <summary>Writes the negative number style the two check boxes give (1 red text, 2 parentheses, 3 both, 0 neither) into the field's number format.</summary>
        protected void SetNegativeStyle()
        {
            // While loading, setting the check boxes from the stored style must not write it back.
            if (m_bLoading)
            {
                return;
            }

            if (!(ActiveAnnotation is PDF.Annotations.AnnotationWidget) || ((PDF.Annotations.AnnotationWidget)ActiveAnnotation).FormField == null)
            {
                return;
            }

            var formField = ((PDF.Annotations.AnnotationWidget)ActiveAnnotation).FormField;
            ActionJavaScript actionFormat = formField.ActionFieldFormat;
            ActionJavaScript actionKeystroke = formField.ActionFieldKeyStroke;
            ActionFormatNumeric format = ActionFormatNumeric.CreateFromAction(actionFormat);
            if (format == null)
            {
                return;
            }

            var documentContext = Redline.Core.ActiveDocumentCanvas.DocumentContext;
            Redline.Core.BatchAnnotationManager.Begin(formField.Document, CoreLoc.Translated.StrTransactionNewFormat, documentContext.GetPagePosition());
            try
            {
                // The value is computed from both boxes, not from the one that changed, so the
                // order of toggles does not matter. Example: red checked and parentheses unchecked
                // gives 1 + 0 = 1.
                format.NegativeStyle = (this.checkBoxTextFieldUseRedText.Checked ? 1 : 0) + (this.checkBoxTextFieldShowParentheses.Checked ? 2 : 0);
                actionFormat.EditJavaScriptCode(format.ToString(), true);
                actionKeystroke.EditJavaScriptCode(format.ToStringKeyStroke(), true);
                UpdateAnnotation2();
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(formField.Document);
            }
        }
    }
}
