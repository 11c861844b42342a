/*
 * Lists the active document's document-level JavaScript scripts, shows the selected script's code,
 * and lets the user add, edit, rename or delete scripts. Each change opens a script editor dialog
 * or acts on the selected row, then writes to the document catalog inside a batch transaction.
 * After every change the list is rebuilt from the catalog through PopulateJavaScriptList, which
 * also refills _codes, the name-to-action map that the edit and selection handlers read. The list
 * stays sorted by name, and a row is selected whenever any script exists.
 */
using DradeZa;
using DradeZa.Actions;
using Mirilix.Core.Localization;
using Mirilix.Windows.UI.WPF;
using Mirilix.Windows.UI.WPF.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Mirilix.Windows.JavaScript;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Graphics;

namespace Mirilix.Windows.Dialogs.AcroForms
{
    using Redline = Mirilix.Framework.Redline;

    public partial class DialogDocumentJavascript : BBWindow
    {
        /// <summary>
        /// Maps each script name to its action as read from the catalog; it is replaced on every
        /// refresh, and the list box holds exactly its keys, so looking up the selected item finds
        /// an entry.
        /// </summary>
        Dictionary<string, ActionJavaScript> _codes;

        /// <summary>
        /// The list is filled from Redline.Core.ActiveDocument during construction, so a document
        /// must already be active when this dialog is created.
        /// </summary>
        public DialogDocumentJavascript(IShowMessage messageManager)
        {
            _messageManager = messageManager;
            InitializeComponent();
            PopulateJavaScriptList();
        }

        private readonly IShowMessage _messageManager;

        #region Event Handlers

        #region Okay Button Click

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }

        #endregion

        #region Edit Button Click

        /// <summary>
        /// Edit is enabled only when the list has items, and SelectItem then always selects a row,
        /// so SelectedItem is set when this runs.
        /// </summary>
        private void buttonEdit_Click(object sender, RoutedEventArgs e)
        {
            //points to current script
            string current = listBoxScriptNames.SelectedItem.ToString();

            // Get script name and code
            ActionJavaScript pAction = _codes[current];

            ShowScriptEditor(current, pAction.Code.Script);
        }
        #endregion

