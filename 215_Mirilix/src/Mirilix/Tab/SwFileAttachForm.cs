/*
 * A dialog that edits a FileAttachment in one of two modes: a file picked from disk, or a model
 * chosen from the active document's dependencies together with a configuration and an output file
 * type. The constructor fills the sheet, type and model lists from the plugin's active document
 * and copies the attachment's values into the controls, while m_bLoading keeps the traverse check
 * box from reloading. Picking a model fills its configurations, which are cached on each
 * Dependancy item. SaveAttachment writes the controls back into the same attachment object, which
 * the caller reads through File. It also stores the mode, type and traverse choices under a
 * per-user registry key that GetGlobalSetting reads the next time the dialog opens.
 */
using System;
using System.Windows.Forms;
using TabSwFileAttach.Properties;
using Mirilix.AltaTia;
using SelviDex;
using System.IO;
using System.Collections.Generic;
using Microsoft.Win32;
using static Mirilix.Tab.SwFileAttachTab;

namespace Mirilix.Tab
{

public class SwFileAttachForm : Form
{
	/// <summary>
	/// Subkey of HKEY_CURRENT_USER that holds the values shared by every instance of this dialog.
	/// </summary>
	private const string PBPLUS_SW_SETTINGS_KEY = @"Software\Mirilix Software\2018\Pushbutton PDF\SolidWorks";

	private System.Windows.Forms.Button buttonHelp;
	private System.Windows.Forms.Button buttonCancel;
	private System.Windows.Forms.Button buttonOK;
	private System.Windows.Forms.GroupBox groupBoxFileLocation;
	private System.Windows.Forms.ComboBox comboBoxLayoutTab;
	private System.Windows.Forms.Label labelLayoutTab;
	private System.Windows.Forms.Button buttonGetPoint;
	private PushbuttonTextBox textBoxY;
	private System.Windows.Forms.Label labelY;
	private PushbuttonTextBox textBoxX;
	private System.Windows.Forms.Label labelX;
	private System.Windows.Forms.GroupBox groupBoxStep1;
	private System.Windows.Forms.Button buttonBrowse;
	private System.Windows.Forms.TextBox textBoxFileName;
	private System.Windows.Forms.Label labelFileName;
	private System.Windows.Forms.ComboBox comboBoxMode;
	private System.Windows.Forms.ComboBox comboBoxModel;
	private System.Windows.Forms.ComboBox comboBoxConfiguration;
	private System.Windows.Forms.ComboBox comboBoxType;
	private System.Windows.Forms.Label labelModel;
	private System.Windows.Forms.Label labelConfiguration;
	private System.Windows.Forms.Label labelType;
	private System.Windows.Forms.Label labelMode;
	private System.ComponentModel.Container components;


	/// <summary>
	/// The caller's object, edited in place; comboBoxMode_SelectedIndexChanged writes Mode to it
	/// before OK is pressed.
	/// </summary>
	private FileAttachment m_oFileAttach;
	private System.Windows.Forms.Panel panelModel;
	private System.Windows.Forms.Panel panelFile;
	private SwPlugin m_oPlugin;
	private System.Windows.Forms.OpenFileDialog openFileDialog;
	private System.Windows.Forms.CheckBox checkBoxTraverse;

	internal const string FILE_ATTACH_MODE = "FileAttachMode";
	internal const string FILE_ATTACH_TYPE = "FileAttachType";
	internal const string TRAVERSE_DEPENDENCIES = "TraverseDependencies";

	private System.Collections.Hashtable m_oFileTypes;
	/// <summary>
	/// True during construction, so setting checkBoxTraverse.Checked there does not trigger a
	/// dependency reload.
	/// </summary>
	private bool m_bLoading;

