using Mirilix.Core.Localization.Properties;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.Redaction;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace Mirilix.Windows.Redaction
{
	using Dialog = Mirilix.Framework.Dialogs.Dialog;
	using DialogInputBox = Mirilix.Framework.Dialogs.DialogInputBox;
	using Redline = Mirilix.Framework.Redline;

	/// <summary>
	/// Presents a dialog form for editing redaction code libraries
	/// </summary>
	public class DialogRedactionCodeEditor : Dialog
	{
		//Redaction code management collections.
		private RedactionCodeManager m_oRedactionCodes = null;
		/// <summary>
		/// Every edit in this dialog goes to this list and the objects it holds. m_oRedactionCodes
		/// receives the list only through ApplyCopy, once OK passes its check.
		/// </summary>
		private List<RedactionCodeSet> m_oWorkingSets = null;

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the DialogRedactionCodeEditor class.
		/// </summary>
		/// <param name="pRedactionCodes">The RedactionCodes that are to be configured.</param>
		public DialogRedactionCodeEditor(RedactionCodeManager pRedactionCodes)
		{
			// This must run before LoadCodes, which fills and selects in the list boxes created
			// here.
			InitializeComponent();
			m_oRedactionCodes = pRedactionCodes;
			//Make a copy of the redaction codes in the application.
			m_oWorkingSets = m_oRedactionCodes.CreateCopy();
			//Load the codes from the working set.
			LoadCodes();
		}//DialogRedactionCodeEditor

		#endregion Constructor

		#region Implementation Functions

		/// <summary>
		/// Adds RedactionCodeSets to the selections box in the dialog.
		/// </summary>
		private void LoadCodes()
		{
			//Add the sets to the list box.
			listBoxSets.Items.AddRange(m_oWorkingSets.ToArray());
			//Select the first item.
			if (m_oWorkingSets.Count > 0)
			{
				// Setting SelectedIndex raises listBoxSets_SelectedIndexChanged, which loads the
				// first set's entries. With no sets, nothing is selected and the set buttons stay
				// disabled.
				listBoxSets.SelectedIndex = 0;
			}
			//Refresh the buttons on the dialog.
			RefreshDisplay();
		}//LoadCodes

		/// <summary>
		/// Determines which buttons on the dialog should be enabled at this time.
		/// </summary>
		private void RefreshDisplay()
		{
			//Get the selections from the list boxes.
			RedactionCodeSet oSelectedSet = listBoxSets.SelectedItem as RedactionCodeSet;
			RedactionCodeEntry oSelectedEntry = listBoxEntries.SelectedItem as RedactionCodeEntry;
			//Get the enable state for various buttons.
			bool fSetSelected = (oSelectedSet != null);
			bool fEntrySelected = (oSelectedEntry != null);
			//Apply buttons to code set
			buttonModifySet.Enabled = fSetSelected;
			buttonDeleteSet.Enabled = fSetSelected;
			buttonExport.Enabled = fSetSelected;
			//Apply buttons to code entry (value) lists
			buttonAddEntry.Enabled = fSetSelected;
			// Adding an entry needs only a selected set. Modifying or deleting one needs an entry
			// selected in listBoxEntries.
			buttonModifyEntry.Enabled = fEntrySelected;
			buttonDeleteEntry.Enabled = fEntrySelected;
		}//RefreshDisplay

		#endregion Implementation Functions

		#region Dialog Events

		/// <summary>
		/// Configures the current state of the editor to be written to the source set.
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			//Make sure that there are no sets that have no entries.
			foreach (RedactionCodeSet oSet in this.m_oWorkingSets)
			{
				// Every working set is checked, including sets never opened. The first empty set
				// keeps the dialog open and returns before ApplyCopy, so nothing is handed on.
				if (oSet.Entries.Count == 0)
				{
					this.DialogResult = DialogResult.None;
					Redline.Core.DoErrorMessage(oSet.Name + Resources.StrHasNoEntries);
					return;
				}//if
			}//foreach

			//All checks have been satisfied.  Now apply the copy.
			m_oRedactionCodes.ApplyCopy(this.m_oWorkingSets);
		}//buttonOK_Click

		/// <summary>
		/// Cancels the dialog.
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
		}//buttonCancel_Click

		#endregion Dialog Events

		#region Sets Interface Events

		private void listBoxSets_SelectedIndexChanged(object sender, EventArgs e)
		{

			//Get the selected item.
			RedactionCodeSet oSelected = listBoxSets.SelectedItem as RedactionCodeSet;
			//Clear out the existing entries.
			listBoxEntries.Items.Clear();
			//Add the entries to the list box.
			if (oSelected != null)
			{
				// The list box holds the same entry objects as the set, so Remove and SelectedItem
				// can match them by reference later.
				listBoxEntries.Items.AddRange(oSelected.Entries.ToArray());
			}
			//Refresh display.
			RefreshDisplay();
		}//listBoxSets_SelectedIndexChanged

		/// <summary>
		/// Launches a dialog inquiring as the name of the new set to be added.
		/// </summary>
		private void buttonAddSet_Click(object sender, EventArgs e)
		{
			DialogInputBox oInputBox = new DialogInputBox(Resources.StrAddSet, Resources.StrSelectNameForNewRedactionCodeSet, Resources.StrNameColon);
			oInputBox.Image = DialogInputBox.DialogBoxImageEnu.Add;
			oInputBox.Value = Resources.StrUntitled;
			if (oInputBox.ShowDialog(this) == DialogResult.OK)
			{
				//Get the name of the new set.
				string strValue = oInputBox.Value;
				if (ValidateSetName(strValue))
				{
					//Add a new code set.
					RedactionCodeSet oNewSet = new RedactionCodeSet(strValue);
					// The same object goes into the working list and the list box, which keeps the
					// two in step. Selecting it raises listBoxSets_SelectedIndexChanged and shows
					// its entries.
					this.m_oWorkingSets.Add(oNewSet);
					listBoxSets.Items.Add(oNewSet);
					listBoxSets.SelectedItem = oNewSet;
				}//if
				else
				{
					Redline.Core.DoErrorMessage(Resources.ErrStrTheChosenNameContainsInvalidCharacters);
				}//else
			}//if
			//Refresh the display.
			RefreshDisplay();
		}//buttonAddSet_Click

		/// <summary>
		/// Changes the name of the redaction code set that is selected.
		/// </summary>
		private void buttonModifySet_Click(object sender, EventArgs e)
		{
			//Get the selected set.
			RedactionCodeSet oSelected = listBoxSets.SelectedItem as RedactionCodeSet;
			if (oSelected != null)
			{
				DialogInputBox oInputBox = new DialogInputBox(Resources.StrModifySet, Resources.StrSelectNewNameForRedaction + oSelected.Name, Resources.StrNameColon);
				oInputBox.Image = DialogInputBox.DialogBoxImageEnu.Add;
				oInputBox.Value = oSelected.Name;
				//Show the dialog inquiring about the name.
				if (oInputBox.ShowDialog(this) == DialogResult.OK)
				{
					string strValue = oInputBox.Value;
					if (ValidateSetName(strValue))
					{
						//Apply the new name.
						oSelected.Name = strValue;
						//Refresh the list of redaction code sets.
						listBoxSets.Items.Clear();
						// The list is rebuilt so the new name is drawn, because a ListBox does not
						// redraw an item whose object changed. Re-selecting the set below reloads
						// its entries.
						listBoxSets.Items.AddRange(m_oWorkingSets.ToArray());
						//Make sure the selection stays on the item.
						listBoxSets.SelectedItem = oSelected;
					}//if
					else
					{
						Redline.Core.DoErrorMessage(Resources.ErrStrTheChosenNameContainsInvalidCharacters);
					}//else
				}
			}//if
			//Refresh the display.
			RefreshDisplay();
		}//buttonModifySet_Click
		private void buttonDeleteSet_Click(object sender, EventArgs e)
		{
			//Get the selected item from the sets list box.
			RedactionCodeSet oSelected = listBoxSets.SelectedItem as RedactionCodeSet;
			if (oSelected != null)
			{
				//Remove the set from the managed list and from the list box.
				m_oWorkingSets.Remove(oSelected);
				listBoxSets.Items.Remove(oSelected);
			}
			//Refresh the display.
			RefreshDisplay();
		}//buttonDeleteSet_Click

		/// <summary>
		/// Imports a redaction code xml set and creates a new entry.
		/// </summary>
		private void buttonImport_Click(object sender, EventArgs e)
		{
			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				string strFilePath = openFileDialog.FileName;
				try
				{
					XmlDocument xmlDocument = new XmlDocument();
					// With no resolver, loading does not fetch external DTDs or entities that the
					// file refers to.
					xmlDocument.XmlResolver = null;
					//Load the selected document into the code set
					xmlDocument.Load(strFilePath);
					// Only a root element named exactly RedactionSet is read. The XPath match is
					// case-sensitive.
					RedactionCodeSet oNewSet = new RedactionCodeSet(xmlDocument.SelectSingleNode("RedactionSet"));

					//Validate that the imported set has usable information (a name is assumed to be needed)
					if (oNewSet.Name != null && oNewSet.Name.Length > 0 && oNewSet.Entries.Count > 0)
					{
						//Add the code set
						this.m_oWorkingSets.Add(oNewSet);
						listBoxSets.Items.Add(oNewSet);
						listBoxSets.SelectedItem = oNewSet;
						RefreshDisplay();
					}
					else
					{
						Redline.Core.DoErrorMessage(strFilePath + Resources.StrIsNotAValidRedactionCodeSet);
					}
				}
				catch
				{
					// Any failure to open, parse or build the set ends here, with the same message
					// as a set that lacks a name or entries.
					Redline.Core.DoErrorMessage(strFilePath + Resources.StrIsNotAValidRedactionCodeSet);
				}
			}
		}//buttonImport_Click

		/// <summary>
		/// Exports the selected redaction code set to an external xml file.
		/// </summary>
		private void buttonExport_Click(object sender, EventArgs e)
		{
			RedactionCodeSet oSelected = listBoxSets.SelectedItem as RedactionCodeSet;
			if (oSelected != null)
			{
				//Build a file name from the set name so that we have a starting point for where to save the export
				String sFileName = oSelected.Name.Replace(" ", "") + ".xml";

				//Scrub the string for any invalid characters. Remove any that are found.
				char[] invalidFileNameChars = System.IO.Path.GetInvalidFileNameChars();
				// GetInvalidFileNameChars includes ':' and '/'. A set named "Case: A/B" becomes
				// "Case:A/B.xml" once spaces are removed, and then "CaseAB.xml".
				for (int i = 0; i < invalidFileNameChars.Length; i++)
				{
					String sInvalidChar = new String(invalidFileNameChars[i], 1);
					// Replace already removes every occurrence. Contains only skips the call when
					// the character is absent.
					if (sFileName.Contains(sInvalidChar))
						sFileName = sFileName.Replace(sInvalidChar, "");
				}

				saveFileDialog.FileName = sFileName;
				if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
				{
					// FileMode.Create replaces an existing file at the chosen path. FileShare.Read
					// lets others read the file while it is being written.
					FileStream oFileStream = null;
					try
					{
						//Create the stream and XML writer objects to create the Xml file.
						oFileStream = new System.IO.FileStream(saveFileDialog.FileName, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
						XmlTextWriter oXmlWriter = new System.Xml.XmlTextWriter(oFileStream, System.Text.Encoding.UTF8);
						//Set formatting for the document that is about to be saved.
						oXmlWriter.Formatting = System.Xml.Formatting.Indented;
						// Indented formatting with zero indentation puts each element on its own
						// line without leading spaces.
						oXmlWriter.Indentation = 0;
						//Write the document.
						oXmlWriter.WriteStartDocument();
						oSelected.Save(oXmlWriter);
						oXmlWriter.WriteEndDocument();
						//Close the resources that we have opened.
						oXmlWriter.Close();
					}
					catch
					{
						if (oFileStream != null)
							oFileStream.Close();
						Redline.Core.DoErrorMessage(Resources.StrCouldNotExportRedactionCodeSetTo + sFileName);
					}
				}
			}//if
		}//buttonExport_Click

		/// <summary>
		/// Checks to make sure that all of the characters in the name are valid.
		/// </summary>
		private bool ValidateSetName(string pName)
		{
			// Set names and entry values share one rule through ValidateString. An empty string
			// passes because the loop never runs, and a null string throws when it is enumerated.
			return (ValidateString(pName));
		}//ValidateSetName

		#endregion Sets Interface Events

		#region Entries Interface Events

		private void listBoxEntries_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.RefreshDisplay();
		}//listBoxEntries_SelectedIndexChanged

		private void buttonAddEntry_Click(object sender, EventArgs e)
		{
			RedactionCodeSet oActiveSet = listBoxSets.SelectedItem as RedactionCodeSet;
			if (oActiveSet != null)
			{
				//Launch a dialog to inquire what the name of the new entry will be.
				DialogInputBox oDialogInputBox = new DialogInputBox(Resources.StrAddEntry, Resources.StrNewEntryValue, Resources.StrEntry);
				oDialogInputBox.Image = DialogInputBox.DialogBoxImageEnu.Add;
				oDialogInputBox.Value = Resources.StrUntitled;
				if (oDialogInputBox.ShowDialog(this) == DialogResult.OK)
				{
					string sString = oDialogInputBox.Value;
					if (ValidateEntryValue(sString))
					{
						//Add a new entry to the end of the list.
						RedactionCodeEntry oNewEntry = new RedactionCodeEntry(oActiveSet, sString);
						// The entry is built with oActiveSet as its Parent.
						// buttonModifyEntry_Click and buttonDeleteEntry_Click use Parent to reach
						// the owning list.
						oActiveSet.Entries.Add(oNewEntry);
						listBoxEntries.Items.Add(oNewEntry);
					}//if
					else
					{
						Redline.Core.DoErrorMessage("The chosen value contains invalid characters.");
					}//else
				}//if
			}//if
			//Refresh the display
			RefreshDisplay();
		}//buttonAddEntry_Click

		private void buttonModifyEntry_Click(object sender, EventArgs e)
		{
			RedactionCodeEntry oSelectedEntry = listBoxEntries.SelectedItem as RedactionCodeEntry;
			if (oSelectedEntry != null)
			{
				//Launch a dialog to inquire what the name of the new entry will be.
				DialogInputBox oDialogInputBox = new DialogInputBox(Resources.StrModifyEntry, string.Format(Resources.StrSelectNewValue, oSelectedEntry.Value), Resources.StrValueColon);
				oDialogInputBox.Image = DialogInputBox.DialogBoxImageEnu.Add;
				oDialogInputBox.Value = Resources.StrUntitled;
				if (oDialogInputBox.ShowDialog(this) == DialogResult.OK)
				{
					string sString = oDialogInputBox.Value;
					if (ValidateEntryValue(sString))
					{
						//Changes the value of the entry and refreshes the list box
						oSelectedEntry.Value = sString;
						listBoxEntries.Items.Clear();
						// Refilling from the owning set redraws the changed value but drops the
						// selection, so RefreshDisplay below disables Modify and Delete entry.
						listBoxEntries.Items.AddRange(oSelectedEntry.Parent.Entries.ToArray());
					}//if
					else
					{
						Redline.Core.DoErrorMessage("The chosen value contains invalid characters.");
					}//else
				}//if
			}//if
			//Refresh the display.
			RefreshDisplay();
		}//buttonModifyEntry_Click

		/// <summary>
		/// Removes the selected item from the list of entries in the selected set.
		/// </summary>
		/// <remarks>This is only a soft remove. The list of entries is destroyed when ok is pressed.</remarks>
		private void buttonDeleteEntry_Click(object sender, EventArgs e)
		{
			RedactionCodeEntry oSelected = listBoxEntries.SelectedItem as RedactionCodeEntry;
			if (oSelected != null)
			{
				//Remove the set from the managed list and from the list box.
				oSelected.Parent.Entries.Remove(oSelected);
				// Both removals act on the working sets only. The managed codes change only when
				// OK hands them to ApplyCopy.
				listBoxEntries.Items.Remove(oSelected);
			}
			//Refresh the display.
			RefreshDisplay();
		}//buttonDeleteEntry_Click

		/// <summary>
		/// Checks to make sure that all of the characters in the name are valid.
		/// </summary>
		private bool ValidateEntryValue(string pName)
		{
			return (ValidateString(pName));
		}//ValidateEntryValue

		/// <summary>
		/// Evaluates whether or not the string has an invalid character.
		/// </summary>
		private bool ValidateString(string pString)
		{
			//Loop through each character in the string.
			foreach (char nextCharacter in pString)
			{
				//First, ensure the next character is [a-Z] or [0-9]
				if (!(char.IsLetterOrDigit(nextCharacter)))
				{
					//Handle the other allowed characters
					switch (nextCharacter)
					{
						// char.IsLetterOrDigit accepts any Unicode letter or digit, so 'é' passes
						// as well as ASCII. Of the other characters, only these pass, and '/',
						// '_', '&' or '"' make the string invalid. "Case 12-A (draft)" passes,
						// while "A/B" fails at '/'.
						case ' ':   //Space
						case '#':   //Hash / Number sign
						case '\'':  //Apostrophe
						case '(':   //Opening Round Bracket (parenthese)
						case ')':   //Closing Round Bracket (parenthese)
						case '*':   //Asterisk
						case '+':   //Plus Sign
						case ',':   //Comma
						case '-':   //Hypen / Minus sign
						case '.':   //Dot / period / Full Stop
						case ':':   //Colon
						case ';':   //Semicolon
						case '[':   //Opening square bracket
						case ']':   //Closing Square Bracket
						case '{':   //Opening curly backet (brace)
						case '|':   //Pipeline
						case '}':   //Closing curly bracket (brace)
							// break leaves only the switch, and the foreach goes on to the next
							// character.
							break;  //If the character is one of these, break out of the switch to continue
						default:    //Invalid character
							return false;
					}//switch
				}//if
			}//foreach
			 //All checks have been satisfied
			return true;
		}//ValidateString

		#endregion Entries Interface Events

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogRedactionCodeEditor));
			this.groupBoxCodeSets = new System.Windows.Forms.GroupBox();
			this.buttonExport = new System.Windows.Forms.Button();
			this.buttonImport = new System.Windows.Forms.Button();
			this.buttonAddSet = new System.Windows.Forms.Button();
			this.buttonModifySet = new System.Windows.Forms.Button();
			this.buttonDeleteSet = new System.Windows.Forms.Button();
			this.listBoxSets = new System.Windows.Forms.ListBox();
			this.groupBoxCodeEntries = new System.Windows.Forms.GroupBox();
			this.buttonAddEntry = new System.Windows.Forms.Button();
			this.buttonModifyEntry = new System.Windows.Forms.Button();
			this.buttonDeleteEntry = new System.Windows.Forms.Button();
			this.listBoxEntries = new System.Windows.Forms.ListBox();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.groupBoxCodeSets.SuspendLayout();
			this.groupBoxCodeEntries.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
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
			this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
			// 
			// buttonImport
			// 
			resources.ApplyResources(this.buttonImport, "buttonImport");
			this.buttonImport.Name = "buttonImport";
			this.buttonImport.UseVisualStyleBackColor = true;
			this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
			// 
			// buttonAddSet
			// 
			resources.ApplyResources(this.buttonAddSet, "buttonAddSet");
			this.buttonAddSet.Name = "buttonAddSet";
			this.buttonAddSet.UseVisualStyleBackColor = true;
			this.buttonAddSet.Click += new System.EventHandler(this.buttonAddSet_Click);
			// 
			// buttonModifySet
			// 
			resources.ApplyResources(this.buttonModifySet, "buttonModifySet");
			this.buttonModifySet.Name = "buttonModifySet";
			this.buttonModifySet.UseVisualStyleBackColor = true;
			this.buttonModifySet.Click += new System.EventHandler(this.buttonModifySet_Click);
			// 
			// buttonDeleteSet
			// 
			resources.ApplyResources(this.buttonDeleteSet, "buttonDeleteSet");
			this.buttonDeleteSet.Name = "buttonDeleteSet";
			this.buttonDeleteSet.UseVisualStyleBackColor = true;
			this.buttonDeleteSet.Click += new System.EventHandler(this.buttonDeleteSet_Click);
			// 
			// listBoxSets
			// 
			resources.ApplyResources(this.listBoxSets, "listBoxSets");
			this.listBoxSets.FormattingEnabled = true;
			this.listBoxSets.Name = "listBoxSets";
			this.listBoxSets.SelectedIndexChanged += new System.EventHandler(this.listBoxSets_SelectedIndexChanged);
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
			this.buttonAddEntry.Click += new System.EventHandler(this.buttonAddEntry_Click);
			// 
			// buttonModifyEntry
			// 
			resources.ApplyResources(this.buttonModifyEntry, "buttonModifyEntry");
			this.buttonModifyEntry.Name = "buttonModifyEntry";
			this.buttonModifyEntry.UseVisualStyleBackColor = true;
			this.buttonModifyEntry.Click += new System.EventHandler(this.buttonModifyEntry_Click);
			// 
			// buttonDeleteEntry
			// 
			resources.ApplyResources(this.buttonDeleteEntry, "buttonDeleteEntry");
			this.buttonDeleteEntry.Name = "buttonDeleteEntry";
			this.buttonDeleteEntry.UseVisualStyleBackColor = true;
			this.buttonDeleteEntry.Click += new System.EventHandler(this.buttonDeleteEntry_Click);
			// 
			// listBoxEntries
			// 
			resources.ApplyResources(this.listBoxEntries, "listBoxEntries");
			this.listBoxEntries.FormattingEnabled = true;
			this.listBoxEntries.Name = "listBoxEntries";
			this.listBoxEntries.SelectedIndexChanged += new System.EventHandler(this.listBoxEntries_SelectedIndexChanged);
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

		#endregion

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.GroupBox groupBoxCodeSets;
		private System.Windows.Forms.GroupBox groupBoxCodeEntries;
		private System.Windows.Forms.ListBox listBoxSets;
		private System.Windows.Forms.Button buttonDeleteSet;
		private System.Windows.Forms.Button buttonModifySet;
		private System.Windows.Forms.Button buttonAddSet;
		private System.Windows.Forms.Button buttonExport;
		private System.Windows.Forms.Button buttonImport;
		private System.Windows.Forms.Button buttonAddEntry;
		private System.Windows.Forms.Button buttonModifyEntry;
		private System.Windows.Forms.Button buttonDeleteEntry;
		private System.Windows.Forms.ListBox listBoxEntries;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
	}//DialogRedactionCodeEditor
}//Mirilix.Windows.Redaction
