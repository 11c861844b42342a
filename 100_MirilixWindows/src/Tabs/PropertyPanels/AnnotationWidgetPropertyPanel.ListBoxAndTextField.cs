/*
 * Edits the form field behind the active widget annotation from the panel's list box and text
 * field controls. List box handlers cast the widget's own field. Text field handlers resolve the
 * field with GetControl, which prefers the parent field, then copy each value to that field and to
 * every text kid before calling UpdateAnnotation2 or rebuilding and refreshing the page. The
 * Initialize methods copy field state into the controls, and the shared m_bLoading flag lets the
 * text option handlers adjust enabled states during that load while skipping writes back to the
 * field. Script edits are wrapped between BatchAnnotationManager Begin and End calls labelled with
 * a localized list box script string.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using Mirilix.Core.Entitlement;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Forms;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.AcroForms;
using Mirilix.Windows.UI.WPF;
using Mirilix.Windows.View;

namespace Mirilix.Windows.Tabs.PropertyPanels
{
    using AnnotationPropertyPanel = Mirilix.Redline.DockTabs.PropertyPanels.AnnotationPropertyPanel;
    using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Provides a user interface allowing for the modification of an AnnotationWidget.
    /// </summary>
    public partial class AnnotationWidgetPropertyPanel : AnnotationPropertyPanel
    {
        /// <summary>
        /// Occurs when a state of the commit immediatelly checkbox changes.
        /// </summary>
        private void checkBoxListBoxCommitImediatelly_CheckedChanged(object sender, EventArgs e)
        {
            AnnotationWidget widget = ActiveAnnotation as AnnotationWidget;

            // Without an active widget that has a field there is nothing to edit, so the handler
            // returns before touching any control.
            if (widget == null || widget.FormField == null)
            {
                return;
            }

            // A checked commit box disables multiple selection; InitializeListBoxFieldOptionsTab
            // applies the same rule and its reverse when the tab is loaded.
            this.checkBoxListBoxMultipleSelection.Enabled = !checkBoxListBoxCommitImediatelly.Checked;

            // GetControl prefers the parent field, so the flag is set on the field that owns the
            // widget kids when such a parent is a list box.
            AcroFormFieldChoiceListBox listBox = GetControl<AcroFormFieldChoiceListBox>(widget);

            if (listBox == null)
            {
                return;
            }

            listBox.CommitOnSelChange = checkBoxListBoxCommitImediatelly.Checked;

            listBox.SynchronizeKids();

            UpdateAnnotation2();
        }

        /// <summary>
        /// Initialize Options tab.
        /// </summary>
        protected void InitializeListBoxFieldOptionsTab()
        {
            AnnotationWidget widget = ActiveAnnotation as AnnotationWidget;

            if (widget == null || widget.FormField == null)
            {
                return;
            }

            // Unlike the commit handler, this reads the widget's own field, not its parent.
            AcroFormFieldChoiceListBox listBox = widget.FormField as AcroFormFieldChoiceListBox;

            if (listBox == null)
            {
                return;
            }

            // Delete starts enabled only when the field has at least one option; a null Options
            // list counts as empty.
            buttonListBoxDeleteItem.Enabled = (listBox.Options != null && listBox.Options.Count != 0);
            textBoxListBoxItem.Text = string.Empty;
            textBoxListBoxExportValue.Text = string.Empty;
            // The checkboxes mirror the field flags; in WinForms, setting Checked to a different
            // value raises the box's CheckedChanged handler.
            checkBoxListBoxMultipleSelection.Checked = listBox.MultiSelect;
            checkBoxListBoxCommitImediatelly.Checked = listBox.CommitOnSelChange;
            checkBoxListBoxSortItems.Checked = listBox.Sort;

            // The two lines apply the exclusion both ways: checked commit disables multiple
            // selection, and checked multiple selection disables commit.
            checkBoxListBoxMultipleSelection.Enabled = !checkBoxListBoxCommitImediatelly.Checked;
            checkBoxListBoxCommitImediatelly.Enabled = !checkBoxListBoxMultipleSelection.Checked;

            // The list is rebuilt from scratch so no items from a previously shown widget remain.
            this.listBoxItemList.Items.Clear();

            // A null Options list gives a count of zero, so the loop adds nothing; only each
            // option's display text is listed, not its export value.
            int width = (listBox.Options == null) ? 0 : listBox.Options.Count;

            for (int index = 0; index < width; index++)
            {
                listBoxItemList.Items.Add(listBox.Options[index].Option);
            }

            // The list selection follows the field's selected index; -1 leaves nothing selected,
            // which then disables both move buttons.
            listBoxItemList.SelectedIndex = listBox.SelectedIndex;

            // Must run after the selection is set, because it reads SelectedIndex to decide which
            // move buttons apply.
            UpdateUpDownButtons();

            // With no items in the list, the add button is left disabled.
            if (listBoxItemList.Items.Count == 0)
            {
                this.buttonListBoxAddItem.Enabled = false;
            }
        }

        /// <summary>
        /// Enables moving the selected item of the item list up or down only where it can move.
        /// </summary>
        protected void UpdateUpDownButtons()
        {
            // Example with three items: index 0 enables only down, index 1 enables both, index 2
            // enables only up, and -1 (no selection) enables neither.
            int index = listBoxItemList.SelectedIndex;

            buttonListBoxMoveItemUp.Enabled = index > 0;
            buttonListBoxMoveItemDown.Enabled = index >= 0 && index < listBoxItemList.Items.Count - 1;
        }

        /// <summary>
        /// Returns the field of the widget as a T: its parent when the parent is one (the field whose
        /// kids the widgets are), else the widget's own field, or null when neither is a T.
        /// </summary>
        protected T GetControl<T>(AnnotationWidget pWidget) where T : AcroFormField
        {
            AcroFormField field = pWidget.FormField;

            if (field == null)
            {
                return null;
            }

            // Example: for a widget whose field is a kid of a text field,
            // GetControl<AcroFormFieldText> returns the parent; if the parent is null or another
            // type, the field itself is tried.
            return (field.Parent as T) ?? (field as T);
        }

        /// <summary>
        /// Initialize Selection Changed tab.
        /// </summary>
        protected void InitializeListBoxFieldSelectionChangedTab()
        {
            AnnotationWidget widget = ActiveAnnotation as AnnotationWidget;

            if (widget == null || widget.FormField == null)
            {
                return;
            }

            AcroFormFieldChoiceListBox listBox = widget.FormField as AcroFormFieldChoiceListBox;

            if (listBox == null)
            {
                return;
            }

            // The radio pair reflects only whether a keystroke action exists; the script text box
            // is filled only when one does.
            this.radioButtonListBoxDoNothing.Checked = listBox.ActionFieldKeyStroke == null;
            this.radioButtonListBoxExecuteScript.Checked = listBox.ActionFieldKeyStroke != null;

            if (listBox.ActionFieldKeyStroke != null)
            {
                textBoxListBoxExecuteScript.Text = listBox.ActionFieldKeyStroke.Code.Script;
            }

        }

        private void radioButtonListBoxDoNothing_CheckedChanged(object sender, EventArgs e)
        {
            // Changes raised while the panel is loading field state are ignored so loading does
            // not write back to the field.
            if (m_bLoading) return;

            // CheckedChanged also fires when this radio is unchecked; only the transition to
            // checked removes the action.
            if (radioButtonListBoxDoNothing.Checked)
            {
                radioButtonListBoxExecuteScript.Checked = false;
                AnnotationWidget widget = this.ActiveAnnotation as AnnotationWidget;

                if (widget == null || widget.FormField == null)
                {
                    return;
                }

                AcroFormFieldChoiceListBox listBox = widget.FormField as AcroFormFieldChoiceListBox;

                if (listBox == null)
                {
                    return;
                }

                // The document and page position are taken for the batch that groups the removal
                // of the keystroke action.
                DocumentContext docContext = Redline.Core.ActiveDocumentCanvas.DocumentContext;
                Document document = (listBox as AcroFormField).Document;

                Redline.Core.BatchAnnotationManager.Begin(document, CoreLoc.Translated.StrListBoxEditScript, docContext.GetPagePosition());
                // try/finally makes sure End is called for this Begin even if UpdateAnnotation
                // throws.
                try
                {
                    listBox.ActionFieldKeyStroke = null;
                    UpdateAnnotation();
                    textBoxListBoxExecuteScript.Text = string.Empty;
                }
                finally
                {
                    Redline.Core.BatchAnnotationManager.End(document);
                }
            }

        }

        private void buttonListBoxEditScript_Click(object sender, EventArgs e)
        {
            AnnotationWidget widget = ActiveAnnotation as AnnotationWidget;

            if (widget == null || widget.FormField == null)
            {
                return;
            }

            AcroFormFieldChoiceListBox listBox = widget.FormField as AcroFormFieldChoiceListBox;

            if (listBox == null)
            {
                return;
            }

            // The editor is seeded with the current keystroke action, which is null when the field
            // has no script yet.
            DialogJavascriptEditor js = new DialogJavascriptEditor(_messageManager);
            js.ShowDocumentJavascriptButton(true);

            // Captured before the dialog opens so the code below can tell whether an action has to
            // be created.
            ActionJavaScript jsAction = listBox.ActionFieldKeyStroke;

            js.JavascriptAction = jsAction;

            // Any dialog result other than true leaves the field and the controls unchanged.
            if (js.ShowDialog(this.Handle) == true)
            {
                DocumentContext docContext = Redline.Core.ActiveDocumentCanvas.DocumentContext;
                Document document = (listBox as AcroFormField).Document;

                Redline.Core.BatchAnnotationManager.Begin(document, CoreLoc.Translated.StrListBoxEditScript, docContext.GetPagePosition());
                try
                {
                    // Setting the DoNothing radio to false raises its CheckedChanged, but that
                    // handler only acts when the radio is checked, so the action is not removed
                    // here.
                    radioButtonListBoxExecuteScript.Checked = true;
                    radioButtonListBoxDoNothing.Checked = false;

                    string scriptText = js.Code;

                    textBoxListBoxExecuteScript.Text = scriptText;

                    // An empty script from the editor removes the keystroke action instead of
                    // storing empty code.
                    if (string.IsNullOrEmpty(scriptText))
                    {
                        listBox.ActionFieldKeyStroke = null;

                        UpdateAnnotation();
                    }
                    else
                    {
                        // Create new
                        if (jsAction == null)
                        {
                            // ActionFieldKeyStroke is dereferenced right after this call, so a
                            // newly created action must be in place when it returns.
                            listBox.NewJavaScriptAction();
                        }

                        // Edit JS
                        listBox.ActionFieldKeyStroke.EditJavaScriptCode(scriptText);

                        UpdateAnnotation();
                    }
                }
                finally
                {
                    Redline.Core.BatchAnnotationManager.End(document);
                }
            }
        }

        private void textBoxDefaultValue_Leave(object sender, EventArgs e)
        {
            AnnotationWidget widget = ActiveAnnotation as AnnotationWidget;

            if (widget == null || widget.FormField == null)
            {
                return;
            }

            AcroFormFieldText text = GetControl<AcroFormFieldText>(widget);

            if (text == null)
            {
                return;
            }

            // The default value goes to the resolved field and then to each text kid, so every
            // widget of a shared field gets the same default.
            text.DefaultValue = textBoxDefaultValue.Text;

            foreach (AcroFormFieldText childField in text.GetKids().OfType<AcroFormFieldText>())
            {
                childField.DefaultValue = textBoxDefaultValue.Text;
            }

            RebuildField(text);

            Redline.Core.DoViewRefresh(widget.Document, GraphicsUtil.RefreshFlags.Page);
        }

        private void textBoxTextFieldLimitOf_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the Enter key (Keys.Enter, key value 13) commits the limit; any other key
            // returns immediately.
            if (e.KeyValue != 13)
            {
                return;
            }

            AnnotationWidget widget = ActiveAnnotation as AnnotationWidget;

            if (widget == null || widget.FormField == null)
            {
                return;
            }

            AcroFormFieldText text = GetControl<AcroFormFieldText>(widget);

            if (text == null)
            {
                return;
            }

            int iMaxLen = m_iDefaultMaxLen;
            // int.TryParse always writes its out argument, so text that fails to parse gives 0
            // rather than m_iDefaultMaxLen.
            int.TryParse(textBoxTextFieldLimitOf.Text, out iMaxLen);

            // The limit goes to the resolved field and each text kid; the Leave handler repeats
            // this so leaving the box also commits the value.
            text.MaxLen = iMaxLen;

            foreach (AcroFormFieldText childField in text.GetKids().OfType<AcroFormFieldText>())
            {
                childField.MaxLen = iMaxLen;
            }

            UpdateAnnotation2();

            Redline.Core.DoViewRefresh(widget.Document, GraphicsUtil.RefreshFlags.Page);
        }

        private void textBoxTextFieldLimitOf_TextChanged(object sender, EventArgs e)
        {
            // While disabled, the box holds the "0" set when the limit checkbox is cleared;
            // returning here keeps that text from being replaced by the default.
            if (!textBoxTextFieldLimitOf.Enabled)
            {
                return;
            }

            int size = 0;

            // Text that is not a number, or is zero or negative, is replaced by m_iDefaultMaxLen;
            // for example "abc", "" and "-5" all become the default. Setting Text raises
            // TextChanged again, which stops once the text parses as positive.
            if (!int.TryParse(textBoxTextFieldLimitOf.Text, out size) || (size <= 0) || size > int.MaxValue)
                textBoxTextFieldLimitOf.Text = m_iDefaultMaxLen.ToString();

        }

        private void textBoxTextFieldLimitOf_Leave(object sender, EventArgs e)
        {
            AnnotationWidget widget = ActiveAnnotation as AnnotationWidget;

            if (widget == null || widget.FormField == null)
            {
                return;
            }

            AcroFormFieldText text = GetControl<AcroFormFieldText>(widget);

            if (text == null)
            {
                return;
            }

            // Same commit as the Enter key handler, run when focus leaves the box.
            int iMaxLen = m_iDefaultMaxLen;
            int.TryParse(textBoxTextFieldLimitOf.Text, out iMaxLen);

            text.MaxLen = iMaxLen;

            foreach (AcroFormFieldText childField in text.GetKids().OfType<AcroFormFieldText>())
            {
                childField.MaxLen = iMaxLen;
            }

            UpdateAnnotation2();

            Redline.Core.DoViewRefresh(widget.Document, GraphicsUtil.RefreshFlags.Page);
        }

        private void textBoxTextFieldCombOf_TextChanged(object sender, EventArgs e)
        {
            if (!textBoxTextFieldCombOf.Enabled)
            {
                return;
            }

            int size = 0;

            // The comb count uses the same validation and the same default as the character limit
            // box.
            if (!int.TryParse(textBoxTextFieldCombOf.Text, out size) || (size <= 0) || size > int.MaxValue)
                textBoxTextFieldCombOf.Text = m_iDefaultMaxLen.ToString();
        }

        private void textBoxTextFieldCombOf_Leave(object sender, EventArgs e)
        {
            AnnotationWidget widget = ActiveAnnotation as AnnotationWidget;

            if (widget == null || widget.FormField == null)
            {
                return;
            }

            AcroFormFieldText text = GetControl<AcroFormFieldText>(widget);

            if (text == null)
            {
                return;
            }

            int iMaxLen = m_iDefaultMaxLen;
            int.TryParse(textBoxTextFieldCombOf.Text, out iMaxLen);
            // The comb count is stored in MaxLen, the same property the character limit writes, so
            // the two boxes set one value.
            text.MaxLen = iMaxLen;

            foreach (AcroFormFieldText childField in text.GetKids().OfType<AcroFormFieldText>())
            {
                childField.MaxLen = iMaxLen;
            }

            UpdateAnnotation2();

            Redline.Core.DoViewRefresh(widget.Document, GraphicsUtil.RefreshFlags.Page);
        }

        private void textBoxTextFieldCombOf_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyValue != 13)
            {
                return;
            }

            AnnotationWidget widget = ActiveAnnotation as AnnotationWidget;

            if (widget == null || widget.FormField == null)
            {
                return;
            }

            AcroFormFieldText text = GetControl<AcroFormFieldText>(widget);

            if (text == null)
            {
                return;
            }

            int iMaxLen = m_iDefaultMaxLen;
            int.TryParse(textBoxTextFieldCombOf.Text, out iMaxLen);

            // Enter commits the comb count exactly as the Leave handler does.
            text.MaxLen = iMaxLen;

            foreach (AcroFormFieldText childField in text.GetKids().OfType<AcroFormFieldText>())
            {
                childField.MaxLen = iMaxLen;
            }

            UpdateAnnotation2();

            Redline.Core.DoViewRefresh(widget.Document, GraphicsUtil.RefreshFlags.Page);

        }

        private void checkBoxTextFieldMultiline_CheckedChanged(object sender, EventArgs e)
        {
            AnnotationWidget widget = ActiveAnnotation as AnnotationWidget;

            if (widget == null || widget.FormField == null)
            {
                return;
            }

            AcroFormFieldText text = GetControl<AcroFormFieldText>(widget);

            if (text == null)
            {
                return;
            }

            // Multiline conflicts with password, comb and file selection, so checking it disables
            // those; unchecking recomputes every option through EnableOptions.
            if (checkBoxTextFieldMultiline.Checked)
            {
                checkBoxTextFieldPassword.Enabled = false;
                checkBoxtextFieldComb.Enabled = false;
                checkBoxTextFieldUsedForFileSelection.Enabled = false;
            }
            else
            {
                EnableOptions();
            }

            // Enabled states above are applied even while loading so the controls match the loaded
            // field; only the write to the field is skipped.
            if (m_bLoading)
            {
                return;
            }

            text.Multiline = checkBoxTextFieldMultiline.Checked;

            foreach (AcroFormFieldText childField in text.GetKids().OfType<AcroFormFieldText>())
            {
                childField.Multiline = checkBoxTextFieldMultiline.Checked;
            }

            UpdateAnnotation2();

        }

        /// <summary>
        /// Allows the user to select multiple lines in the text field.
        /// </summary>
        protected void EnableMultiline()
        {
            // Multiline is offered only while password, comb and file selection are all unchecked.
            bool bEnable = (checkBoxTextFieldPassword.Checked == false
                         && checkBoxtextFieldComb.Checked == false
                         && checkBoxTextFieldUsedForFileSelection.Checked == false);

            this.checkBoxTextFieldMultiline.Enabled = bEnable;
        }

        /// <summary>
        /// Enables scrolling of long text.
        /// </summary>
        protected void EnableScrollLongText()
        {
            // Scrolling is offered only while comb and file selection are both unchecked.
            bool bEnable = (checkBoxtextFieldComb.Checked == false
                         && checkBoxTextFieldUsedForFileSelection.Checked == false);

            this.checkBoxTextFieldScrollLongText.Enabled = bEnable;

        }

        /// <summary>
        /// Allow the text field to contain rich text formating
        /// </summary>
        protected void EnableAllowRichTextFormating()
        {
            // Rich text is offered only while password, file selection and comb are all unchecked.
            bool bEnable = (checkBoxTextFieldPassword.Checked == false
                         && checkBoxTextFieldUsedForFileSelection.Checked == false
                         && checkBoxtextFieldComb.Checked == false);

            this.checkBoxTextFieldAllowRTF.Enabled = bEnable;
        }

        /// <summary>
        /// Limit the amount of text/number of characters.
        /// </summary>
        protected void EnableLimitOf()
        {
            // The limit checkbox is offered only while file selection and comb are both unchecked.
            bool bEnable = (checkBoxTextFieldUsedForFileSelection.Checked == false
                         && checkBoxtextFieldComb.Checked == false);

            this.checkBoxTextFieldLimitOf.Enabled = bEnable;

        }

        /// <summary>
        /// display the contents and don't echo the characters.
        /// </summary>
        protected void EnablePassword()
        {
            // Password is offered only while multiline, file selection, rich text, spell checking
            // and comb are all unchecked.
            bool bEnable = (checkBoxTextFieldMultiline.Checked == false
                         && checkBoxTextFieldUsedForFileSelection.Checked == false
                         && checkBoxTextFieldAllowRTF.Checked == false
                         && checkBoxTextFieldCheckSpelling.Checked == false
                         && checkBoxtextFieldComb.Checked == false);
            this.checkBoxTextFieldPassword.Enabled = bEnable;
        }

        /// <summary>
        /// User has ability to select a file path for the annotation field text.
        /// </summary>
        protected void EnableFileSelection()
        {
            // File selection conflicts with the seven other text options, so any one of them being
            // checked disables it.
            bool bEnable = (checkBoxTextFieldPassword.Checked == false
                            && checkBoxTextFieldMultiline.Checked == false
                            && checkBoxTextFieldAllowRTF.Checked == false
                            && checkBoxTextFieldScrollLongText.Checked == false
                            && checkBoxTextFieldLimitOf.Checked == false
                            && checkBoxtextFieldComb.Checked == false
                            && checkBoxTextFieldCheckSpelling.Checked == false);
            this.checkBoxTextFieldUsedForFileSelection.Enabled = bEnable;
        }

        /// <summary>
        /// Allow the user to check spelling with the text annotation.
        /// </summary>
        protected void EnableCheckSpelling()
        {
            bool bEnable = (checkBoxTextFieldPassword.Checked == false
                         && checkBoxTextFieldUsedForFileSelection.Checked == false
                         && checkBoxtextFieldComb.Checked == false);

            this.checkBoxTextFieldCheckSpelling.Enabled = bEnable;
        }

        protected void EnableComb()
        {
            // Comb conflicts with every other text option, so it is offered only when none of them
            // is checked.
            bool bEnable = (checkBoxTextFieldPassword.Checked == false
                         && checkBoxTextFieldMultiline.Checked == false
                         && checkBoxTextFieldAllowRTF.Checked == false
                         && checkBoxTextFieldPassword.Checked == false
                         && checkBoxTextFieldScrollLongText.Checked == false
                         && checkBoxTextFieldLimitOf.Checked == false
                         && checkBoxTextFieldUsedForFileSelection.Checked == false
                         && checkBoxTextFieldCheckSpelling.Checked == false);

            // A checked comb box is always left enabled so the user can clear it.
            if (checkBoxtextFieldComb.Checked == true) bEnable = true;
            this.checkBoxtextFieldComb.Enabled = bEnable;
        }

        protected void EnableOptions()
        {
            // Each Enable method reads only Checked states, never Enabled, so calling them in any
            // order gives the same result.
            EnableComb();
            EnableCheckSpelling();
            EnableFileSelection();
            EnablePassword();
            EnableLimitOf();
            EnableAllowRichTextFormating();
            EnableScrollLongText();
            EnableMultiline();
        }

        private void checkBoxTextFieldScrollLongText_CheckedChanged(object sender, EventArgs e)
        {
            AnnotationWidget widget = ActiveAnnotation as AnnotationWidget;

            if (widget == null || widget.FormField == null)
            {
                return;
            }

            AcroFormFieldText text = GetControl<AcroFormFieldText>(widget);

            if (text == null)
            {
                return;
            }

            // Checked scrolling disables comb and file selection; unchecking recomputes every
            // option.
            if (checkBoxTextFieldScrollLongText.Checked)
            {
                checkBoxtextFieldComb.Enabled = false;
                checkBoxTextFieldUsedForFileSelection.Enabled = false;
            }
            else
            {
                EnableOptions();
            }

            if (m_bLoading)
            {
                return;
            }

            // The field stores the inverse flag: a checked scroll box means DoNotScroll is false
            // on the field and its kids.
            text.DoNotScroll = !checkBoxTextFieldScrollLongText.Checked;

            foreach (AcroFormFieldText childField in text.GetKids().OfType<AcroFormFieldText>())
            {
                childField.DoNotScroll = !checkBoxTextFieldScrollLongText.Checked;
            }

            UpdateAnnotation2();
        }

        private void checkBoxTextFieldAllowRTF_CheckedChanged(object sender, EventArgs e)
        {
            AnnotationWidget widget = ActiveAnnotation as AnnotationWidget;

            if (widget == null || widget.FormField == null)
            {
                return;
            }

            AcroFormFieldText text = GetControl<AcroFormFieldText>(widget);

            if (text == null)
            {
                return;
            }

            // Rich text conflicts with password, comb and file selection; unchecking recomputes
            // every option.
            if (checkBoxTextFieldAllowRTF.Checked)
            {
                checkBoxTextFieldPassword.Enabled = false;
                checkBoxtextFieldComb.Enabled = false;
                checkBoxTextFieldUsedForFileSelection.Enabled = false;
            }
            else
            {
                EnableOptions();
            }

            if (m_bLoading)
            {
                return;
            }

            text.SupportRichText = checkBoxTextFieldAllowRTF.Checked;

            foreach (AcroFormFieldText childField in text.GetKids().OfType<AcroFormFieldText>())
            {
                childField.SupportRichText = checkBoxTextFieldAllowRTF.Checked;
            }

            UpdateAnnotation2();
        }

        private void checkBoxTextFieldLimitOf_CheckedChanged(object sender, EventArgs e)
        {
            AnnotationWidget widget = ActiveAnnotation as AnnotationWidget;

            if (widget == null || widget.FormField == null)
            {
                return;
            }

            AcroFormFieldText text = GetControl<AcroFormFieldText>(widget);

            if (text == null)
            {
                return;
            }

            // Starts from the field's current limit so checking the box shows the stored value.
            int iMaxLen = text.MaxLen;

            if (checkBoxTextFieldLimitOf.Checked)
            {
                checkBoxtextFieldComb.Enabled = false;

                // The box is enabled before its text is set, so TextChanged validates the value
                // instead of returning early.
                textBoxTextFieldLimitOf.Enabled = true;

                // A stored limit of 0 is shown as m_iDefaultMaxLen; for example, a field with
                // MaxLen 0 gets the default once the box is checked.
                if (iMaxLen == 0)
                {
                    iMaxLen = m_iDefaultMaxLen;
                }

                textBoxTextFieldLimitOf.Text = iMaxLen.ToString();
            }
            else
            {
                // Disabling comes first, so TextChanged returns early and the "0" written below is
                // kept.
                textBoxTextFieldLimitOf.Enabled = false;

                // Clearing the checkbox writes a limit of 0 to the field and each text kid.
                iMaxLen = 0;

                textBoxTextFieldLimitOf.Text = "0";

                EnableOptions();
            }

            // While loading, only the controls change; the field keeps its stored limit.
            if (m_bLoading)
            {
                return;
            }

            text.MaxLen = iMaxLen;

            foreach (AcroFormFieldText childField in text.GetKids().OfType<AcroFormFieldText>())
            {
                childField.MaxLen = iMaxLen;
            }

            UpdateAnnotation2();

        }

        private void checkBoxTextFieldPassword_CheckedChanged(object sender, EventArgs e)
        {
            AnnotationWidget widget = ActiveAnnotation as AnnotationWidget;

            if (widget == null || widget.FormField == null)
            {
                return;
            }

            AcroFormFieldText text = GetControl<AcroFormFieldText>(widget);

            if (text == null)
            {
                return;
            }

            // Password conflicts with multiline, spell checking, rich text, file selection and
            // comb; unchecking recomputes every option.
            if (checkBoxTextFieldPassword.Checked)
            {
                checkBoxTextFieldMultiline.Enabled = false;
                checkBoxTextFieldCheckSpelling.Enabled = false;
                checkBoxTextFieldAllowRTF.Enabled = false;
                checkBoxTextFieldUsedForFileSelection.Enabled = false;
                checkBoxtextFieldComb.Enabled = false;
            }
            else
            {
                EnableOptions();
            }

            if (m_bLoading)
            {
                return;
            }

            text.Password = checkBoxTextFieldPassword.Checked;

            foreach (AcroFormFieldText childField in text.GetKids().OfType<AcroFormFieldText>())
            {
                childField.Password = checkBoxTextFieldPassword.Checked;
            }

            UpdateAnnotation2();
        }

        private void checkBoxTextFieldUsedForFileSelection_CheckedChanged(object sender, EventArgs e)
        {
            AnnotationWidget widget = ActiveAnnotation as AnnotationWidget;

            if (widget == null || widget.FormField == null)
            {
                return;
            }

            AcroFormFieldText text = GetControl<AcroFormFieldText>(widget);

            if (text == null)
            {
                return;
            }

            // Each of the other seven option boxes is enabled exactly when file selection is
            // unchecked; this handler sets them directly and does not call EnableOptions.
            checkBoxTextFieldMultiline.Enabled = !checkBoxTextFieldUsedForFileSelection.Checked;
            checkBoxTextFieldAllowRTF.Enabled = !checkBoxTextFieldUsedForFileSelection.Checked;
            checkBoxTextFieldPassword.Enabled = !checkBoxTextFieldUsedForFileSelection.Checked;
            checkBoxTextFieldCheckSpelling.Enabled = !checkBoxTextFieldUsedForFileSelection.Checked;
            checkBoxTextFieldScrollLongText.Enabled = !checkBoxTextFieldUsedForFileSelection.Checked;
            checkBoxTextFieldLimitOf.Enabled = !checkBoxTextFieldUsedForFileSelection.Checked;
            checkBoxtextFieldComb.Enabled = !checkBoxTextFieldUsedForFileSelection.Checked;

            if (m_bLoading)
            {
                return;
            }

            // The flag goes to the resolved field and each text kid, then the annotation is
            // updated.
            text.FileSelect = checkBoxTextFieldUsedForFileSelection.Checked;

            foreach (AcroFormFieldText childField in text.GetKids().OfType<AcroFormFieldText>())
            {
                childField.FileSelect = checkBoxTextFieldUsedForFileSelection.Checked;
            }

            UpdateAnnotation2();
        }
    }
}