	public SwFileAttachForm(FileAttachment pFileAttach, System.Collections.Hashtable pFileTypes, APlugin pPlugin)
	{
		//
		// Required for Windows Form Designer support
		//
		InitializeComponent();
		try
		{
			m_bLoading = true;
			m_oPlugin = (SwPlugin)pPlugin;
			m_oFileAttach = pFileAttach;
			m_oFileTypes = pFileTypes;

			for (int i = 0; i < m_oPlugin.GetActiveDoc().SheetCount; i++)
				comboBoxLayoutTab.Items.Add(m_oPlugin.GetActiveDoc().GetSheetName(i));
			foreach (FileType oType in m_oFileTypes.Keys)
				comboBoxType.Items.Add(oType);

			// Setting the index fires comboBoxMode_SelectedIndexChanged, which in Model mode may
			// already load dependencies with the check box still unchecked.
			comboBoxMode.SelectedIndex = (int)m_oFileAttach.Mode;

			buttonGetPoint.Enabled = m_oPlugin.EnableGetPoint;
			checkBoxTraverse.Visible = m_oFileAttach.Mode == FileAttachmentMode.Model;
			// A stored "1" means checked and any other integer means unchecked.
			checkBoxTraverse.Checked = int.Parse(GetGlobalSetting(TRAVERSE_DEPENDENCIES, "0")) == 1;
			// Reloads the model list now that the stored traverse flag is applied.
			LoadDependancies();
			textBoxFileName.Text = m_oFileAttach.Path;
			textBoxX.Text = m_oFileAttach.X.ToString() + m_oPlugin.DefaultUnit();
			textBoxY.Text = m_oFileAttach.Y.ToString() + m_oPlugin.DefaultUnit();
			comboBoxLayoutTab.Text = m_oFileAttach.Layout;
			// The first type is the default; in Model mode the loop below replaces it with the
			// type whose Extension matches the attachment.
			comboBoxType.SelectedIndex = 0;
			if (pFileAttach.Mode == SwFileAttachTab.FileAttachmentMode.Model)
			{
				comboBoxModel.Text = m_oFileAttach.Model;
				comboBoxConfiguration.Text = m_oFileAttach.Configuration;
				foreach (FileType oType in comboBoxType.Items)
				{
					if (oType.Extension == pFileAttach.Extension)
						comboBoxType.SelectedItem = oType;
				}
			}
		

			// Formats the initial coordinate text the same way as when a box loses focus or Enter
			// is pressed.
			OnTextFormat(textBoxX, null);
			OnTextFormat(textBoxY, null);
		}
		finally
		{
			// Cleared even if a step throws, so later traverse toggles still reload.
			m_bLoading = false;
		}
	}
	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if (disposing)
		{
			if (components != null) 
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	#region Windows Form Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SwFileAttachForm));
		this.buttonHelp = new System.Windows.Forms.Button();
		this.buttonCancel = new System.Windows.Forms.Button();
		this.buttonOK = new System.Windows.Forms.Button();
		this.groupBoxFileLocation = new System.Windows.Forms.GroupBox();
		this.comboBoxLayoutTab = new System.Windows.Forms.ComboBox();
		this.labelLayoutTab = new System.Windows.Forms.Label();
		this.buttonGetPoint = new System.Windows.Forms.Button();
		this.labelY = new System.Windows.Forms.Label();
		this.labelX = new System.Windows.Forms.Label();
		this.textBoxX = new SelviDex.PushbuttonTextBox();
		this.textBoxY = new SelviDex.PushbuttonTextBox();
		this.groupBoxStep1 = new System.Windows.Forms.GroupBox();
		this.checkBoxTraverse = new System.Windows.Forms.CheckBox();
		this.labelMode = new System.Windows.Forms.Label();
		this.panelModel = new System.Windows.Forms.Panel();
		this.labelType = new System.Windows.Forms.Label();
		this.labelConfiguration = new System.Windows.Forms.Label();
		this.labelModel = new System.Windows.Forms.Label();
		this.comboBoxType = new System.Windows.Forms.ComboBox();
		this.comboBoxConfiguration = new System.Windows.Forms.ComboBox();
		this.comboBoxModel = new System.Windows.Forms.ComboBox();
		this.comboBoxMode = new System.Windows.Forms.ComboBox();
		this.panelFile = new System.Windows.Forms.Panel();
		this.buttonBrowse = new System.Windows.Forms.Button();
		this.textBoxFileName = new System.Windows.Forms.TextBox();
		this.labelFileName = new System.Windows.Forms.Label();
		this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
		this.groupBoxFileLocation.SuspendLayout();
		this.groupBoxStep1.SuspendLayout();
		this.panelModel.SuspendLayout();
		this.panelFile.SuspendLayout();
		this.SuspendLayout();
		// 
		// buttonHelp
		// 
		this.buttonHelp.AccessibleDescription = null;
		this.buttonHelp.AccessibleName = null;
		resources.ApplyResources(this.buttonHelp, "buttonHelp");
		this.buttonHelp.BackgroundImage = null;
		this.buttonHelp.Font = null;
		this.buttonHelp.Name = "buttonHelp";
		this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
		// 
		// buttonCancel
		// 
		this.buttonCancel.AccessibleDescription = null;
		this.buttonCancel.AccessibleName = null;
		resources.ApplyResources(this.buttonCancel, "buttonCancel");
		this.buttonCancel.BackgroundImage = null;
		this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.buttonCancel.Font = null;
		this.buttonCancel.Name = "buttonCancel";
		// 
		// buttonOK
		// 
		this.buttonOK.AccessibleDescription = null;
		this.buttonOK.AccessibleName = null;
		resources.ApplyResources(this.buttonOK, "buttonOK");
		this.buttonOK.BackgroundImage = null;
		this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.buttonOK.Font = null;
		this.buttonOK.Name = "buttonOK";
		this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
		// 
		// groupBoxFileLocation
		// 
		this.groupBoxFileLocation.AccessibleDescription = null;
		this.groupBoxFileLocation.AccessibleName = null;
		resources.ApplyResources(this.groupBoxFileLocation, "groupBoxFileLocation");
		this.groupBoxFileLocation.BackgroundImage = null;
		this.groupBoxFileLocation.Controls.Add(this.comboBoxLayoutTab);
		this.groupBoxFileLocation.Controls.Add(this.labelLayoutTab);
		this.groupBoxFileLocation.Controls.Add(this.buttonGetPoint);
		this.groupBoxFileLocation.Controls.Add(this.labelY);
		this.groupBoxFileLocation.Controls.Add(this.labelX);
		this.groupBoxFileLocation.Controls.Add(this.textBoxX);
		this.groupBoxFileLocation.Controls.Add(this.textBoxY);
		this.groupBoxFileLocation.Font = null;
		this.groupBoxFileLocation.Name = "groupBoxFileLocation";
		this.groupBoxFileLocation.TabStop = false;
		// 
		// comboBoxLayoutTab
		// 
		this.comboBoxLayoutTab.AccessibleDescription = null;
		this.comboBoxLayoutTab.AccessibleName = null;
		resources.ApplyResources(this.comboBoxLayoutTab, "comboBoxLayoutTab");
		this.comboBoxLayoutTab.BackgroundImage = null;
		this.comboBoxLayoutTab.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.comboBoxLayoutTab.Font = null;
		this.comboBoxLayoutTab.Name = "comboBoxLayoutTab";
		// 
		// labelLayoutTab
		// 
		this.labelLayoutTab.AccessibleDescription = null;
		this.labelLayoutTab.AccessibleName = null;
		resources.ApplyResources(this.labelLayoutTab, "labelLayoutTab");
		this.labelLayoutTab.Font = null;
		this.labelLayoutTab.Name = "labelLayoutTab";
		// 
		// buttonGetPoint
		// 
		this.buttonGetPoint.AccessibleDescription = null;
		this.buttonGetPoint.AccessibleName = null;
		resources.ApplyResources(this.buttonGetPoint, "buttonGetPoint");
		this.buttonGetPoint.BackgroundImage = null;
		this.buttonGetPoint.DialogResult = System.Windows.Forms.DialogResult.Retry;
		this.buttonGetPoint.Font = null;
		this.buttonGetPoint.Name = "buttonGetPoint";
		this.buttonGetPoint.Click += new System.EventHandler(this.buttonGetPoint_Click);
		// 
		// labelY
		// 
		this.labelY.AccessibleDescription = null;
		this.labelY.AccessibleName = null;
		resources.ApplyResources(this.labelY, "labelY");
		this.labelY.Font = null;
		this.labelY.Name = "labelY";
		// 
		// labelX
		// 
		this.labelX.AccessibleDescription = null;
		this.labelX.AccessibleName = null;
		resources.ApplyResources(this.labelX, "labelX");
		this.labelX.Font = null;
		this.labelX.Name = "labelX";
		// 
		// textBoxX
		// 
		this.textBoxX.AccessibleDescription = null;
		this.textBoxX.AccessibleName = null;
		resources.ApplyResources(this.textBoxX, "textBoxX");
		this.textBoxX.Attachment = null;
		this.textBoxX.BackgroundImage = null;
		this.textBoxX.Buffer = null;
		this.textBoxX.Data = null;
		this.textBoxX.Font = null;
		this.textBoxX.Name = "textBoxX";
		this.textBoxX.Precision = ((short)(0));
		this.textBoxX.Leave += new System.EventHandler(this.OnTextFormat);
		this.textBoxX.KeyPress += OnKeyPress_Handler;
		// 
		// textBoxY
		// 
		this.textBoxY.AccessibleDescription = null;
		this.textBoxY.AccessibleName = null;
		resources.ApplyResources(this.textBoxY, "textBoxY");
		this.textBoxY.Attachment = null;
		this.textBoxY.BackgroundImage = null;
		this.textBoxY.Buffer = null;
		this.textBoxY.Data = null;
		this.textBoxY.Font = null;
		this.textBoxY.Name = "textBoxY";
		this.textBoxY.Precision = ((short)(0));
		this.textBoxY.Leave += new System.EventHandler(this.OnTextFormat);
		this.textBoxY.KeyPress += OnKeyPress_Handler;
		// 
		// groupBoxStep1
		// 
		this.groupBoxStep1.AccessibleDescription = null;
		this.groupBoxStep1.AccessibleName = null;
		resources.ApplyResources(this.groupBoxStep1, "groupBoxStep1");
		this.groupBoxStep1.BackgroundImage = null;
		this.groupBoxStep1.Controls.Add(this.checkBoxTraverse);
		this.groupBoxStep1.Controls.Add(this.labelMode);
		this.groupBoxStep1.Controls.Add(this.comboBoxMode);
		this.groupBoxStep1.Controls.Add(this.panelModel);
		this.groupBoxStep1.Controls.Add(this.panelFile);
		this.groupBoxStep1.Font = null;
		this.groupBoxStep1.Name = "groupBoxStep1";
		this.groupBoxStep1.TabStop = false;
		// 
		// checkBoxTraverse
		// 
		this.checkBoxTraverse.AccessibleDescription = null;
		this.checkBoxTraverse.AccessibleName = null;
		resources.ApplyResources(this.checkBoxTraverse, "checkBoxTraverse");
		this.checkBoxTraverse.BackgroundImage = null;
		this.checkBoxTraverse.Font = null;
		this.checkBoxTraverse.Name = "checkBoxTraverse";
		this.checkBoxTraverse.CheckedChanged += new System.EventHandler(this.checkBoxTraverse_CheckedChanged);
		// 
		// labelMode
		// 
		this.labelMode.AccessibleDescription = null;
		this.labelMode.AccessibleName = null;
		resources.ApplyResources(this.labelMode, "labelMode");
		this.labelMode.Font = null;
		this.labelMode.Name = "labelMode";
		// 
		// panelModel
		// 
		this.panelModel.AccessibleDescription = null;
		this.panelModel.AccessibleName = null;
		resources.ApplyResources(this.panelModel, "panelModel");
		this.panelModel.BackgroundImage = null;
		this.panelModel.Controls.Add(this.labelType);
		this.panelModel.Controls.Add(this.labelConfiguration);
		this.panelModel.Controls.Add(this.labelModel);
		this.panelModel.Controls.Add(this.comboBoxType);
		this.panelModel.Controls.Add(this.comboBoxConfiguration);
		this.panelModel.Controls.Add(this.comboBoxModel);
		this.panelModel.Font = null;
		this.panelModel.Name = "panelModel";
		// 
		// labelType
		// 
		this.labelType.AccessibleDescription = null;
		this.labelType.AccessibleName = null;
		resources.ApplyResources(this.labelType, "labelType");
		this.labelType.Font = null;
		this.labelType.Name = "labelType";
		// 
		// labelConfiguration
		// 
		this.labelConfiguration.AccessibleDescription = null;
		this.labelConfiguration.AccessibleName = null;
		resources.ApplyResources(this.labelConfiguration, "labelConfiguration");
		this.labelConfiguration.Font = null;
		this.labelConfiguration.Name = "labelConfiguration";
		// 
		// labelModel
		// 
		this.labelModel.AccessibleDescription = null;
		this.labelModel.AccessibleName = null;
		resources.ApplyResources(this.labelModel, "labelModel");
		this.labelModel.Font = null;
		this.labelModel.Name = "labelModel";
		// 
		// comboBoxType
		// 
		this.comboBoxType.AccessibleDescription = null;
		this.comboBoxType.AccessibleName = null;
		resources.ApplyResources(this.comboBoxType, "comboBoxType");
		this.comboBoxType.BackgroundImage = null;
		this.comboBoxType.Font = null;
		this.comboBoxType.Name = "comboBoxType";
		// 
		// comboBoxConfiguration
		// 
		this.comboBoxConfiguration.AccessibleDescription = null;
		this.comboBoxConfiguration.AccessibleName = null;
		resources.ApplyResources(this.comboBoxConfiguration, "comboBoxConfiguration");
		this.comboBoxConfiguration.BackgroundImage = null;
		this.comboBoxConfiguration.Font = null;
		this.comboBoxConfiguration.Name = "comboBoxConfiguration";
		// 
		// comboBoxModel
		// 
		this.comboBoxModel.AccessibleDescription = null;
		this.comboBoxModel.AccessibleName = null;
		resources.ApplyResources(this.comboBoxModel, "comboBoxModel");
		this.comboBoxModel.BackgroundImage = null;
		this.comboBoxModel.Font = null;
		this.comboBoxModel.Name = "comboBoxModel";
		this.comboBoxModel.SelectedIndexChanged += new System.EventHandler(this.comboBoxModel_SelectedIndexChanged);
		// 
		// comboBoxMode
		// 
		this.comboBoxMode.AccessibleDescription = null;
		this.comboBoxMode.AccessibleName = null;
		resources.ApplyResources(this.comboBoxMode, "comboBoxMode");
		this.comboBoxMode.BackgroundImage = null;
		this.comboBoxMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.comboBoxMode.Font = null;
		this.comboBoxMode.Items.AddRange(new object[] {
            resources.GetString("comboBoxMode.Items"),
            resources.GetString("comboBoxMode.Items1")});
		this.comboBoxMode.Name = "comboBoxMode";
		this.comboBoxMode.SelectedIndexChanged += new System.EventHandler(this.comboBoxMode_SelectedIndexChanged);
		// 
		// panelFile
		// 
		this.panelFile.AccessibleDescription = null;
		this.panelFile.AccessibleName = null;
		resources.ApplyResources(this.panelFile, "panelFile");
		this.panelFile.BackgroundImage = null;
		this.panelFile.Controls.Add(this.buttonBrowse);
		this.panelFile.Controls.Add(this.textBoxFileName);
		this.panelFile.Controls.Add(this.labelFileName);
		this.panelFile.Font = null;
		this.panelFile.Name = "panelFile";
		// 
		// buttonBrowse
		// 
		this.buttonBrowse.AccessibleDescription = null;
		this.buttonBrowse.AccessibleName = null;
		resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
		this.buttonBrowse.BackgroundImage = null;
		this.buttonBrowse.Font = null;
		this.buttonBrowse.Name = "buttonBrowse";
		this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
		// 
		// textBoxFileName
		// 
		this.textBoxFileName.AccessibleDescription = null;
		this.textBoxFileName.AccessibleName = null;
		resources.ApplyResources(this.textBoxFileName, "textBoxFileName");
		this.textBoxFileName.BackgroundImage = null;
		this.textBoxFileName.Font = null;
		this.textBoxFileName.Name = "textBoxFileName";
		// 
		// labelFileName
		// 
		this.labelFileName.AccessibleDescription = null;
		this.labelFileName.AccessibleName = null;
		resources.ApplyResources(this.labelFileName, "labelFileName");
		this.labelFileName.Font = null;
		this.labelFileName.Name = "labelFileName";
		// 
		// openFileDialog
		// 
		resources.ApplyResources(this.openFileDialog, "openFileDialog");
		// 
		// SwFileAttachForm
		// 
		this.AccessibleDescription = null;
		this.AccessibleName = null;
		resources.ApplyResources(this, "$this");
		this.BackgroundImage = null;
		this.Controls.Add(this.groupBoxStep1);
		this.Controls.Add(this.buttonHelp);
		this.Controls.Add(this.buttonCancel);
		this.Controls.Add(this.buttonOK);
		this.Controls.Add(this.groupBoxFileLocation);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.Icon = null;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "SwFileAttachForm";
		this.ShowInTaskbar = false;
		this.groupBoxFileLocation.ResumeLayout(false);
		this.groupBoxFileLocation.PerformLayout();
		this.groupBoxStep1.ResumeLayout(false);
		this.panelModel.ResumeLayout(false);
		this.panelFile.ResumeLayout(false);
		this.panelFile.PerformLayout();
		this.ResumeLayout(false);

	}
	#endregion