        #region Add Button Click
        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            ShowScriptEditor();
        }

        /// <summary>
        /// An empty scriptName means a new script is being added, and a non-empty one names the
        /// script being edited. shownName changes only the name shown when the editor is reopened
        /// after a rejected name; scriptName keeps the original so the uniqueness check still
        /// ignores the script's own name.
        /// </summary>
        private void ShowScriptEditor(string scriptName = "", string code = "", string shownName = null)
        {
            DialogJavascriptEditor2 dlg = new DialogJavascriptEditor2();

            //populate with vars
            dlg.ScriptName = shownName ?? scriptName;
            dlg.ScriptCode = code;

            // The result is handled in Closed, after the editor has gone, so an error message and
            // any reopened editor appear on their own.
            dlg.Closed += (object sender, EventArgs args) =>
            {
                if (dlg.DialogResult == true)
                {
                    var documentContext = Redline.Core.ActiveDocumentCanvas.DocumentContext;
                    Document pDoc = Redline.Core.ActiveDocument;

                    // Example: editing "init" and renaming it to "calc", which already exists,
                    // fails the check below, shows the error and reopens the editor with "calc"
                    // and the typed code while scriptName stays "init".
                    string pName = dlg.ScriptName;
                    // && binds tighter than ||. The error applies to a name used by another script,
                    // or to an empty name in either case.
                    if (pDoc.DocCatalog.HasJavaScript(pName) && pName != scriptName || string.IsNullOrEmpty(pName))
                    {
                        //error - script name already exists
                        _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrTheNameMustBeUnique);
                        //relaunch
                        ShowScriptEditor(scriptName, dlg.ScriptCode, pName);
                    }
                    else
                    {
                        // Begin and End group the catalog changes into one transaction at the
                        // current page position; End sits in finally so the batch is closed even
                        // if a catalog call throws.
                        Redline.Core.BatchAnnotationManager.Begin(pDoc, 
                            CoreLoc.Translated.StrTransactionAddGlobalScript,
                            documentContext.GetPagePosition());

                        try
                        {
                            // Reaching here, an existing pName can only be the script's own name,
                            // so its code is replaced in place; any other pName is new to the
                            // catalog.
                            if (pDoc.DocCatalog.HasJavaScript(pName))
                            {
                                pDoc.DocCatalog.EditJavaScript(pName, dlg.ScriptCode);
                            }
                            else
                            {
                                // A new name while editing is a rename, done by deleting the old
                                // entry and inserting the new one; when adding, scriptName is
                                // empty and nothing is deleted.
                                if (scriptName != "")
                                {
                                    pDoc.DocCatalog.DeleteJavaScript(scriptName);
                                }
                                pDoc.DocCatalog.InsertJavaScript(pName, dlg.ScriptCode);
                            }

                            // The rebuilt list selects the saved script, or the first row if it is
                            // not found.
                            PopulateJavaScriptList(pName);
                        }
                        finally
                        {
                            Redline.Core.BatchAnnotationManager.End(pDoc);
                        }

                        // The display is redrawn only after the batch has ended.
                        Redline.Core.RefreshDisplay();
                    }
                }
            };
            dlg.ShowDialog(this);
        }
        
        #endregion

        #region Delete Button Click
        /// <summary>
        /// Deletes the selected script at once without asking, then rebuilds the list, which
        /// selects the first remaining row or disables Edit and Delete if none remain.
        /// </summary>
        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            //points to current script
            string sCurrent = listBoxScriptNames.SelectedItem.ToString();

            var documentContext = Redline.Core.ActiveDocumentCanvas.DocumentContext;
            Document pDoc = Redline.Core.ActiveDocument;

            Redline.Core.BatchAnnotationManager.Begin(pDoc,
                CoreLoc.Translated.StrTransactionDeleteGlobalScript,
                documentContext.GetPagePosition());
            
            try
            {
                Redline.Core.ActiveDocument.DocCatalog.DeleteJavaScript(sCurrent);
                //refresh page
                PopulateJavaScriptList();
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(pDoc);
            }

            Redline.Core.RefreshDisplay();
        }
        #endregion
        
        #endregion

        #region Helper Methods

        /// <summary>
        /// Passing null makes SelectItem pick the first row.
        /// </summary>
        protected void PopulateJavaScriptList()
        {
            PopulateJavaScriptList(null);
        }
        protected void PopulateJavaScriptList(string name)
        {
            // Clearing the items drops the selection, which makes the selection handler blank the
            // code box. The explicit clear keeps the box empty when the list was already empty and
            // the method returns early.
            textBoxScriptCode.Text = string.Empty;
            listBoxScriptNames.Items.Clear();

            _codes = Redline.Core.ActiveDocument.DocCatalog.GetDocumentJavaScriptCode();

            // With no scripts the list stays empty and Edit and Delete are disabled, since both
            // need a selected row.
            if (_codes == null || _codes.Count == 0)
            {
                buttonEdit.IsEnabled = false;
                buttonDelete.IsEnabled = false;
                return;
            }

            List<string> aNames = new List<string>();
            foreach (string key in _codes.Keys)
            {
                aNames.Add(key);
            }

            // string.Compare uses the current culture, so names sort in culture order rather than
            // by raw character codes.
            aNames.Sort(delegate (string x, string y)
            {
                return string.Compare(x, y);
            });

            foreach (string key in aNames)
            {
                listBoxScriptNames.Items.Add(key);
            }

            SelectItem(name);

            buttonEdit.IsEnabled = true;
            buttonDelete.IsEnabled = true;
        }

        /// <summary>
        /// Selects the row equal to name. If name is null or not found, the first row is selected,
        /// so any non-empty list ends with a selection.
        /// </summary>
        protected void SelectItem(string name)
        {
            if (listBoxScriptNames.Items.Count == 0)
                return;

            if (name == null)
            {
                listBoxScriptNames.SelectedIndex = 0;
                return;
            }

            // Loop through the Strings in the ListBox
            // until we find the name of the script we
            // are looking for then we select it in the 
            // listbox. If we dont find it, the first
            // item is selected.
            var count = listBoxScriptNames.Items.Count;
            int i = 0;
            for (; i < count; ++i)
            {
                if ((string)listBoxScriptNames.Items[i] == name)
                {
                    listBoxScriptNames.SelectedIndex = i;
                    break;
                }
            }
            // The loop only reaches count when no row matched.
            if (i == count)
                listBoxScriptNames.SelectedIndex = 0;
        }
        #endregion

        /// <summary>
        /// Shows the code of the selected script. A null selection, as happens while the list is
        /// being cleared, leaves the code box empty.
        /// </summary>
        private void listBoxScriptNames_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string scriptCode = string.Empty;
            if (listBoxScriptNames.SelectedItem != null)
            {
                string scriptName = listBoxScriptNames.SelectedItem.ToString();

                ActionJavaScript action = _codes[scriptName];

                if (action != null)
                {
                    scriptCode = action.Code.Script;
                }
            }
            textBoxScriptCode.Text = scriptCode;
        }
    }
}
