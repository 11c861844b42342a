using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using SelviDex;
using AltaTia = Mirilix.AltaTia;
using Mirilix.Core.Utilities;
using Mirilix.Plugin.Localization;

namespace Mirilix.Tab
{
	/// <summary>
	/// Edits a file-properties template: the list of properties that the file properties tab shows
	/// for a SolidWorks document (title, property name, type, default value, required, hidden,
	/// configuration specific). Templates are XML files in the template folder of the global
	/// settings; OK saves the edited template and Template names its file.
	/// </summary>
	public class FormCustomizeFileProperties : Form
	{
		public const string TEMPLATE_EXTENSION = ".xml";

		private const string XML_TEMPLATE = "FileProperties";
		private const string XML_PROPERTY = "Property";
		private const string XML_DEFAULT = "Default";
		private const string XML_TITLE = "Title";
		private const string XML_NAME = "Name";
		private const string XML_TYPE = "Type";
		private const string XML_REQUIRED = "Required";
		private const string XML_HIDDEN = "Hidden";
		private const string XML_CONFIG_SPECIFIC = "ConfigurationSpecific";
		private const string XML_SPECIAL = "Special";

		private GroupBox groupBoxTemplates;
		private ListView listViewTemplates;
		private ColumnHeader columnHeaderTemplateName;
		private Label labelTemplateName;
		private TextBox textBoxTemplateName;
		private Button buttonNewTemplate;
		private Button buttonSaveTemplate;
		private Button buttonImport;
		private ListView listViewProperties;
		private ColumnHeader columnHeaderTitle;
		private ColumnHeader columnHeaderName;
		private ColumnHeader columnHeaderType;
		private ColumnHeader columnHeaderDefault;
		private ColumnHeader columnHeaderRequired;
		private Button buttonUp;
		private Button buttonDown;
		private Button buttonDelete;
		private GroupBox groupBoxFieldOptions;
		private Label labelTitle;
		private TextBox textBoxTitle;
		private Label labelName;
		private TextBox textBoxName;
		private Label labelType;
		private ComboBox comboBoxType;
		private Label labelDefault;
		private ComboBox comboBoxDefault;
		private CheckBox checkBoxRequired;
		private CheckBox checkBoxHidden;
		private CheckBox checkBoxConfigurationSpecific;
		private Button buttonAdd;
		private Button buttonOK;
		private Button buttonCancel;
		private ToolTip toolTip;
		private System.ComponentModel.IContainer components = null;

		private APlugin m_oPlugin;
		private string m_sTemplate;
		private string m_sTemplateFolder;
		private bool m_bShowing;

		public FormCustomizeFileProperties(APlugin pPlugin, string pTemplate)
		{
			InitializeComponent();
			LocalizeTextContent();

			m_oPlugin = pPlugin;
			m_sTemplate = pTemplate;
			m_bShowing = false;

			foreach(SwFilePropertiesTab.PropertyTypeEnum type in Enum.GetValues(typeof(SwFilePropertiesTab.PropertyTypeEnum)))
			{
				SwFilePropertiesTab.PropertyItem item = new SwFilePropertiesTab.PropertyItem();
				item.Type = type;
				comboBoxType.Items.Add(item.GetTypeText());
			}
			comboBoxType.SelectedIndex = 0;
			comboBoxDefault.Items.Add(CoreLoc.Translated.DefaultCurrentUser);
			comboBoxDefault.Items.Add(CoreLoc.Translated.DefaultCurrentDate);

			m_sTemplateFolder = GetTemplateFolder();
			if(!string.IsNullOrEmpty(m_sTemplate))
			{
				m_sTemplateFolder = Path.GetDirectoryName(m_sTemplate);
				textBoxTemplateName.Text = Path.GetFileNameWithoutExtension(m_sTemplate);
				ShowTemplate(LoadTemplate(m_sTemplate));
			}
			ListTemplates();
		}

		/// <summary>
		/// The template file that OK saved, or the one the form was opened with.
		/// </summary>
		public string Template
		{
			get
			{
				return m_sTemplate;
			}
		}