	public FileAttachment File
    {
		get { return m_oFileAttach; }
    }

	/// <summary>
	/// Returns 0 when loaded, -1 when not in Model mode, -2 after a logged exception and -3 when
	/// the document gives no dependency table; comboBoxMode_SelectedIndexChanged branches on these
	/// codes.
	/// </summary>
	private int LoadDependancies()
	{
		try
		{
			if(m_oFileAttach.Mode != FileAttachmentMode.Model)
				return -1;
			// The table maps each model name to its path; the traverse flag is passed through to
			// the document.
			System.Collections.Hashtable oData = ((SwNativeDoc)m_oPlugin.GetActiveDoc()).GetDependancies(checkBoxTraverse.Checked);
			if (oData == null)
			{
				return -3;
			}
			// The old list is cleared only after a non-null result, so a null result leaves the
			// previous entries.
			comboBoxModel.Items.Clear();
			foreach (string sName in oData.Keys)
			{
				Dependancy oDependancy = new Dependancy(sName, (string)oData[sName]);
				comboBoxModel.Items.Add(oDependancy);
			}
			// On an empty table this throws, and the catch reports -2; otherwise it fires
			// comboBoxModel_SelectedIndexChanged before the explicit load below.
			comboBoxModel.SelectedIndex = 0;
			LoadConfigurations();
			return 0;
		}
		catch (Exception oEx)
		{
		    PushbuttonPub.log.Err("Tab.SwFileAttachForm.LoadDependancies()", null, oEx);
			return -2;
		}
	}

