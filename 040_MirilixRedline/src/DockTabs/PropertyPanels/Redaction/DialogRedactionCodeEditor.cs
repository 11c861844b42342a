/*
 * Lets the user edit redaction code sets and their entries, working on the list that the manager's
 * CreateCopy returns and passing it back through ApplyCopy only when OK is accepted. The sets list
 * drives the entries list: selecting a set refills the entries from that set's Entries, and every
 * edit changes the working list and the list boxes together. After each change, UpdateButtons
 * enables the set and entry buttons according to what is selected. Set names and entry values
 * share one character rule, and export and import move a single set to and from an XML file.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Mirilix.Redline.Dialogs;
using Mirilix.Redline.Properties;

namespace Mirilix.Redline.DockTabs.PropertyPanels.Redaction
{
    public class DialogRedactionCodeEditor : Dialog
    {
        /// <summary>
        /// The manager is read from only at construction and written to only from OnOK, so until
        /// then the dialog's edits stay out of it.
        /// </summary>
        private RedactionCodeManager m_oRedactionCodes;
        /// <summary>
        /// This is the working list that every set handler adds to, removes from or renames within,
        /// and whose sets' Entries the entry handlers change.
        /// </summary>
        private List<RedactionCodeSet> m_oSets;
        private System.ComponentModel.IContainer components;
        private GroupBox groupBoxCodeSets;
        private GroupBox groupBoxCodeEntries;
        private ListBox listBoxSets;
        private Button buttonDeleteSet;
        private Button buttonAddSet;
        private Button buttonModifySet;
        private Button buttonAddEntry;
        private Button buttonDeleteEntry;
        private Button buttonModifyEntry;
        private Button buttonExport;
        private Button buttonImport;
        /// <summary>
        /// This list always shows the Entries of the set selected in listBoxSets, because
        /// OnSelectedRedactionCodeSetChanged rebuilds it.
        /// </summary>
        private ListBox listBoxEntries;
        private OpenFileDialog openFileDialog;
        private SaveFileDialog saveFileDialog;

        public DialogRedactionCodeEditor(RedactionCodeManager pRedactionCodes)
        {
            // InitializeComponent must run first, since it creates the list boxes and attaches the
            // selection handlers that UpdateUI triggers.
            InitializeComponent();

            m_oRedactionCodes = pRedactionCodes;
            m_oRedline = m_oRedactionCodes.Redline;
            m_oSets = m_oRedactionCodes.CreateCopy();

            UpdateUI();
        }

        private void UpdateUI()
        {
            // This appends without clearing, so it relies on being called once, on the empty list
            // created in InitializeComponent.
            listBoxSets.Items.AddRange(m_oSets.ToArray());
            // Selecting index 0 raises SelectedIndexChanged, which fills the entries list with the
            // first set's entries.
            if (m_oSets.Count > 0)
                listBoxSets.SelectedIndex = 0;

            UpdateButtons();
        }

        private void UpdateButtons()
        {
            // A set must be selected to modify, delete, export or add an entry to it, and an entry
            // must be selected to modify or delete it. Import and Add Set stay enabled.
            RedactionCodeSet oSelectedSet = listBoxSets.SelectedItem as RedactionCodeSet;
            RedactionCodeEntry oSelectedCode = listBoxEntries.SelectedItem as RedactionCodeEntry;

            bool blSetAvailable = oSelectedSet != null;
            bool blCodeAvailable = oSelectedCode != null;

            buttonModifySet.Enabled = blSetAvailable;
            buttonDeleteSet.Enabled = blSetAvailable;
            buttonExport.Enabled = blSetAvailable;
            buttonAddEntry.Enabled = blSetAvailable;
            buttonModifyEntry.Enabled = blCodeAvailable;
            buttonDeleteEntry.Enabled = blCodeAvailable;
        }


// EVENTS / HANDLERS:

        private void OnOK(object sender, EventArgs e)
        {
            // Don't apply if something weird is going on.
            foreach(RedactionCodeSet oSet in m_oSets)
            {
                // This applies the same rule as import: a set with no entries is refused, so
                // deleting a set's last entry blocks OK until the set gets an entry again or is
                // deleted.
                if (oSet.Entries.Count == 0)
                {
                    // Resetting DialogResult to None keeps the form open, so the user can correct
                    // the set instead of losing the edits.
                    this.DialogResult = DialogResult.None;
                    this.m_oRedline.DoErrorMessage(oSet.Name + " has no entries.");
                    return;
                }
            }

            // The working list is only handed back after every set has passed the check above.
            m_oRedactionCodes.ApplyCopy(m_oSets);
        }

        /// <summary>
        /// Cancelling needs no work, because nothing reaches the manager unless OnOK calls
        /// ApplyCopy.
        /// </summary>
        private void OnCancel(object sender, EventArgs e)
        {}

//  REDACTION SETS

        private void OnSelectedRedactionCodeSetChanged(object sender, EventArgs e)
        {
            RedactionCodeSet oSelectedSet = listBoxSets.SelectedItem as RedactionCodeSet;

            // The list is cleared first so that switching sets does not stack one set's entries on
            // another's. With no selection, the list stays empty.
            listBoxEntries.Items.Clear();
            if (oSelectedSet != null)
                listBoxEntries.Items.AddRange(oSelectedSet.Entries.ToArray());

            UpdateButtons();
        }

        private void OnAddRedactionCodeSet(object sender, EventArgs e)
        {
            DialogInputBox oAddSetDialog = new DialogInputBox( m_oRedline,
                                                               "Add Set",
                                                               "Select name for new redaction code set",
                                                               "Name:");

            oAddSetDialog.Image = DialogBoxImageEnu.Message;
            oAddSetDialog.Value = "Untitled";

            if(oAddSetDialog.ShowDialog(this) == DialogResult.OK)
            {
                string sName = oAddSetDialog.Value;

                // Only characters are checked here. A name is not compared with existing sets, so
                // two sets can end up with the same name.
                if (IsNameValid(sName))
                {
                    RedactionCodeSet oNewSet = new RedactionCodeSet(sName);
                    m_oSets.Add(oNewSet);

                    listBoxSets.Items.Add(oNewSet);
                    // Selecting the new set raises the selection event, which shows its entries;
                    // the list starts empty.
                    listBoxSets.SelectedItem = oNewSet;
                }
                else 
                    m_oRedline.DoErrorMessage(Resources.strInvalidRedactionCodeSetEntryName);
            }

            UpdateButtons();
        }

        private void OnModifyRedactionCodeSet(object sender, EventArgs e)
        {
            RedactionCodeSet oSelectedSet = listBoxSets.SelectedItem as RedactionCodeSet;

            if (oSelectedSet != null)
            {
                DialogInputBox oModifySetDialog = new DialogInputBox(m_oRedline,
                                                                     "Modify Set",
                                                                     "Select new name for " + oSelectedSet.Name,
                                                                     "Name:");

                oModifySetDialog.Image = DialogBoxImageEnu.Message;
                oModifySetDialog.Value = oSelectedSet.Name;

                if(oModifySetDialog.ShowDialog(this) == DialogResult.OK)
                {
                    string sName = oModifySetDialog.Value;

                    if (IsNameValid(sName))
                    {
                        oSelectedSet.Name = sName;

                        // The items are reloaded so that the list shows the new name. Clearing
                        // drops the selection and empties the entries list, and reselecting the
                        // set fills it again.
                        listBoxSets.Items.Clear();
                        listBoxSets.Items.AddRange(m_oSets.ToArray());
                        listBoxSets.SelectedItem = oSelectedSet;
                    }
                    else 
                        m_oRedline.DoErrorMessage(Resources.strInvalidRedactionCodeSetEntryName);
                }
            }

            UpdateButtons();
        }

        private void OnDeleteRedactionCodeSet(object sender, EventArgs e)
        {
            RedactionCodeSet oSelectedSet = listBoxSets.SelectedItem as RedactionCodeSet;

            if (oSelectedSet != null)
            {
                // The set leaves only the working list, so the deletion can still be cancelled.
                m_oSets.Remove(oSelectedSet);
                listBoxSets.Items.Remove(oSelectedSet);
            }

            UpdateButtons();
        }

        // Repopulates all of our Code Set controls with the new Code Set
        private void OnImportRedactionCodeSet(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                string sFilePath = openFileDialog.FileName;
                try
                {
                    XmlDocument xml = new XmlDocument();
                    // With no resolver, external DTDs and entities referenced by the file are not
                    // fetched while it loads.
                    xml.XmlResolver = null;
                    xml.Load(sFilePath);

                    // The root element must be named RedactionSet. If it is missing, a null node
                    // goes to the constructor, and any exception this raises is caught below and
                    // reported as an invalid file.
                    RedactionCodeSet oSetToBe = new RedactionCodeSet(xml.SelectSingleNode("RedactionSet"));

                    // An imported set needs a non-empty name and at least one entry, matching the
                    // check in OnOK. Its name is not passed through IsNameValid.
                    if (oSetToBe.Name != null && oSetToBe.Name.Length > 0 && oSetToBe.Entries.Count > 0)
                    {
                        m_oSets.Add(oSetToBe);
                        
                        listBoxSets.Items.Add(oSetToBe);
                        listBoxSets.SelectedItem = oSetToBe;
                        
                        UpdateButtons();
                    }
                    else
                        m_oRedline.DoErrorMessage(sFilePath + " is not a valid redaction code set.");
                }
                catch
                {
                    m_oRedline.DoErrorMessage(sFilePath + " is not a valid redaction code set.");
                }
            }
        }

        // We export just the Code Set, since if we use m_oRedactionCodes to save (SaveXMLDoc())
        // we'll also end up exporting the old, non-user modifiable, Code Sets
        private void OnExportRedactionCodeSet(object sender, EventArgs e)
        {
            RedactionCodeSet oSelectedSet = listBoxSets.SelectedItem as RedactionCodeSet;

            if (oSelectedSet != null)
            {
                // For example, the name "Legal Set: A" becomes "LegalSet:A.xml" once the spaces
                // are removed. The loop below then removes ':', which is invalid in a Windows file
                // name, giving "LegalSetA.xml".
                string sNameToBe = oSelectedSet.Name.Replace(" ", "") + ".xml";

                char[] InvalidFileNameChars = System.IO.Path.GetInvalidFileNameChars();
                foreach(char c in InvalidFileNameChars)
                {
                    string s = new string(c, 1);
                    if (sNameToBe.Contains(s))
                        sNameToBe = sNameToBe.Replace(s, "");
                }

                saveFileDialog.FileName = sNameToBe;

                if(saveFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    string sFileToSave = saveFileDialog.FileName;
                    try
                    {
                        FileStream fs;
                        // FileMode.Create replaces an existing file with the same name. Closing
                        // the writer at the end also closes this stream.
                        XmlTextWriter xw = new XmlTextWriter(fs = new FileStream(sFileToSave,
                                                             FileMode.Create,
                                                             FileAccess.ReadWrite,
                                                             FileShare.Read), Encoding.UTF8);
                        // these would normally be done in the XMLTextWriter constructor, but we
                        // need to use the utf8 constructor
                        xw.Formatting = System.Xml.Formatting.Indented;
                        // With Indented formatting and an indentation of zero, each element starts
                        // on a new line with no leading spaces.
                        xw.Indentation = 0;

                        xw.WriteStartDocument();
                        // Only this one set is written, wrapped in a document start and end, so
                        // the file has the single root element that import looks for.
                        oSelectedSet.Save(xw);
                        xw.WriteEndDocument();

                        xw.Close();

                    }
                    catch
                    {
                        m_oRedline.DoErrorMessage("Could not export redaction code set to " + sNameToBe);
                    }
                }
            }
        }

        /// <summary>
        /// Set names are held to the same character rule as entry values.
        /// </summary>
        private bool IsNameValid(string text)
        {
            return IsNameNormal(text);
        }


//  REDACTION CODES

        private void OnSelectedRedactionCodeChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        private void OnAddRedactionCode(object sender, EventArgs e)
        {
            RedactionCodeSet oSelectedSet = listBoxSets.SelectedItem as RedactionCodeSet;

            if (oSelectedSet != null)
            {
                DialogInputBox oAddEntryDialog = new DialogInputBox(m_oRedline,
                                                                    "Add Entry",
                                                                    "Select value for new entry",
                                                                    "Entry:");

                oAddEntryDialog.Image = DialogBoxImageEnu.Message;
                oAddEntryDialog.Value = "Untitled";

                if (oAddEntryDialog.ShowDialog(this) == DialogResult.OK)
                {
                    string sValue = oAddEntryDialog.Value;

                    // Ensure value has valid characters
                    if (ValueHasValidChars(sValue))
                    {
                        // The entry is created with its owning set, which lets modify and delete
                        // reach the set through Parent without the set list's selection.
                        RedactionCodeEntry oNewCode = new RedactionCodeEntry(oSelectedSet, sValue);
                        oSelectedSet.Entries.Add(oNewCode);
                        listBoxEntries.Items.Add(oNewCode);
                    }
                    else
                        m_oRedline.DoErrorMessage("The chosen value contains invalid characters.");
                }
            }

            UpdateButtons();
        }

        private void OnModifyRedactionCode(object sender, EventArgs e)
        {
            RedactionCodeEntry oSelectedCode = listBoxEntries.SelectedItem as RedactionCodeEntry;

            if (oSelectedCode != null)
            {
                DialogInputBox oModifyEntryDialog = new DialogInputBox(m_oRedline,
                                                                       "Modify Entry",
                                                                       "Select new value for " + oSelectedCode.Value,
                                                                       "Value:");

                oModifyEntryDialog.Image = DialogBoxImageEnu.Message;
                oModifyEntryDialog.Value = "Untitled";

                if (oModifyEntryDialog.ShowDialog(this) == DialogResult.OK)
                {
                    string sValue = oModifyEntryDialog.Value;
                    
                    // Ensure value has valid characters
                    if (ValueHasValidChars(sValue))
                    {
                        oSelectedCode.Value = sValue;
                        // The list is rebuilt from the parent set so that the changed value is
                        // shown. This clears the selection, so UpdateButtons then disables Modify
                        // and Delete for entries.
                        listBoxEntries.Items.Clear();
                        listBoxEntries.Items.AddRange(oSelectedCode.Parent.Entries.ToArray());
                    }
                    else
                        m_oRedline.DoErrorMessage("The chosen value contains invalid characters.");
                }
            }

            UpdateButtons();
        }

        private void OnDeleteRedactionCode(object sender, EventArgs e)
        {
            RedactionCodeEntry oSelectedCode = listBoxEntries.SelectedItem as RedactionCodeEntry;
            
            if (oSelectedCode != null)
            {
                // The entry is removed from its set in the working list and from the list box. A
                // set left with no entries will block OK.
                oSelectedCode.Parent.Entries.Remove(oSelectedCode);
                listBoxEntries.Items.Remove(oSelectedCode);
            }

            UpdateButtons();
        }

        private bool ValueHasValidChars(string oValue)
        {
            return IsNameNormal(oValue);
        }

        /// <summary>
        /// This accepts any Unicode letter or digit plus the punctuation listed below, and rejects
        /// the first character outside these. For example, "Case (A)-1" passes, while "A&amp;B"
        /// fails at '&amp;'. An empty string has no characters to reject, so it passes.
        /// </summary>
        private bool IsNameNormal(string name)
        {
            foreach(char c in name)
            {
                if (!char.IsLetterOrDigit(c))
                {
                    switch(c)
                    {
                        case ' ':
                        case '#':
                        case '\'':
                        case '(':
                        case ')':
                        case '*':
                        case '+':
                        case ',':
                        case '-':
                        case '.':
                        case ':':
                        case ';':
                        case '[':
                        case ']':
                        case '{':
                        case '|':
                        case '}':
                            break;
                        default:
                            return false;
                    }
                }
            }

            return true;
        }

// Boilerplate

        protected override void Dispose(bool disposing)
        {
            // Only components created in the designer container are disposed here. The base class
            // disposes the controls themselves.
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }


        /// <summary>
        /// Besides layout from the form's resources, this attaches every click and selection
        /// handler, including buttonOK and buttonCancel from the base Dialog. Each SetChildIndex(…,
        /// 0) call moves a control to the front, so buttonCancel ends up frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogRedactionCodeEditor));
            this.groupBoxCodeSets = new GroupBox();
            this.buttonExport = new Button();
            this.buttonImport = new Button();
            this.buttonAddSet = new Button();
            this.buttonModifySet = new Button();
            this.buttonDeleteSet = new Button();
            this.listBoxSets = new ListBox();
            this.groupBoxCodeEntries = new GroupBox();
            this.buttonAddEntry = new Button();
            this.buttonModifyEntry = new Button();
            this.buttonDeleteEntry = new Button();
            this.listBoxEntries = new ListBox();
            this.openFileDialog = new OpenFileDialog();
            this.saveFileDialog = new SaveFileDialog();
            this.groupBoxCodeSets.SuspendLayout();
            this.groupBoxCodeEntries.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.OnOK);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Click += new System.EventHandler(this.OnCancel);
            // 
            // groupBoxCodeSets
            // 
            resources.ApplyResources(this.groupBoxCodeSets, "groupBoxCodeSets");
            this.groupBoxCodeSets.Controls.Add(this.buttonExport);
            this.groupBoxCodeSets.Controls.Add(this.buttonImport);
            this.groupBoxCodeSets.Controls.Add(this.buttonAddSet);
            this.groupBoxCodeSets.Controls.Add(this.buttonModifySet);
            this.groupBoxCodeSets.Controls.Add(this.buttonDeleteSet);
            this.groupBoxCodeSets.Controls.Add(this.listBoxSets);
            this.groupBoxCodeSets.Name = "groupBoxCodeSets";
            this.groupBoxCodeSets.TabStop = false;
            // 
            // buttonExport
            // 
            resources.ApplyResources(this.buttonExport, "buttonExport");
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.UseVisualStyleBackColor = true;
            this.buttonExport.Click += new System.EventHandler(this.OnExportRedactionCodeSet);
            // 
            // buttonImport
            // 
            resources.ApplyResources(this.buttonImport, "buttonImport");
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.UseVisualStyleBackColor = true;
            this.buttonImport.Click += new System.EventHandler(this.OnImportRedactionCodeSet);
            // 
            // buttonAddSet
            // 
            resources.ApplyResources(this.buttonAddSet, "buttonAddSet");
            this.buttonAddSet.Name = "buttonAddSet";
            this.buttonAddSet.UseVisualStyleBackColor = true;
            this.buttonAddSet.Click += new System.EventHandler(this.OnAddRedactionCodeSet);
            // 
            // buttonModifySet
            // 
            resources.ApplyResources(this.buttonModifySet, "buttonModifySet");
            this.buttonModifySet.Name = "buttonModifySet";
            this.buttonModifySet.UseVisualStyleBackColor = true;
            this.buttonModifySet.Click += new System.EventHandler(this.OnModifyRedactionCodeSet);
            // 
            // buttonDeleteSet
            // 
            resources.ApplyResources(this.buttonDeleteSet, "buttonDeleteSet");
            this.buttonDeleteSet.Name = "buttonDeleteSet";
            this.buttonDeleteSet.UseVisualStyleBackColor = true;
            this.buttonDeleteSet.Click += new System.EventHandler(this.OnDeleteRedactionCodeSet);
            // 
            // listBoxSets
            // 
            resources.ApplyResources(this.listBoxSets, "listBoxSets");
            this.listBoxSets.FormattingEnabled = true;
            this.listBoxSets.Name = "listBoxSets";
            this.listBoxSets.SelectedIndexChanged += new System.EventHandler(this.OnSelectedRedactionCodeSetChanged);
            // 
            // groupBoxCodeEntries
            // 
            resources.ApplyResources(this.groupBoxCodeEntries, "groupBoxCodeEntries");
            this.groupBoxCodeEntries.Controls.Add(this.buttonAddEntry);
            this.groupBoxCodeEntries.Controls.Add(this.buttonModifyEntry);
            this.groupBoxCodeEntries.Controls.Add(this.buttonDeleteEntry);
            this.groupBoxCodeEntries.Controls.Add(this.listBoxEntries);
            this.groupBoxCodeEntries.Name = "groupBoxCodeEntries";
            this.groupBoxCodeEntries.TabStop = false;
            // 
            // buttonAddEntry
            // 
            resources.ApplyResources(this.buttonAddEntry, "buttonAddEntry");
            this.buttonAddEntry.Name = "buttonAddEntry";
            this.buttonAddEntry.UseVisualStyleBackColor = true;
            this.buttonAddEntry.Click += new System.EventHandler(this.OnAddRedactionCode);
            // 
            // buttonModifyEntry
            // 
            resources.ApplyResources(this.buttonModifyEntry, "buttonModifyEntry");
            this.buttonModifyEntry.Name = "buttonModifyEntry";
            this.buttonModifyEntry.UseVisualStyleBackColor = true;
            this.buttonModifyEntry.Click += new System.EventHandler(this.OnModifyRedactionCode);
            // 
            // buttonDeleteEntry
            // 
            resources.ApplyResources(this.buttonDeleteEntry, "buttonDeleteEntry");
            this.buttonDeleteEntry.Name = "buttonDeleteEntry";
            this.buttonDeleteEntry.UseVisualStyleBackColor = true;
            this.buttonDeleteEntry.Click += new System.EventHandler(this.OnDeleteRedactionCode);
            // 
            // listBoxEntries
            // 
            resources.ApplyResources(this.listBoxEntries, "listBoxEntries");
            this.listBoxEntries.FormattingEnabled = true;
            this.listBoxEntries.Name = "listBoxEntries";
            this.listBoxEntries.SelectedIndexChanged += new System.EventHandler(this.OnSelectedRedactionCodeChanged);
            // 
            // openFileDialog
            // 
            resources.ApplyResources(this.openFileDialog, "openFileDialog");
            this.openFileDialog.RestoreDirectory = true;
            this.openFileDialog.SupportMultiDottedExtensions = true;
            // 
            // saveFileDialog
            // 
            resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
            this.saveFileDialog.RestoreDirectory = true;
            this.saveFileDialog.SupportMultiDottedExtensions = true;
            // 
            // DialogRedactionCodeEditor
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxCodeSets);
            this.Controls.Add(this.groupBoxCodeEntries);
            this.Name = "DialogRedactionCodeEditor";
            this.Controls.SetChildIndex(this.groupBoxCodeEntries, 0);
            this.Controls.SetChildIndex(this.groupBoxCodeSets, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBoxCodeSets.ResumeLayout(false);
            this.groupBoxCodeEntries.ResumeLayout(false);
            this.ResumeLayout(false);

        }

    }
}
