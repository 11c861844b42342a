/*
 * Runs a modal dialog that edits one BookmarkNode in place. The constructor fills the layout and
 * page lists, copies the bookmark into the controls with LoadBookmark, then calls ProcessSettings
 * to show only the panel for the selected bookmark type. Choosing another type runs
 * ProcessSettings again, and the first switch to the hyperlink panel presets a blue colour and
 * style index 1. SaveBookmark copies the controls back into the same node, which callers read
 * through Bookmark. OK saves and then validates, while the get-rectangle button saves and closes
 * the dialog with Retry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SelviDex;
using Mirilix.Plugin.Localization;

namespace Mirilix.Tab
{
	/// <summary>
	/// Summary description for CustomBookmark.
	/// </summary>
	public partial class CustomBookmark : System.Windows.Forms.Form
	{
		private BookmarkNode			m_oBookmark;				//the bookmark to be manipulated
		private Units					m_oUnits;					// the units object
		private APlugin					m_oPlugin;					// a reference to the plug-in
		/// <summary>
		/// True until the hyperlink defaults have been applied once. LoadBookmark clears it for a
		/// bookmark that is already a hyperlink, so its saved colour and style are kept.
		/// </summary>
		private bool					HyperFirstTime;
		
		/// <summary>
		/// Constructor
		/// </summary>
		public CustomBookmark(BookmarkNode bookMark, 
								APlugin pPlugin,
								List<string> Layouts, 
								string CurrentLayout, 
								Units pUnits)
		{			
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Localization replaces the designer's four style items by index, so their positions
			// stay the bookmark's Style values 0 to 3.
			LocalizeTextContent();
			m_oPlugin = pPlugin;
			foreach (string Layout in Layouts)
			{
				comboBoxLayoutTab.Items.Add(Layout);
			}
			
			// The get-rectangle button can only be used when the plug-in allows picking points.
			buttonGetRect.Enabled = m_oPlugin.EnableGetPoint;
			
			// Setting Text on a drop-down list selects the matching item. With no match the index
			// stays -1, and the first layout is chosen instead.
			comboBoxLayoutTab.Text = CurrentLayout;
			if (comboBoxLayoutTab.SelectedIndex == -1)
				comboBoxLayoutTab.SelectedIndex = 0;

			// Page entries come from the same list in the same order as the layout items, so page
			// index i and layout item i name the same layout. For example, layouts Model and Sheet
			// give entries for pages 1 and 2 carrying those names.
			for (int i = 0; i < Layouts.Count; i++)
				comboBoxPage.Items.Add(CoreLoc.Translated.MsgPage + (i + 1).ToString() + " (" + Layouts[i] + ")");
			m_oBookmark = bookMark;
			m_oUnits = pUnits;
			// Must be set before LoadBookmark, which may clear it.
			HyperFirstTime = true;						// Set flag INITIALLY

			// Set attachments for PushButtonTextBox's
			textBoxX1.Attachment = this.m_oUnits;
			textBoxY1.Attachment = this.m_oUnits;
			textBoxX2.Attachment = this.m_oUnits;
			textBoxY2.Attachment = this.m_oUnits;
			
			// LoadBookmark must run first, since ProcessSettings picks the panel from the type
			// text that LoadBookmark sets.
			LoadBookmark();
			ProcessSettings();								// Turns on proper GUI portion
		}

		private void LocalizeTextContent()
		{
			Text = CoreLoc.Translated.Text_CustomBookmark;
			buttonGetRect.Text = CoreLoc.Translated.ButtonGetRect;
			comboBoxStyle.Items[0] = CoreLoc.Translated.StrNone;
			comboBoxStyle.Items[1] = CoreLoc.Translated.ComboBoxStyleItems1;
			comboBoxStyle.Items[2] = CoreLoc.Translated.ComboBoxStyleItems2;
			comboBoxStyle.Items[3] = CoreLoc.Translated.ComboBoxStyleItems3;
			groupBoxStep1.Text = CoreLoc.Translated.GroupBoxStep1_CustomBookmark;
			groupBoxStep2.Text = CoreLoc.Translated.GroupBoxStep2_CustomBookmark;
			labelColor.Text = CoreLoc.Translated.LabelColor;
			labelFileName.Text = CoreLoc.Translated.LabelFileName;
			labelHyperlink.Text = CoreLoc.Translated.LabelHyperlink;
			labelJumpToPage.Text = CoreLoc.Translated.LabelJumpToPage;
			labelLayoutTab.Text = CoreLoc.Translated.LabelLayoutTab;
			labelOpenFile.Text = CoreLoc.Translated.LabelOpenFile;
			labelPage.Text = CoreLoc.Translated.LabelPage;
			labelSnapshotView.Text = CoreLoc.Translated.LabelSnapshotView;
			labelStyle.Text = CoreLoc.Translated.LabelStyle;
			labelTitle.Text = CoreLoc.Translated.LabelTitle_CustomBookmark;
			labelURL.Text = CoreLoc.Translated.StrEnterAURLForTheLinkColon;
			labelX1.Text = CoreLoc.Translated.LabelX1;
			labelX2.Text = CoreLoc.Translated.LabelX2;
			labelY1.Text = CoreLoc.Translated.LabelY1;
			labelY2.Text = CoreLoc.Translated.LabelY2;
			buttonBrowse.Text = CoreLoc.Translated.ButtonSetFolder;
			buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
			buttonHelp.Text = CoreLoc.Translated.MenuHelp_Addin;
			buttonOk.Text = CoreLoc.Translated.M_oButtonOK;
		}

		// Loads up the passed bookmark into the GUI
		public void LoadBookmark()
		{
			switch (m_oBookmark.Type)
			{
				case BookmarkType.SnapshotView:
					comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems;
					break;

				case BookmarkType.Hyperlink:
					// Clearing the flag keeps ProcessSettings from replacing this bookmark's
					// stored colour and style with the hyperlink defaults. This holds both for the
					// constructor's call and when the user later switches back to this type.
					HyperFirstTime = false;
					comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems2;
					break;

				case BookmarkType.LinkToFile:
					comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems1;
					break;

				case BookmarkType.JumpToPage:
				default:
					comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems3;
					break;
			}

			// Style is used directly as an index into the four style entries, so it must be 0 to
			// 3.
			comboBoxStyle.SelectedIndex = m_oBookmark.Style;
			textBoxTitle.Text	= m_oBookmark.Title;
			buttonColor.BackColor = Color.FromArgb(m_oBookmark.TextColor);
			// Pages are 1-based while the list is 0-based. With two layouts, Page 2 selects index
			// 1, and Page 0 or 5 falls back to the first entry.
			if (m_oBookmark.Page >= 1 && m_oBookmark.Page <= comboBoxPage.Items.Count)
				comboBoxPage.SelectedIndex = m_oBookmark.Page - 1;
			else
				comboBoxPage.SelectedIndex = 0;

			// Each coordinate is shown as its number plus the plug-in's default unit text, then
			// passed to the plug-in for formatting. SaveBookmark reads the boxes' Data, not this
			// text.
			textBoxX1.Text = m_oBookmark.X1.ToString() + m_oPlugin.DefaultUnit();
			textBoxX2.Text = m_oBookmark.X2.ToString() + m_oPlugin.DefaultUnit();
			textBoxY1.Text = m_oBookmark.Y1.ToString() + m_oPlugin.DefaultUnit();
			textBoxY2.Text = m_oBookmark.Y2.ToString() + m_oPlugin.DefaultUnit();
			comboBoxLayoutTab.Text = m_oBookmark.Layout;
			m_oPlugin.OnTextFormat(textBoxX1);
			m_oPlugin.OnTextFormat(textBoxX2);
			m_oPlugin.OnTextFormat(textBoxY1);
			m_oPlugin.OnTextFormat(textBoxY2);

			textBoxFileName.Text = m_oBookmark.FileName;
			textBoxURL.Text = m_oBookmark.URL;
		}

		public BookmarkNode Bookmark
		{
			get { return m_oBookmark; }
		}

		// Saves the current GUI configuration into the passed bookmark
		public void SaveBookmark()
        {
			// Types are recognised by comparing against the translated item strings. If none
			// matches, Type keeps its previous value.
			if (comboBoxSelectType.Text == CoreLoc.Translated.ComboBoxSelectTypeItems)
			{
				m_oBookmark.Type = BookmarkType.SnapshotView;
			}
			if (comboBoxSelectType.Text == CoreLoc.Translated.ComboBoxSelectTypeItems2)
			{
				m_oBookmark.Type = BookmarkType.Hyperlink;
			}
			if (comboBoxSelectType.Text == CoreLoc.Translated.ComboBoxSelectTypeItems1)
			{
				m_oBookmark.Type = BookmarkType.LinkToFile;
			}
			if (comboBoxSelectType.Text == CoreLoc.Translated.ComboBoxSelectTypeItems3)
			{
				m_oBookmark.Type = BookmarkType.JumpToPage;
			}
			m_oBookmark.Style = comboBoxStyle.SelectedIndex;
			m_oBookmark.Title = textBoxTitle.Text;
			m_oBookmark.TextColor = buttonColor.BackColor.ToArgb(); ;

			// Page and Layout are written only for these two types; other types keep their old
			// values. For a jump, the layout is taken from the layout list at the page's index,
			// relying on the pairing built in the constructor: picking Page 2 stores 2 and the
			// second layout.
			if (m_oBookmark.Type == BookmarkType.JumpToPage)
			{
				m_oBookmark.Page = comboBoxPage.SelectedIndex + 1;
				m_oBookmark.Layout = (string)this.comboBoxLayoutTab.Items[comboBoxPage.SelectedIndex];
			}
			else if (m_oBookmark.Type == BookmarkType.SnapshotView)
			{
				m_oBookmark.Page = comboBoxLayoutTab.SelectedIndex + 1;
				m_oBookmark.Layout = comboBoxLayoutTab.Text;
			}

			// Coordinates, file name and URL are saved for every type. The casts expect each box's
			// Data to hold a boxed double at this point.
			m_oBookmark.X1 = (double)textBoxX1.Data;
			m_oBookmark.X2 = (double)textBoxX2.Data;
			m_oBookmark.Y1 = (double)textBoxY1.Data;
			m_oBookmark.Y2 = (double)textBoxY2.Data;

			m_oBookmark.FileName = textBoxFileName.Text;
			m_oBookmark.URL = textBoxURL.Text;
		}

		/// <summary>
		/// Show the appropriate panel given what the user chooses in comboBoxSelectType
		/// </summary>
		public void ProcessSettings()
		{
			//Turn off all panels
			panelSnapshot.Visible = false;
			panelHyperlink.Visible = false; 
			panelOpenFile.Visible = false; 
			panelJumpToPage.Visible = false;
			
			if (comboBoxSelectType.Text == CoreLoc.Translated.ComboBoxSelectTypeItems)
			{
				panelSnapshot.Visible = true;
			}
			if (comboBoxSelectType.Text == CoreLoc.Translated.ComboBoxSelectTypeItems2)
			{
				panelHyperlink.Visible = true;
			}
			if (comboBoxSelectType.Text == CoreLoc.Translated.ComboBoxSelectTypeItems1)
			{
				panelOpenFile.Visible = true;
			}
			if (comboBoxSelectType.Text == CoreLoc.Translated.ComboBoxSelectTypeItems3)
			{
				panelJumpToPage.Visible = true;
			}

			// Applied only on the first visit to the hyperlink panel, so a colour or style picked
			// afterwards survives switching types back and forth.
			if ((panelHyperlink.Visible == true) && (HyperFirstTime == true))
			{
				buttonColor.BackColor = System.Drawing.Color.FromName("Blue");
				comboBoxStyle.SelectedIndex = 1;
				HyperFirstTime = false;						// Clear this so when reentering it doesn't override what the user has.
			}   
		}

		private void buttonColor_Click(object sender, System.EventArgs e)
		{
			// The dialog opens on the current colour. Cancelling leaves the button colour
			// unchanged, and SaveBookmark stores that colour as TextColor.
			colorDialog.Color = buttonColor.BackColor;
			DialogResult dialogResult = colorDialog.ShowDialog(this);
			if (dialogResult == DialogResult.OK)
				buttonColor.BackColor = colorDialog.Color;
		}

		private void comboBoxSelectType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			//called when user changes the type of bookmark
			ProcessSettings();
		}

		private void buttonBrowse_Click(object sender, System.EventArgs e)
		{
			//called when user wants to browse for a file for the bookmark to point to
			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
				textBoxFileName.Text = openFileDialog.FileName;
		}		
		
		/// <summary>
		/// Get the snapshot from the main window
		/// </summary>
		private void buttonGetRect_Click(object sender, System.EventArgs e)
		{
			//called when user wants to get a rectangle from the main window
			if (textBoxTitle.Text.Trim() == "")
			{
				// The designer gives this button DialogResult.Retry, so a click closes the dialog.
				// Resetting it to None keeps the dialog open while the title is blank.
				DialogResult = DialogResult.None;
				PushbuttonPub.MsgBox(Handle, CoreLoc.Translated.MSG_ERR_BOOKMARK_NOTITLE);
				return;
			}

			// Saved before the dialog closes with Retry, so the caller sees the current entries
			// through Bookmark.
			SaveBookmark();
		}
	
		/// <summary>
		/// User is about to exit
		/// </summary>
		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			//called when user hits OK, so we need to save the changes
			SaveBookmark();

			// The bookmark is already updated before these checks. It therefore holds the entered
			// values even when a failed check keeps the dialog open by overriding the designer's
			// OK result with None.
			if (textBoxTitle.Text.Trim() == "")
			{
				DialogResult = DialogResult.None;
				PushbuttonPub.MsgBox(Handle, CoreLoc.Translated.MSG_ERR_BOOKMARK_NOTITLE);
				return;
			}

			// Only hyperlink and file bookmarks need an extra field; other types pass with just a
			// title.
			switch (m_oBookmark.Type)
			{
				case BookmarkType.Hyperlink:
					if (textBoxURL.Text.Trim() == "")
					{
						DialogResult = DialogResult.None;
						PushbuttonPub.MsgBox(Handle, CoreLoc.Translated.MSG_ERR_BOOKMARK_NOURL);
						return;
					}
					break;

				case BookmarkType.LinkToFile:
					if (textBoxFileName.Text.Trim() == "")
					{
						DialogResult = DialogResult.None;
						PushbuttonPub.MsgBox(Handle, CoreLoc.Translated.MSG_ERR_BOOKMARK_NOFILENAME);
						return;
					}
					break;
			}
		}

		// Called when user pressed ENTER so we use PlugIn formatting.
		private void textBoxKeyPressHandler(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == (char) System.Windows.Forms.Keys.Return)
			{
				// Marking the key handled stops the text box from processing the Return character
				// itself. Formatting then happens at once instead of waiting for the box to lose
				// focus.
				e.Handled = true;							// We do formatting here
				m_oPlugin.OnTextFormat(sender);
			}
		}

		// Format the PushButton with data
		public void OnTextFormat(object sender, System.EventArgs e)
		{
			// InitializeComponent wires this Leave handler before the constructor assigns
			// m_oPlugin, hence the null check.
			if (m_oPlugin != null)
				m_oPlugin.OnTextFormat(sender);
		}

		private void buttonHelp_Click(object sender, EventArgs e)
		{
			PushbuttonPub.ShowHelp(this, HelpTopics.Addin_Help_Plug_ins_Bookmark_SortBookmark_CustomBookmark);
		}
	}
}