	/// <summary>
	/// Returns 0 when loaded, -1 when not in Model mode, -2 when no model is selected and -3 when
	/// the document gives no configuration list.
	/// </summary>
	private int LoadConfigurations()
	{
		if (m_oFileAttach.Mode != FileAttachmentMode.Model)
			return -1;
		if (comboBoxModel.SelectedIndex < 0)
		{
			return -2;
		}
		Dependancy oDepend = (Dependancy)comboBoxModel.SelectedItem;
		List<string> oConfigs = ((SwNativeDoc)m_oPlugin.GetActiveDoc()).LoadConfigurations(oDepend.Path);
		if (oConfigs == null)
		{
			return -3;
		}
		oDepend.Configurations.Clear();
		// The fetched list becomes the dependency's cache, which
		// comboBoxModel_SelectedIndexChanged reuses.
		oDepend.Configurations = oConfigs;
		comboBoxConfiguration.Items.Clear();
		comboBoxConfiguration.Items.AddRange(oConfigs.ToArray());
		// Preselects the configuration the document reports as active for that path, or the first
		// one if that name is not in the list.
		int nIndex = comboBoxConfiguration.Items.IndexOf(((SwNativeDoc)m_oPlugin.GetActiveDoc()).GetActiveConfiguration(oDepend.Path));
		if (nIndex >= 0)
			comboBoxConfiguration.SelectedIndex = nIndex;
		else
			comboBoxConfiguration.SelectedIndex = 0;
		return 0;
	}