		private void LocalizeTextContent()
		{
			this.Text = CoreLoc.Translated.Text_FormCustomizeFileProperties;
			this.groupBoxTemplates.Text = CoreLoc.Translated.GroupBoxTemplates_FormCustomizeFileProperties;
			this.columnHeaderTemplateName.Text = CoreLoc.Translated.ColumnHeaderName_FormCustomizeFileProperties;
			this.labelTemplateName.Text = CoreLoc.Translated.LabelName;
			this.buttonNewTemplate.Text = CoreLoc.Translated.ButtonNewTemplate;
			this.buttonSaveTemplate.Text = CoreLoc.Translated.ButtonSaveTemplate;
			this.buttonImport.Text = CoreLoc.Translated.ButtonImport_FormCustomizeFileProperties;
			this.columnHeaderTitle.Text = CoreLoc.Translated.ColumnHeaderTitle;
			this.columnHeaderName.Text = CoreLoc.Translated.LabelName;
			this.columnHeaderType.Text = CoreLoc.Translated.ColumnHeaderType;
			this.columnHeaderDefault.Text = CoreLoc.Translated.StrDefault;
			this.columnHeaderRequired.Text = CoreLoc.Translated.ColumnHeaderRequired;
			this.toolTip.SetToolTip(this.buttonUp, CoreLoc.Translated.ToolBarButtonUpToolTipText_FormCustomizeFileProperties);
			this.toolTip.SetToolTip(this.buttonDown, CoreLoc.Translated.ToolBarButtonDownToolTipText_FormCustomizeFileProperties);
			this.toolTip.SetToolTip(this.buttonDelete, CoreLoc.Translated.ToolBarButtonDeleteToolTipText_FormCustomizeFileProperties);
			this.groupBoxFieldOptions.Text = CoreLoc.Translated.GroupBoxFieldOptions;
			this.labelTitle.Text = CoreLoc.Translated.ColumnHeaderTitle;
			this.labelName.Text = CoreLoc.Translated.LabelName;
			this.labelType.Text = CoreLoc.Translated.LabelType;
			this.labelDefault.Text = CoreLoc.Translated.StrDefault;
			this.checkBoxRequired.Text = CoreLoc.Translated.ColumnHeaderRequired;
			this.checkBoxHidden.Text = CoreLoc.Translated.CheckBoxHidden;
			this.checkBoxConfigurationSpecific.Text = CoreLoc.Translated.CheckBoxConfigurationSpecific;
			this.buttonAdd.Text = CoreLoc.Translated.ButtonNew;
			this.buttonOK.Text = CoreLoc.Translated.M_oButtonOK;
			this.buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.groupBoxTemplates = new System.Windows.Forms.GroupBox();
			this.listViewTemplates = new System.Windows.Forms.ListView();
			this.columnHeaderTemplateName = new System.Windows.Forms.ColumnHeader();
			this.labelTemplateName = new System.Windows.Forms.Label();
			this.textBoxTemplateName = new System.Windows.Forms.TextBox();
			this.buttonNewTemplate = new System.Windows.Forms.Button();
			this.buttonSaveTemplate = new System.Windows.Forms.Button();
			this.buttonImport = new System.Windows.Forms.Button();
			this.listViewProperties = new System.Windows.Forms.ListView();
			this.columnHeaderTitle = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderDefault = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderRequired = new System.Windows.Forms.ColumnHeader();
			this.buttonUp = new System.Windows.Forms.Button();
			this.buttonDown = new System.Windows.Forms.Button();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.groupBoxFieldOptions = new System.Windows.Forms.GroupBox();
			this.labelTitle = new System.Windows.Forms.Label();
			this.textBoxTitle = new System.Windows.Forms.TextBox();
			this.labelName = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.labelType = new System.Windows.Forms.Label();
			this.comboBoxType = new System.Windows.Forms.ComboBox();
			this.labelDefault = new System.Windows.Forms.Label();
			this.comboBoxDefault = new System.Windows.Forms.ComboBox();
			this.checkBoxRequired = new System.Windows.Forms.CheckBox();
			this.checkBoxHidden = new System.Windows.Forms.CheckBox();
			this.checkBoxConfigurationSpecific = new System.Windows.Forms.CheckBox();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.groupBoxTemplates.SuspendLayout();
			this.groupBoxFieldOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxTemplates
			// 
			this.groupBoxTemplates.Controls.Add(this.listViewTemplates);
			this.groupBoxTemplates.Controls.Add(this.labelTemplateName);
			this.groupBoxTemplates.Controls.Add(this.textBoxTemplateName);
			this.groupBoxTemplates.Controls.Add(this.buttonNewTemplate);
			this.groupBoxTemplates.Controls.Add(this.buttonSaveTemplate);
			this.groupBoxTemplates.Controls.Add(this.buttonImport);
			this.groupBoxTemplates.Location = new System.Drawing.Point(8, 8);
			this.groupBoxTemplates.Name = "groupBoxTemplates";
			this.groupBoxTemplates.Size = new System.Drawing.Size(200, 400);
			this.groupBoxTemplates.TabStop = false;
			// 
			// listViewTemplates
			// 
			this.listViewTemplates.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.columnHeaderTemplateName });
			this.listViewTemplates.FullRowSelect = true;
			this.listViewTemplates.HideSelection = false;
			this.listViewTemplates.Location = new System.Drawing.Point(8, 20);
			this.listViewTemplates.MultiSelect = false;
			this.listViewTemplates.Name = "listViewTemplates";
			this.listViewTemplates.Size = new System.Drawing.Size(184, 240);
			this.listViewTemplates.View = System.Windows.Forms.View.Details;
			this.listViewTemplates.SelectedIndexChanged += new System.EventHandler(this.listViewTemplates_SelectedIndexChanged);
			this.columnHeaderTemplateName.Width = 160;
			// 
			// labelTemplateName
			// 
			this.labelTemplateName.Location = new System.Drawing.Point(8, 268);
			this.labelTemplateName.Name = "labelTemplateName";
			this.labelTemplateName.Size = new System.Drawing.Size(184, 16);
			// 
			// textBoxTemplateName
			// 
			this.textBoxTemplateName.Location = new System.Drawing.Point(8, 286);
			this.textBoxTemplateName.Name = "textBoxTemplateName";
			this.textBoxTemplateName.Size = new System.Drawing.Size(184, 20);
			// 
			// buttonNewTemplate
			// 
			this.buttonNewTemplate.Location = new System.Drawing.Point(8, 314);
			this.buttonNewTemplate.Name = "buttonNewTemplate";
			this.buttonNewTemplate.Size = new System.Drawing.Size(88, 23);
			this.buttonNewTemplate.Click += new System.EventHandler(this.buttonNewTemplate_Click);
			// 
			// buttonSaveTemplate
			// 
			this.buttonSaveTemplate.Location = new System.Drawing.Point(104, 314);
			this.buttonSaveTemplate.Name = "buttonSaveTemplate";
			this.buttonSaveTemplate.Size = new System.Drawing.Size(88, 23);
			this.buttonSaveTemplate.Click += new System.EventHandler(this.buttonSaveTemplate_Click);
			// 
			// buttonImport
			// 
			this.buttonImport.Location = new System.Drawing.Point(8, 344);
			this.buttonImport.Name = "buttonImport";
			this.buttonImport.Size = new System.Drawing.Size(184, 23);
			this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
			// 
			// listViewProperties
			// 
			this.listViewProperties.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeaderTitle,
				this.columnHeaderName,
				this.columnHeaderType,
				this.columnHeaderDefault,
				this.columnHeaderRequired});
			this.listViewProperties.FullRowSelect = true;
			this.listViewProperties.HideSelection = false;
			this.listViewProperties.Location = new System.Drawing.Point(216, 14);
			this.listViewProperties.MultiSelect = false;
			this.listViewProperties.Name = "listViewProperties";
			this.listViewProperties.Size = new System.Drawing.Size(400, 200);
			this.listViewProperties.View = System.Windows.Forms.View.Details;
			this.listViewProperties.SelectedIndexChanged += new System.EventHandler(this.listViewProperties_SelectedIndexChanged);
			this.columnHeaderTitle.Width = 90;
			this.columnHeaderName.Width = 90;
			this.columnHeaderType.Width = 70;
			this.columnHeaderDefault.Width = 80;
			this.columnHeaderRequired.Width = 60;
			// 
			// buttonUp
			// 
			this.buttonUp.Location = new System.Drawing.Point(624, 14);
			this.buttonUp.Name = "buttonUp";
			this.buttonUp.Size = new System.Drawing.Size(24, 23);
			this.buttonUp.Text = "^";
			this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
			// 
			// buttonDown
			// 
			this.buttonDown.Location = new System.Drawing.Point(624, 42);
			this.buttonDown.Name = "buttonDown";
			this.buttonDown.Size = new System.Drawing.Size(24, 23);
			this.buttonDown.Text = "v";
			this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
			// 
			// buttonDelete
			// 
			this.buttonDelete.Location = new System.Drawing.Point(624, 70);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Size = new System.Drawing.Size(24, 23);
			this.buttonDelete.Text = "X";
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// groupBoxFieldOptions
			// 
			this.groupBoxFieldOptions.Controls.Add(this.labelTitle);
			this.groupBoxFieldOptions.Controls.Add(this.textBoxTitle);
			this.groupBoxFieldOptions.Controls.Add(this.labelName);
			this.groupBoxFieldOptions.Controls.Add(this.textBoxName);
			this.groupBoxFieldOptions.Controls.Add(this.labelType);
			this.groupBoxFieldOptions.Controls.Add(this.comboBoxType);
			this.groupBoxFieldOptions.Controls.Add(this.labelDefault);
			this.groupBoxFieldOptions.Controls.Add(this.comboBoxDefault);
			this.groupBoxFieldOptions.Controls.Add(this.checkBoxRequired);
			this.groupBoxFieldOptions.Controls.Add(this.checkBoxHidden);
			this.groupBoxFieldOptions.Controls.Add(this.checkBoxConfigurationSpecific);
			this.groupBoxFieldOptions.Controls.Add(this.buttonAdd);
			this.groupBoxFieldOptions.Location = new System.Drawing.Point(216, 222);
			this.groupBoxFieldOptions.Name = "groupBoxFieldOptions";
			this.groupBoxFieldOptions.Size = new System.Drawing.Size(432, 186);
			this.groupBoxFieldOptions.TabStop = false;
			// 
			// labelTitle
			// 
			this.labelTitle.Location = new System.Drawing.Point(8, 22);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(100, 20);
			// 
			// textBoxTitle
			// 
			this.textBoxTitle.Location = new System.Drawing.Point(112, 20);
			this.textBoxTitle.Name = "textBoxTitle";
			this.textBoxTitle.Size = new System.Drawing.Size(200, 20);
			this.textBoxTitle.TextChanged += new System.EventHandler(this.field_Changed);
			// 
			// labelName
			// 
			this.labelName.Location = new System.Drawing.Point(8, 50);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(100, 20);
			// 
			// textBoxName
			// 
			this.textBoxName.Location = new System.Drawing.Point(112, 48);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(200, 20);
			this.textBoxName.TextChanged += new System.EventHandler(this.field_Changed);
			// 
			// labelType
			// 
			this.labelType.Location = new System.Drawing.Point(8, 78);
			this.labelType.Name = "labelType";
			this.labelType.Size = new System.Drawing.Size(100, 20);
			// 
			// comboBoxType
			// 
			this.comboBoxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxType.Location = new System.Drawing.Point(112, 76);
			this.comboBoxType.Name = "comboBoxType";
			this.comboBoxType.Size = new System.Drawing.Size(200, 21);
			this.comboBoxType.SelectedIndexChanged += new System.EventHandler(this.field_Changed);
			// 
			// labelDefault
			// 
			this.labelDefault.Location = new System.Drawing.Point(8, 106);
			this.labelDefault.Name = "labelDefault";
			this.labelDefault.Size = new System.Drawing.Size(100, 20);
			// 
			// comboBoxDefault
			// 
			this.comboBoxDefault.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
			this.comboBoxDefault.Location = new System.Drawing.Point(112, 104);
			this.comboBoxDefault.Name = "comboBoxDefault";
			this.comboBoxDefault.Size = new System.Drawing.Size(200, 21);
			this.comboBoxDefault.TextChanged += new System.EventHandler(this.field_Changed);
			// 
			// checkBoxRequired
			// 
			this.checkBoxRequired.Location = new System.Drawing.Point(8, 134);
			this.checkBoxRequired.Name = "checkBoxRequired";
			this.checkBoxRequired.Size = new System.Drawing.Size(130, 20);
			this.checkBoxRequired.CheckedChanged += new System.EventHandler(this.field_Changed);
			// 
			// checkBoxHidden
			// 
			this.checkBoxHidden.Location = new System.Drawing.Point(144, 134);
			this.checkBoxHidden.Name = "checkBoxHidden";
			this.checkBoxHidden.Size = new System.Drawing.Size(130, 20);
			this.checkBoxHidden.CheckedChanged += new System.EventHandler(this.field_Changed);
			// 
			// checkBoxConfigurationSpecific
			// 
			this.checkBoxConfigurationSpecific.Location = new System.Drawing.Point(8, 158);
			this.checkBoxConfigurationSpecific.Name = "checkBoxConfigurationSpecific";
			this.checkBoxConfigurationSpecific.Size = new System.Drawing.Size(266, 20);
			this.checkBoxConfigurationSpecific.CheckedChanged += new System.EventHandler(this.field_Changed);
			// 
			// buttonAdd
			// 
			this.buttonAdd.Location = new System.Drawing.Point(336, 18);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(88, 23);
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(480, 420);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(80, 23);
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(568, 420);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(80, 23);
			// 
			// FormCustomizeFileProperties
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(656, 452);
			this.Controls.Add(this.groupBoxTemplates);
			this.Controls.Add(this.listViewProperties);
			this.Controls.Add(this.buttonUp);
			this.Controls.Add(this.buttonDown);
			this.Controls.Add(this.buttonDelete);
			this.Controls.Add(this.groupBoxFieldOptions);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormCustomizeFileProperties";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.groupBoxTemplates.ResumeLayout(false);
			this.groupBoxTemplates.PerformLayout();
			this.groupBoxFieldOptions.ResumeLayout(false);
			this.groupBoxFieldOptions.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Reads a template file into its property items, in the order they are shown. A missing
		/// or unreadable file gives null.
		/// </summary>
		public static ArrayList LoadTemplate(string pFileName)
		{
			if(string.IsNullOrEmpty(pFileName) || !File.Exists(pFileName))
				return null;
			try
			{
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.Load(pFileName);
				if(xmlDoc.DocumentElement == null || xmlDoc.DocumentElement.Name != XML_TEMPLATE)
					return null;

				ArrayList template = new ArrayList();
				foreach(XmlElement xmlProperty in xmlDoc.DocumentElement.GetElementsByTagName(XML_PROPERTY))
				{
					SwFilePropertiesTab.PropertyItem item = new SwFilePropertiesTab.PropertyItem();
					item.Title = xmlProperty.GetAttribute(XML_TITLE);
					item.Name = xmlProperty.GetAttribute(XML_NAME);
					item.Type = (SwFilePropertiesTab.PropertyTypeEnum)Enum.Parse(typeof(SwFilePropertiesTab.PropertyTypeEnum), xmlProperty.GetAttribute(XML_TYPE));
					item.Required = xmlProperty.GetAttribute(XML_REQUIRED) == bool.TrueString;
					item.Hidden = xmlProperty.GetAttribute(XML_HIDDEN) == bool.TrueString;
					item.ConfigurationSpecific = xmlProperty.GetAttribute(XML_CONFIG_SPECIFIC) == bool.TrueString;

					XmlElement xmlDefault = xmlProperty[XML_DEFAULT];
					if(xmlDefault != null)
					{
						SwFilePropertiesTab.DefaultValueClass defaultValue = new SwFilePropertiesTab.DefaultValueClass();
						defaultValue.Text = xmlDefault.InnerText;
						defaultValue.Special = xmlDefault.GetAttribute(XML_SPECIAL) == bool.TrueString;
						item.DefaultValue = defaultValue;
					}
					template.Add(item);
				}
				return template;
			}
			catch(Exception e)
			{
				PushbuttonPub.log.Err("","",e);
				return null;
			}
		}

		/// <summary>
		/// Writes the property items to a template file, which LoadTemplate reads back.
		/// </summary>
		public static void SaveTemplate(string pFileName, ICollection pItems)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			using(XmlWriter xw = XmlWriter.Create(pFileName, settings))
			{
				xw.WriteStartElement(XML_TEMPLATE);
				foreach(SwFilePropertiesTab.PropertyItem item in pItems)
				{
					xw.WriteStartElement(XML_PROPERTY);
					xw.WriteAttributeString(XML_TITLE, item.Title);
					xw.WriteAttributeString(XML_NAME, item.Name);
					xw.WriteAttributeString(XML_TYPE, item.Type.ToString());
					xw.WriteAttributeString(XML_REQUIRED, item.Required.ToString());
					xw.WriteAttributeString(XML_HIDDEN, item.Hidden.ToString());
					xw.WriteAttributeString(XML_CONFIG_SPECIFIC, item.ConfigurationSpecific.ToString());
					if(item.DefaultValue != null)
					{
						xw.WriteStartElement(XML_DEFAULT);
						xw.WriteAttributeString(XML_SPECIAL, item.DefaultValue.Special.ToString());
						xw.WriteString(item.DefaultValue.Text);
						xw.WriteEndElement();
					}
					xw.WriteEndElement();
				}
				xw.WriteEndElement();
			}
		}

		/// <summary>
		/// The template folder of the global settings, else the product's shared folder.
		/// </summary>
		private static string GetTemplateFolder()
		{
			string folder = "";
			try
			{
				IBBRegistryKey key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(FormGlobalSettings.REG_FILE_PROPERTIES);
				if(key != null)
				{
					folder = (string)key.GetValue(FormGlobalSettings.KEY_TEMPLATE_FOLDER, "");
					key.Close();
				}
			}
			catch(Exception e)
			{
				PushbuttonPub.log.Err("","",e);
			}
			if(string.IsNullOrEmpty(folder))
				folder = Path.Combine(Win32Util.ProgramDataProductFolder, "Pushbutton PDF", "File Properties");
			return folder;
		}

		private void ListTemplates()
		{
			listViewTemplates.Items.Clear();
			if(!Directory.Exists(m_sTemplateFolder))
				return;
			foreach(string file in Directory.GetFiles(m_sTemplateFolder, "*" + TEMPLATE_EXTENSION))
			{
				ListViewItem item = listViewTemplates.Items.Add(Path.GetFileNameWithoutExtension(file));
				item.Tag = file;
				if(m_sTemplate != null && string.Equals(Path.GetFullPath(file), Path.GetFullPath(m_sTemplate), StringComparison.OrdinalIgnoreCase))
					item.Selected = true;
			}
		}

		private void ShowTemplate(ArrayList pTemplate)
		{
			listViewProperties.Items.Clear();
			if(pTemplate == null)
				return;
			foreach(SwFilePropertiesTab.PropertyItem item in pTemplate)
				listViewProperties.Items.Add(item);
		}

		private SwFilePropertiesTab.PropertyItem SelectedProperty
		{
			get
			{
				if(listViewProperties.SelectedItems.Count == 0)
					return null;
				return (SwFilePropertiesTab.PropertyItem)listViewProperties.SelectedItems[0];
			}
		}

		/// <summary>
		/// The default value shown in the default box: one of the two special entries (current
		/// user, current date) or plain text; an empty box is no default.
		/// </summary>
		private SwFilePropertiesTab.DefaultValueClass GetDefaultValue()
		{
			SwFilePropertiesTab.DefaultValueClass defaultValue = new SwFilePropertiesTab.DefaultValueClass();
			if(comboBoxDefault.Text == CoreLoc.Translated.DefaultCurrentUser)
			{
				defaultValue.Text = SwFilePropertiesTab.CURRENT_USER_TAG;
				defaultValue.Special = true;
			}
			else if(comboBoxDefault.Text == CoreLoc.Translated.DefaultCurrentDate)
			{
				defaultValue.Text = SwFilePropertiesTab.CURRENT_DATE_TAG;
				defaultValue.Special = true;
			}
			else if(comboBoxDefault.Text != "")
			{
				defaultValue.Text = comboBoxDefault.Text;
			}
			else
				return null;
			return defaultValue;
		}

		private void SetFields(SwFilePropertiesTab.PropertyItem pItem)
		{
			textBoxTitle.Text = pItem.Title;
			textBoxName.Text = pItem.Name;
			comboBoxType.SelectedIndex = (int)pItem.Type;
			comboBoxDefault.Text = pItem.DefaultValue != null ? pItem.DefaultValue.ToString() : "";
			checkBoxRequired.Checked = pItem.Required;
			checkBoxHidden.Checked = pItem.Hidden;
			checkBoxConfigurationSpecific.Checked = pItem.ConfigurationSpecific;
		}

		private void GetFields(SwFilePropertiesTab.PropertyItem pItem)
		{
			pItem.Title = textBoxTitle.Text;
			pItem.Name = textBoxName.Text;
			pItem.Type = (SwFilePropertiesTab.PropertyTypeEnum)comboBoxType.SelectedIndex;
			pItem.DefaultValue = GetDefaultValue();
			pItem.Required = checkBoxRequired.Checked;
			pItem.Hidden = checkBoxHidden.Checked;
			pItem.ConfigurationSpecific = checkBoxConfigurationSpecific.Checked;
		}

		/// <summary>
		/// A property other than a separator needs a name that no other property of the template has.
		/// </summary>
		private bool ValidName(string pName, SwFilePropertiesTab.PropertyItem pItem)
		{
			if((SwFilePropertiesTab.PropertyTypeEnum)comboBoxType.SelectedIndex == SwFilePropertiesTab.PropertyTypeEnum.Separator)
				return true;
			if(pName.Trim() == "")
			{
				PushbuttonPub.MsgBox(Handle, CoreLoc.Translated.SW_FILE_PROPERTIES_BLANK_NAME_ERROR);
				return false;
			}
			foreach(SwFilePropertiesTab.PropertyItem item in listViewProperties.Items)
			{
				if(item != pItem && item.Name == pName)
				{
					PushbuttonPub.MsgBox(Handle, CoreLoc.Translated.SW_FILE_PROPERTIES_UNIQUE_NAME_ERROR);
					return false;
				}
			}
			return true;
		}

		private void listViewProperties_SelectedIndexChanged(object sender, EventArgs e)
		{
			SwFilePropertiesTab.PropertyItem item = SelectedProperty;
			if(item == null)
				return;
			m_bShowing = true;
			try
			{
				SetFields(item);
			}
			finally
			{
				m_bShowing = false;
			}
		}

		// Edits in the field options change the selected property at once.
		private void field_Changed(object sender, EventArgs e)
		{
			SwFilePropertiesTab.PropertyItem item = SelectedProperty;
			if(m_bShowing || item == null)
				return;
			GetFields(item);
		}

		private void buttonAdd_Click(object sender, EventArgs e)
		{
			if(!ValidName(textBoxName.Text, null))
				return;
			SwFilePropertiesTab.PropertyItem item = new SwFilePropertiesTab.PropertyItem();
			GetFields(item);
			listViewProperties.SelectedItems.Clear();
			listViewProperties.Items.Add(item);
			item.Selected = true;
		}

		private void buttonDelete_Click(object sender, EventArgs e)
		{
			SwFilePropertiesTab.PropertyItem item = SelectedProperty;
			if(item != null)
				listViewProperties.Items.Remove(item);
		}

		private void buttonUp_Click(object sender, EventArgs e)
		{
			MoveSelected(-1);
		}

		private void buttonDown_Click(object sender, EventArgs e)
		{
			MoveSelected(1);
		}

		private void MoveSelected(int pStep)
		{
			SwFilePropertiesTab.PropertyItem item = SelectedProperty;
			if(item == null)
				return;
			int index = item.Index + pStep;
			if(index < 0 || index >= listViewProperties.Items.Count)
				return;
			listViewProperties.Items.Remove(item);
			listViewProperties.Items.Insert(index, item);
			item.Selected = true;
		}

		private void listViewTemplates_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(listViewTemplates.SelectedItems.Count == 0)
				return;
			string file = (string)listViewTemplates.SelectedItems[0].Tag;
			m_sTemplate = file;
			textBoxTemplateName.Text = listViewTemplates.SelectedItems[0].Text;
			ShowTemplate(LoadTemplate(file));
		}

		private void buttonNewTemplate_Click(object sender, EventArgs e)
		{
			listViewTemplates.SelectedItems.Clear();
			listViewProperties.Items.Clear();
			m_sTemplate = null;
			textBoxTemplateName.Text = "";
			textBoxTemplateName.Focus();
		}

		private void buttonSaveTemplate_Click(object sender, EventArgs e)
		{
			if(SaveEditedTemplate())
				ListTemplates();
		}

		/// <summary>
		/// Saves the edited properties under the template name in the template folder. The name
		/// must be a valid file name, and another template of that name is not overwritten.
		/// </summary>
		private bool SaveEditedTemplate()
		{
			string name = textBoxTemplateName.Text.Trim();
			if(name == "" || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
			{
				PushbuttonPub.MsgBox(Handle, CoreLoc.Translated.SW_FILE_PROPERTIES_INVALID_FILENAME);
				return false;
			}
			try
			{
				Directory.CreateDirectory(m_sTemplateFolder);
				string file = Path.Combine(m_sTemplateFolder, name + TEMPLATE_EXTENSION);
				if(File.Exists(file) && (m_sTemplate == null || !string.Equals(Path.GetFullPath(file), Path.GetFullPath(m_sTemplate), StringComparison.OrdinalIgnoreCase)))
				{
					PushbuttonPub.MsgBox(Handle, CoreLoc.Translated.SW_FILE_PROPERTIES_FILE_EXISTS);
					return false;
				}
				SaveTemplate(file, listViewProperties.Items);
				m_sTemplate = file;
				return true;
			}
			catch(Exception e)
			{
				PushbuttonPub.log.Err("","",e);
				return false;
			}
		}

		// Adds the custom properties of the active document that the template lacks, as text
		// properties titled by their names, their current values as defaults.
		private void buttonImport_Click(object sender, EventArgs e)
		{
			try
			{
				AltaTia.SwNativeDoc swDoc = m_oPlugin.GetActiveDoc() as AltaTia.SwNativeDoc;
				if(swDoc == null || swDoc.SwDoc == null)
				{
					PushbuttonPub.MsgBox(Handle, CoreLoc.Translated.SW_FILE_PROPERTIES_IMPORT_WARNING);
					return;
				}
				string[] names = (string[])swDoc.SwDoc.GetCustomInfoNames2("");
				if(names == null)
					return;
				foreach(string name in names)
				{
					bool known = false;
					foreach(SwFilePropertiesTab.PropertyItem item in listViewProperties.Items)
					{
						if(item.Name == name)
							known = true;
					}
					if(known)
						continue;
					SwFilePropertiesTab.PropertyItem imported = new SwFilePropertiesTab.PropertyItem();
					imported.Title = name;
					imported.Name = name;
					string value = swDoc.SwDoc.GetCustomInfoValue("", name);
					if(!string.IsNullOrEmpty(value))
					{
						SwFilePropertiesTab.DefaultValueClass defaultValue = new SwFilePropertiesTab.DefaultValueClass();
						defaultValue.Text = value;
						imported.DefaultValue = defaultValue;
					}
					listViewProperties.Items.Add(imported);
				}
			}
			catch(Exception e1)
			{
				PushbuttonPub.log.Err("","",e1);
			}
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			if(SaveEditedTemplate())
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}
	}
}