	private void comboBoxMode_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		m_oFileAttach.Mode = (FileAttachmentMode)comboBoxMode.SelectedIndex;
		
		switch (m_oFileAttach.Mode)
		{
			case FileAttachmentMode.File:
				panelModel.Visible = false;
				panelFile.Visible = true;
				checkBoxTraverse.Visible = false;
				break;
			case FileAttachmentMode.Model:
				// Dependencies are loaded only on the first switch to Model. Every failure sets
				// index 0, which re-enters this handler and runs the File branch to show the file
				// panel.
				if(comboBoxModel.Items.Count <= 0)
				{
					switch (LoadDependancies())
					{
						case 0:
							//success!
							break;
						case -1:
							m_oFileAttach.Mode = FileAttachmentMode.File;
							comboBoxMode.SelectedIndex = 0;
							return;
						case -2:
							//internal error
							m_oFileAttach.Mode = FileAttachmentMode.File;
							comboBoxMode.SelectedIndex = 0;
							return;
						case -3:
							//no dependancies
							PushbuttonPub.MsgBox(Handle, Resources.SW_FILE_ATTACH_NO_DEPENDANCIES);
							m_oFileAttach.Mode = FileAttachmentMode.File;
							comboBoxMode.SelectedIndex = 0;
							return;
					}
				}
				panelModel.Visible = true;
				panelFile.Visible = false;
				checkBoxTraverse.Visible = true;
				break;
		}
	}

	private void buttonBrowse_Click(object sender, System.EventArgs e)
	{
		if (openFileDialog.ShowDialog(this) == DialogResult.OK)
			textBoxFileName.Text = openFileDialog.FileName;
	}

	private void comboBoxModel_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		Dependancy oDepend = (Dependancy)comboBoxModel.SelectedItem;
		// An empty cache is treated as not yet loaded, so a model with no configurations is
		// queried again each time it is picked.
		if (oDepend.Configurations.Count == 0)
		{
			LoadConfigurations();
		}
		else
		{
			comboBoxConfiguration.Items.Clear();
			comboBoxConfiguration.Items.AddRange(oDepend.Configurations.ToArray());
			// On the cached path the first configuration is picked, not the active one.
			comboBoxConfiguration.SelectedIndex = 0;
		}
	}

	/// <summary>
	/// This button's DialogResult is Retry, so after the values are saved the dialog closes and
	/// returns Retry.
	/// </summary>
	private void buttonGetPoint_Click(object sender, System.EventArgs e)
	{
		SaveAttachment();
	}

	/// <summary>
	/// In File mode an empty path box leaves the old Path and Title unchanged.
	/// </summary>
	private void SaveAttachment()
    {
        m_oFileAttach.Mode = (FileAttachmentMode)comboBoxMode.SelectedIndex;
        SetGlobalSetting(FILE_ATTACH_MODE, ((int)m_oFileAttach.Mode).ToString());
        switch (m_oFileAttach.Mode)
	    {
		    case SwFileAttachTab.FileAttachmentMode.File:
			    if (textBoxFileName.Text != "")
			    {
				    m_oFileAttach.Path = textBoxFileName.Text;
				    m_oFileAttach.Title = Path.GetFileName(m_oFileAttach.Path);
			    }
			    break;
		    case SwFileAttachTab.FileAttachmentMode.Model:
			    m_oFileAttach.Model = comboBoxModel.Text;
			    m_oFileAttach.Configuration = comboBoxConfiguration.Text;
                // The model box accepts typed text, so an exact text match is used when nothing is
                // selected; with no match, Path keeps its old value.
                int nModel = comboBoxModel.SelectedIndex >= 0 ? comboBoxModel.SelectedIndex : comboBoxModel.FindStringExact(comboBoxModel.Text);
                if (nModel >= 0)
                    m_oFileAttach.Path = ((Dependancy)comboBoxModel.Items[nModel]).Path;
                // For example, model "Base" and configuration "Default" give "Base \ Default".
                m_oFileAttach.Title = m_oFileAttach.Model + " \\ " + m_oFileAttach.Configuration;
			    m_oFileAttach.Extension = ((FileType)comboBoxType.SelectedItem).Extension;
				SetGlobalSetting(FILE_ATTACH_TYPE, m_oFileAttach.Extension);
				SetGlobalSetting(TRAVERSE_DEPENDENCIES, checkBoxTraverse.Checked ? "1" : "0");
				break;
	    }
	    // The coordinates come from the boxes' Data values, not from their text.
	    m_oFileAttach.X = (double)textBoxX.Data;
	    m_oFileAttach.Y = (double)textBoxY.Data;
	    m_oFileAttach.Layout = comboBoxLayoutTab.Text;
    }

	private void buttonOK_Click(object sender, System.EventArgs e)
	{
		// Mode is kept in step with comboBoxMode by its change handler.
		if ((m_oFileAttach.Mode == FileAttachmentMode.File && textBoxFileName.Text.Trim() == "")
			|| textBoxX.Text == "" || textBoxY.Text == "")
		{
			// None overrides the OK button's DialogResult, so the dialog stays open for
			// correction.
			DialogResult = DialogResult.None;
			PushbuttonPub.MsgBox(Handle, Resources.SW_FILE_ATTACH_INVALID_SELECTION);
			return;
		}
		SaveAttachment();
	}

	#region KeyValidation

	public void OnTextFormat(object sender, System.EventArgs e)
	{
		//needed for designer
		if (m_oPlugin != null)
		{
			m_oPlugin.OnTextFormat(sender);
		}
	}

	private void OnKeyPress_Handler(object sender, KeyPressEventArgs e)
	{
		// Enter formats the box at once, without waiting for Leave.
		if (e.KeyChar == '\r')
		{
			m_oPlugin.OnTextFormat(sender);
		}
	}

	#endregion

	private void buttonHelp_Click(object sender, EventArgs e)
    {
        PushbuttonPub.ShowHelp(this, 48);
    }

	/// <summary>
	/// Returns pDefault when the key or the value is missing; the cast expects a string value, as
	/// SetGlobalSetting writes.
	/// </summary>
	internal static string GetGlobalSetting(string pKey, string pDefault)
	{
		string sRet = pDefault;
		RegistryKey oSettings = Registry.CurrentUser.OpenSubKey(PBPLUS_SW_SETTINGS_KEY);
		if (oSettings != null)
		{
			sRet = (string)oSettings.GetValue(pKey, pDefault);
			oSettings.Close();
		}
		return sRet;
	}

	internal static void SetGlobalSetting(string pKey, string pValue)
	{
		// Opens the key for writing, creating it first if it does not exist.
		RegistryKey oSettings = Registry.CurrentUser.CreateSubKey(PBPLUS_SW_SETTINGS_KEY);
		if (oSettings != null)
		{
			oSettings.SetValue(pKey, pValue);
			oSettings.Close();
		}
	}

	private void checkBoxTraverse_CheckedChanged(object sender, EventArgs e)
	{
		// Reloads the models with the new flag; the assignment during construction is skipped.
		if (!m_bLoading)
			LoadDependancies();
	}

	/// <summary>
	/// One entry in the model list: ToString shows the model name, Path is used to query
	/// configurations and is stored in the attachment, and Configurations caches them once loaded.
	/// </summary>
	internal class Dependancy
	{
		private string m_sModel;
		private string m_sPath;
		private List<string> m_oConfigurations;

		public Dependancy(string pModel, string pPath)
		{
			m_sModel = pModel;
			m_sPath = pPath;
			m_oConfigurations = new List<string>();
		}

		public string Model
		{
			get { return m_sModel; }
		}

		public string Path
		{
			get { return m_sPath; }
		}

		public List<string> Configurations
		{
			get { return m_oConfigurations; }
			set { m_oConfigurations = value; }
		}

		public override string ToString()
		{
			return m_sModel;
		}
	}

	}
}
