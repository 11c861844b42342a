/*
 * Builds an options tab with a form of custom document properties defined by a template, edited at
 * document level and for each named configuration, and writes them back into the active model
 * document. LoadSettings reads the enable flag and the global template choices from the current
 * user's registry key. LoadTemplateSettings then fills the configuration list and picks a
 * template: either the one stored in the document or a global default chosen by document kind.
 * LoadTemplate builds one GenericField per template row and seeds a per-configuration Hashtable of
 * existing values in m_oBackupFields. The configuration combo box swaps values between those
 * tables and the editors as the selection changes. SaveSettings, called from OnOk, stores the
 * flag, records the template and configuration in the document, writes field values into each
 * configuration, and resets the form's DialogResult to None when a required document-level field
 * is empty.
 */
using System;
using System.Drawing;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;

using SelviDex;
using SelviDex.GUI;
using AltaTia = Mirilix.AltaTia;
using Mirilix.Interop.sldworks;
using Mirilix.Plugin.Localization;

namespace Mirilix.Tab
{
	/// <summary>
	/// Summary description for SwFilePropertiesTab.
	/// </summary>
	public class SwFilePropertiesTab : ATabin
	{
		/// <summary>
		/// Kinds of row a template can hold. GenericField builds a different editor for each kind,
		/// while Separator rows get no editor and only add vertical space in LoadTemplate.
		/// </summary>
		public enum PropertyTypeEnum { Text, Date, Number, YesOrNo, Separator, MultilineText };

		/// <summary>
		/// Marker texts held in a DefaultValueClass. A special default equal to CURRENT_USER_TAG
		/// fills text rows with the Windows user name, and ToString shows either tag as a localized
		/// label.
		/// </summary>
		public const string CURRENT_USER_TAG = "-Current User-";
		public const string CURRENT_DATE_TAG = "-Current Date-";
		/// <summary>
		/// One template row, shown as a ListViewItem whose columns are title, name, type text,
		/// default value and required flag, in that order. Each setter that maps to a column
		/// rewrites its sub-item, so the list stays in step with the fields.
		/// </summary>
		internal class PropertyItem : ListViewItem
		{
			private string m_sTitle;
			private string m_sName;
			PropertyTypeEnum m_eType;
			private bool m_bRequired;
			private bool m_bHidden;
			private object m_oValue;
			private DefaultValueClass m_oDefaultValue;
			private bool m_bConfigSpecific;
			
			
			public PropertyItem()
			{
				m_sTitle = "";
				m_sName = "";
				m_eType = PropertyTypeEnum.Text;
				m_bRequired = false;
				m_bConfigSpecific = false;
				m_bHidden = false;
				m_oValue = null;
				m_oDefaultValue = null;


				// Init must run before any setter, because the setters write into SubItems[1] to
				// [4], and those exist only after Init has added them.
				Init();
			}

			private void Init()
			{
				// Setting Text fills SubItems[0], so the four Add calls below land at indexes 1 to
				// 4, the same indexes the setters use.
				this.Text = m_sTitle;
				this.SubItems.Add(m_sName);
				this.SubItems.Add(GetTypeText());
				if(m_oDefaultValue != null)
					this.SubItems.Add(m_oDefaultValue.ToString());
				else
					this.SubItems.Add("");
				this.SubItems.Add(m_bRequired.ToString());
			}

			/// <summary>
			/// Marks a row that may differ per configuration. Such rows are editable and saved for
			/// each named configuration, while other rows are written only at document level.
			/// </summary>
			public bool ConfigurationSpecific
			{
				get
				{
					return m_bConfigSpecific;
				}
				set
				{
					m_bConfigSpecific = value;
				}
			}

			/// <summary>
			/// Hidden rows still get a GenericField that is saved like any other. It is made
			/// invisible, and LoadTemplate does not advance the layout position for it, so it takes
			/// no space.
			/// </summary>
			public bool Hidden
			{
				get
				{
					return m_bHidden;
				}
				set
				{
					m_bHidden = value;
				}
			}

			public string Title
			{
				get
				{
					return m_sTitle;
				}
				set
				{
					m_sTitle = value;

					this.SubItems[0].Text = m_sTitle;
				}
			}

			public string Name
			{
				get
				{
					return m_sName;
				}
				set
				{
					m_sName = value;
					
					this.SubItems[1].Text = m_sName;
				}
			}

			public PropertyTypeEnum Type
			{
				get
				{
					return m_eType;
				}
				set
				{
					m_eType = value;

					this.SubItems[2].Text = GetTypeText();
				}
			}

			public DefaultValueClass DefaultValue
			{
				get
				{
					return m_oDefaultValue;
				}
				set
				{
					m_oDefaultValue = value;
					if(m_oDefaultValue != null)
						this.SubItems[3].Text = m_oDefaultValue.ToString();
					else
						this.SubItems[3].Text = "";
				}

			}

			public bool Required
			{
				get
				{
					return m_bRequired;
				}
				set
				{
					m_bRequired = value;

					this.SubItems[4].Text = m_bRequired.ToString();
				}
			}

			public object Value
			{
				get
				{
					return m_oValue;
				}
				set
				{
					m_oValue = value;
				}
			}

			/// <summary>
			/// Maps the type to its localized label, used for the list column and the field
			/// tooltip. A value outside the switch yields an empty string.
			/// </summary>
			public string GetTypeText()
			{
				switch(m_eType)
				{
					case PropertyTypeEnum.Text:
						return CoreLoc.Translated.ComboBoxFieldTypeItems;
					case PropertyTypeEnum.MultilineText:
						return CoreLoc.Translated.ComboBoxFieldTypeItems5;
					case PropertyTypeEnum.Number:
						return CoreLoc.Translated.ComboBoxFieldTypeItems2;
					case PropertyTypeEnum.Date:
						return CoreLoc.Translated.StrColumnDate;
					case PropertyTypeEnum.YesOrNo:
						return CoreLoc.Translated.ComboBoxFieldTypeItems3;
					case PropertyTypeEnum.Separator:
						return CoreLoc.Translated.ComboBoxFieldTypeItems4;
				}
				return "";
			}

		}

		/// <summary>
		/// A single form row: a right-aligned label plus an editor chosen by the item's type.
		/// Values are read and written as strings, so the tab can move them between document
		/// properties, the backups and the editors.
		/// </summary>
		internal class GenericField : System.Windows.Forms.Panel
		{
			PropertyItem m_oItem;
			Label m_oLabel;
			TextBox m_oTextBox;
			RadioButton m_oRadioButtonYes;
			RadioButton m_oRadioButtonNo;
			DateTimePicker m_oDateTimePicker;
			ToolTip m_oToolTip;

			public PropertyItem Item
			{
				get
				{
					return m_oItem;
				}
			}

			/// <summary>
			/// Default layout values; the constructor always overwrites all three from the position
			/// and width it is given.
			/// </summary>
			private int X_SIZE_PANEL = 640;
			private int X_LOC_FIELD = 232;
			private int X_SIZE_FIELD = 400;
			public GenericField(PropertyItem pItem, ToolTip pToolTip, int pX, int pWidth)
			{
				// Worked example: with pX 248 and pWidth 680, the editor starts at 232 and is
				// (680-248)*0.91954 = 397 wide, and the panel is 680*0.937 = 637 wide. The int
				// casts drop the fractions.
				X_LOC_FIELD = pX - 16;
				X_SIZE_FIELD = (int)((pWidth - pX)*0.91954);
				
				X_SIZE_PANEL = (int)(pWidth*0.937);
			
				m_oItem = pItem;
				// The invisible row stays in the parent's Controls collection, so SaveSettings
				// still reads and writes its value.
				if(pItem.Hidden)
					Visible = false;
				m_oToolTip = pToolTip;

				this.Size = new Size(X_SIZE_PANEL,32);
				this.BackColor = System.Drawing.SystemColors.ControlLight;

				m_oLabel = new Label();
				m_oLabel.Location = new Point(8,0);
				// The label runs from x 8 to 8 pixels before the editor; in the example above it
				// is 216 wide.
				m_oLabel.Size = new Size(X_LOC_FIELD - 16,24);
				m_oLabel.TextAlign = ContentAlignment.MiddleRight;
				
				string rs;
				// Required rows get a red asterisk before the title. SaveSettings reports them
				// when they are left empty at document level.
				if(pItem.Required)
				{
					m_oLabel.ForeColor = Color.Firebrick;
					rs = "*";
				}
				else
					rs = "";

				m_oLabel.Text = rs + m_oItem.Title + ":";
				this.Controls.Add(m_oLabel);

				switch(m_oItem.Type)
				{
					case PropertyTypeEnum.Text:
						m_oTextBox = new TextBox();
						m_oTextBox.Location = new Point(X_LOC_FIELD,0);
						m_oTextBox.Size = new Size(X_SIZE_FIELD,25);
						// A special default is acted on only when it is the current-user tag; any
						// other special text leaves the box empty. A plain default is copied as
						// is.
						if(m_oItem.DefaultValue != null)
						{
							if(m_oItem.DefaultValue.Special)
							{
								if(m_oItem.DefaultValue.Text == CURRENT_USER_TAG)
								{
									m_oTextBox.Text = System.Environment.UserName;
								}

							}
							else
							{
								m_oTextBox.Text = m_oItem.DefaultValue.Text;
							}
						}
						this.Controls.Add(m_oTextBox);
						break;
					case PropertyTypeEnum.MultilineText:
						// Multiline rows are 72 high instead of 32, and LoadTemplate uses this
						// height to place the next row.
						this.Size = new Size(X_SIZE_PANEL,72);

						m_oTextBox = new TextBox();
						m_oTextBox.Multiline = true;
						m_oTextBox.ScrollBars = ScrollBars.Vertical;
						m_oTextBox.Location = new Point(X_LOC_FIELD,0);
						m_oTextBox.Size = new Size(X_SIZE_FIELD,64);
						if(m_oItem.DefaultValue != null)
						{
							if(m_oItem.DefaultValue.Special)
							{
								if(m_oItem.DefaultValue.Text == CURRENT_USER_TAG)
								{
									m_oTextBox.Text = System.Environment.UserName;
								}

							}
							else
							{
                                m_oTextBox.Text = m_oItem.DefaultValue.Text;
							}
						}
						this.Controls.Add(m_oTextBox);
						break;
					case PropertyTypeEnum.Number:
						m_oTextBox = new TextBox();
						m_oTextBox.Location = new Point(X_LOC_FIELD,0);
						m_oTextBox.Size = new Size(X_SIZE_FIELD,25);
						// Unlike text rows, a number row with no default starts at 0, and a
						// special default is ignored.
						if(m_oItem.DefaultValue != null)
						{
							if(m_oItem.DefaultValue.Special == false)
							{
								m_oTextBox.Text = m_oItem.DefaultValue.Text;
							}
						}
						else
						{
							m_oTextBox.Text = "0";
						}

						// The text is checked only when the box loses focus or Enter is pressed;
						// keystrokes themselves are not filtered.
						m_oTextBox.KeyPress += new KeyPressEventHandler(OnKeyPressForNumbers_Handler);
						m_oTextBox.Leave += new EventHandler(OnTextFormatForNumbers);						

						this.Controls.Add(m_oTextBox);
						break;
					case PropertyTypeEnum.YesOrNo:
						m_oRadioButtonYes = new RadioButton();
						m_oRadioButtonNo = new RadioButton();
						
						m_oRadioButtonYes.Location = new Point(X_LOC_FIELD,0);
						m_oRadioButtonNo.Location = new Point(X_LOC_FIELD + 64,0);
						
						m_oRadioButtonYes.Size = new Size(56,24);
						m_oRadioButtonNo.Size = new Size(56,24);

						m_oRadioButtonYes.Text = CoreLoc.Translated.DefaultYes;
						m_oRadioButtonNo.Text = CoreLoc.Translated.DefaultNo;

						// The default is compared with the localized Yes text, and any other
						// default selects No. With no default, neither button is checked.
						if(m_oItem.DefaultValue != null)
						{
							if(m_oItem.DefaultValue.Text == CoreLoc.Translated.DefaultYes)
							{
								m_oRadioButtonYes.Checked = true;
								m_oRadioButtonNo.Checked = false;
							}
							else
							{
								m_oRadioButtonYes.Checked = false;
								m_oRadioButtonNo.Checked = true;
							}
						}

						this.Controls.Add(m_oRadioButtonYes);
						this.Controls.Add(m_oRadioButtonNo);
						break;
					case PropertyTypeEnum.Date:
						// Date rows ignore the template default, so the picker keeps the control's
						// own initial value until SetFieldValue is called.
						m_oDateTimePicker = new DateTimePicker();
						m_oDateTimePicker.Location = new Point(X_LOC_FIELD,0);
						m_oDateTimePicker.Size = new Size(X_SIZE_FIELD,25);

						this.Controls.Add(m_oDateTimePicker);
						break;
				}
				
				// The localized format takes the name, type text, required flag and
				// configuration-specific flag. A literal backslash-n in the translation becomes a
				// real line break.
				string toolTipText = string.Format(CoreLoc.Translated.ToolTipField, m_oItem.Name, m_oItem.GetTypeText(), m_oItem.Required.ToString(), m_oItem.ConfigurationSpecific.ToString()).Replace("\\n", "\n");

				m_oToolTip.SetToolTip(m_oLabel, toolTipText);
			}

			/// <summary>
			/// Replaces any text that double.Parse rejects with 0, using the current culture's
			/// number rules. Text that parses is left exactly as typed.
			/// </summary>
			private void OnTextFormatForNumbers(Object sender, EventArgs e)
			{
				try
				{
					double valor = double.Parse(m_oTextBox.Text);
				}
				catch(Exception e1)
				{
					m_oTextBox.Text = "0";
				}

			}

			private void OnKeyPressForNumbers_Handler(Object sender, KeyPressEventArgs e)
			{
				if(e.KeyChar == 13)//enter
				{
					OnTextFormatForNumbers(sender, null);
				}	
			}

			public string GetFieldName()
			{
				return m_oItem.Name;
			}

			/// <summary>
			/// Returns the type code passed to AddCustomInfo3 when a property is first created.
			/// Text and multiline share 30, and the initial value also covers any type not listed.
			/// </summary>
			public int GetFieldType()
			{
				int ret = 30;

				switch(m_oItem.Type)
				{
					case PropertyTypeEnum.Text:
						ret = 30;
						break;
					case PropertyTypeEnum.MultilineText:
						ret = 30;
						break;
					case PropertyTypeEnum.Number:
						ret = 3;
						break;
					case PropertyTypeEnum.YesOrNo:
						ret = 11;
						break;
					case PropertyTypeEnum.Date:
						ret = 64;
						break;
				}

				return ret;
			}

			/// <summary>
			/// Only the editor is toggled, so the label stays active.
			/// </summary>
			public void SetEnabled(bool pEnabled)
			{
				switch(m_oItem.Type)
				{
					case PropertyTypeEnum.Text:
						m_oTextBox.Enabled = pEnabled;
						break;
					case PropertyTypeEnum.MultilineText:
						m_oTextBox.Enabled = pEnabled;
						break;
					case PropertyTypeEnum.Number:
						m_oTextBox.Enabled = pEnabled;
						break;
					case PropertyTypeEnum.YesOrNo:
						m_oRadioButtonNo.Enabled = pEnabled;
						m_oRadioButtonYes.Enabled = pEnabled;
						break;
					case PropertyTypeEnum.Date:
						m_oDateTimePicker.Enabled = pEnabled;
						break;
				}
			}
			/// <summary>
			/// Accepts the string form kept in the document or the backups. For Number, "2.50"
			/// comes back as "2.5" in a culture with a point separator, and unparsable or empty
			/// text clears the box. YesOrNo compares the lowercased value with the localized
			/// lowercase yes, so anything else selects No. A Date that does not parse falls back to
			/// the current time.
			/// </summary>
			public void SetFieldValue(string val)
			{
				switch(m_oItem.Type)
				{
					case PropertyTypeEnum.Text:
						m_oTextBox.Text = val;
						break;
					case PropertyTypeEnum.MultilineText:
						m_oTextBox.Text = val;
						break;
					case PropertyTypeEnum.Number:
						try
						{
							m_oTextBox.Text = Double.Parse(val).ToString();
						}
						catch(Exception e)
						{
							m_oTextBox.Text = "";
						}
						break;
					case PropertyTypeEnum.YesOrNo:
						if(val.ToLower() == CoreLoc.Translated.StrYesLower)
						{
							m_oRadioButtonYes.Checked = true;
							m_oRadioButtonNo.Checked = false;
						}
						else
						{
							m_oRadioButtonYes.Checked = false;
							m_oRadioButtonNo.Checked = true;
						}
						break;
					case PropertyTypeEnum.Date:
						try
						{
							m_oDateTimePicker.Value = DateTime.Parse(val);
						}
						catch(Exception e)
						{
							m_oDateTimePicker.Value = DateTime.Now;
						}
						break;
				}

			}

			/// <summary>
			/// Returns the string written to the document. Number text is normalised through a
			/// parse, with 0.0 for anything unparsable. YesOrNo returns empty when neither button
			/// is checked, which SaveSettings treats as a missing value. Dates use the current
			/// culture's short date format.
			/// </summary>
			public string GetFieldValue()
			{
				string ret = "";

				switch(m_oItem.Type)
				{
					case PropertyTypeEnum.Text:
						ret = m_oTextBox.Text;
						break;
					case PropertyTypeEnum.MultilineText:
						ret = m_oTextBox.Text;
						break;
					case PropertyTypeEnum.Number:
						try
						{
							ret = Double.Parse(m_oTextBox.Text).ToString();
						}
						catch(Exception e)
						{
							ret = "0.0";
						}
						break;
					case PropertyTypeEnum.YesOrNo:
						if(m_oRadioButtonYes.Checked)
							ret = CoreLoc.Translated.DefaultYes;
						else if(m_oRadioButtonNo.Checked)
							ret = CoreLoc.Translated.DefaultNo;
						break;
					case PropertyTypeEnum.Date:
						ret = m_oDateTimePicker.Value.ToShortDateString();
						break;
				}

				return ret;
			}

			public bool GetValidation()
			{
				return true;
			}
		
			
		}
		
		/// <summary>
		/// Default for a template row. Text holds either a literal value or one of the tag
		/// constants, and Special says whether it is to be read as a tag. ToString maps tag text to
		/// its localized label whatever Special says.
		/// </summary>
		internal class DefaultValueClass
		{
			private string m_sText;
			private bool m_bSpecial;
			
			
			public DefaultValueClass()
			{
				m_sText = "";
				m_bSpecial = false;

			}

			public string Text
			{
				get
				{
					return m_sText;
				}
				set
				{
					m_sText = value;
				}
			}

			public bool Special
			{
				get
				{
					return m_bSpecial;
				}
				set
				{
					m_bSpecial = value;
				}
			}

			public override string ToString()
			{
				string ret = null;

				switch(m_sText)
				{
					case CURRENT_USER_TAG:
						ret = CoreLoc.Translated.DefaultCurrentUser;
						break;
					case CURRENT_DATE_TAG:
						ret = CoreLoc.Translated.DefaultCurrentDate;
						break;
					default:
						ret = m_sText;
						break;
				}
				return ret;
			}

		}

		/// <summary>
		/// Registry value under the current-user file-properties key that holds the tab's on/off
		/// state as a bool string.
		/// </summary>
		private const string KEY_ENABLE_FILE_PROPERTIES = "EnableFileProperties";
        /// <summary>
        /// Versioned local-machine key where the assembly resolver looks up the install folder. The
        /// year part comes from the brand when the type is initialised.
        /// </summary>
        private static readonly string REVU_INSTALL_KEY = $"Software\\Mirilix Software\\{Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear}";
        private CheckBox checkBoxEnable;
		private Label labelConfiguration;
		private ComboBox comboBoxConfiguration;
		private Button buttonCustomize;
		private GroupBox groupBoxFileProperties;
		private Panel panelHeader;
		private Panel panelMain;
		private System.ComponentModel.IContainer components = null;
		private Label labelErrMessage;
		private Button buttonGlobalSettings;
		/// <summary>
		/// Path of the template now shown, or null when none is loaded. SaveSettings records it in
		/// the document only when it is set.
		/// </summary>
		private string m_sLoadedTemplate;
		/// <summary>
		/// One Hashtable per combo box entry mapping field name to value string: index 0 is the
		/// document level, and the others follow the named configurations. It holds edits while the
		/// user switches configurations.
		/// </summary>
		private ArrayList m_oBackupFields;
		/// <summary>
		/// Index of the configuration whose values are in the editors, so the selection handler
		/// knows which backup to fill before it loads the new one.
		/// </summary>
		private int m_iOldConfig;
		private Panel panelFooter;
		/// <summary>
		/// Set while the combo box is reset in code, so the selection handler ignores those
		/// changes.
		/// </summary>
		private bool m_bLoading;
		private bool m_bEnableFileProperties;
		/// <summary>
		/// Copies of the global settings read in LoadSettings. They say whether a default template
		/// applies at all, whether one template serves every kind, and give a switch and a path for
		/// each kind when it does not.
		/// </summary>
		private bool m_bEnableGlobalSettings;
		private bool m_bUseDefaultForAll;
		private bool m_bUseDefaultDrawing;
		private bool m_bUseDefaultPart;
		private ToolTip toolTipFieldInfo;
		private string m_sDefaultTemplateDrawing = "";
		private string m_sDefaultTemplatePart = "";
		private string m_sDefaultTemplateAssembly = "";
		private bool m_bUseDefaultAssembly;
		private string m_sDefaultTemplateAll = "";

		public SwFilePropertiesTab()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			LocalizeTextContent();
			
			m_oBackupFields = new ArrayList();
			m_sLoadedTemplate = null;
			m_bLoading = false;
			
			
			base.HelpContextID = 710;
            // Keeps the AltaTiaPlugin resolver registered for the tab's lifetime; Dispose removes
            // it.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
        }

		private void LocalizeTextContent()
		{
			Caption = CoreLoc.Translated.StrFilePropertiesCaption;

			this.buttonCustomize.Text = CoreLoc.Translated.ButtonCustomize;
			this.buttonGlobalSettings.Text = CoreLoc.Translated.ButtonGlobalSettings;
			this.checkBoxEnable.Text = CoreLoc.Translated.Enable;
			this.groupBoxFileProperties.Text = CoreLoc.Translated.StrFilePropertiesCaption;
			this.labelConfiguration.Text = CoreLoc.Translated.LabelConfiguration;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// A new delegate for the same method and instance compares equal, so this removes
				// the handler added in the constructor. Left in place, the static event would keep
				// the tab reachable.
				AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SwFilePropertiesTab));
			this.buttonGlobalSettings = new System.Windows.Forms.Button();
			this.buttonCustomize = new System.Windows.Forms.Button();
			this.comboBoxConfiguration = new System.Windows.Forms.ComboBox();
			this.labelConfiguration = new System.Windows.Forms.Label();
			this.panelHeader = new System.Windows.Forms.Panel();
			this.checkBoxEnable = new System.Windows.Forms.CheckBox();
			this.panelMain = new System.Windows.Forms.Panel();
			this.labelErrMessage = new System.Windows.Forms.Label();
			this.groupBoxFileProperties = new System.Windows.Forms.GroupBox();
			this.panelFooter = new System.Windows.Forms.Panel();
			this.toolTipFieldInfo = new System.Windows.Forms.ToolTip(this.components);
			this.panelHeader.SuspendLayout();
			this.panelMain.SuspendLayout();
			this.groupBoxFileProperties.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonGlobalSettings
			// 
			this.buttonGlobalSettings.AccessibleDescription = null;
			this.buttonGlobalSettings.AccessibleName = null;
			resources.ApplyResources(this.buttonGlobalSettings, "buttonGlobalSettings");
			this.buttonGlobalSettings.BackgroundImage = null;
			this.buttonGlobalSettings.Font = null;
			this.buttonGlobalSettings.Name = "buttonGlobalSettings";
			this.toolTipFieldInfo.SetToolTip(this.buttonGlobalSettings, Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonGlobalSettings);
			this.buttonGlobalSettings.Click += new System.EventHandler(this.buttonGlobalSettings_Click);
			// 
			// buttonCustomize
			// 
			this.buttonCustomize.AccessibleDescription = null;
			this.buttonCustomize.AccessibleName = null;
			resources.ApplyResources(this.buttonCustomize, "buttonCustomize");
			this.buttonCustomize.BackgroundImage = null;
			this.buttonCustomize.Font = null;
			this.buttonCustomize.Name = "buttonCustomize";
			this.toolTipFieldInfo.SetToolTip(this.buttonCustomize, Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonCustomize);
			this.buttonCustomize.Click += new System.EventHandler(this.buttonCustomize_Click);
			// 
			// comboBoxConfiguration
			// 
			this.comboBoxConfiguration.AccessibleDescription = null;
			this.comboBoxConfiguration.AccessibleName = null;
			resources.ApplyResources(this.comboBoxConfiguration, "comboBoxConfiguration");
			this.comboBoxConfiguration.BackgroundImage = null;
			this.comboBoxConfiguration.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxConfiguration.Font = null;
			this.comboBoxConfiguration.Name = "comboBoxConfiguration";
			this.toolTipFieldInfo.SetToolTip(this.comboBoxConfiguration, resources.GetString("comboBoxConfiguration.ToolTip"));
			this.comboBoxConfiguration.SelectedIndexChanged += new System.EventHandler(this.comboBoxConfiguration_SelectedIndexChanged);
			// 
			// labelConfiguration
			// 
			this.labelConfiguration.AccessibleDescription = null;
			this.labelConfiguration.AccessibleName = null;
			resources.ApplyResources(this.labelConfiguration, "labelConfiguration");
			this.labelConfiguration.Font = null;
			this.labelConfiguration.Name = "labelConfiguration";
			this.toolTipFieldInfo.SetToolTip(this.labelConfiguration, resources.GetString("labelConfiguration.ToolTip"));
			// 
			// panelHeader
			// 
			this.panelHeader.AccessibleDescription = null;
			this.panelHeader.AccessibleName = null;
			resources.ApplyResources(this.panelHeader, "panelHeader");
			this.panelHeader.BackgroundImage = null;
			this.panelHeader.Controls.Add(this.checkBoxEnable);
			this.panelHeader.Controls.Add(this.comboBoxConfiguration);
			this.panelHeader.Controls.Add(this.labelConfiguration);
			this.panelHeader.Controls.Add(this.buttonCustomize);
			this.panelHeader.Controls.Add(this.buttonGlobalSettings);
			this.panelHeader.Font = null;
			this.panelHeader.Name = "panelHeader";
			this.toolTipFieldInfo.SetToolTip(this.panelHeader, resources.GetString("panelHeader.ToolTip"));
			// 
			// checkBoxEnable
			// 
			this.checkBoxEnable.AccessibleDescription = null;
			this.checkBoxEnable.AccessibleName = null;
			resources.ApplyResources(this.checkBoxEnable, "checkBoxEnable");
			this.checkBoxEnable.BackgroundImage = null;
			this.checkBoxEnable.Font = null;
			this.checkBoxEnable.Name = "checkBoxEnable";
			this.toolTipFieldInfo.SetToolTip(this.checkBoxEnable, Mirilix.Plugin.Localization.CoreLoc.Translated.Enable);
			this.checkBoxEnable.CheckedChanged += new System.EventHandler(this.checkBoxEnable_CheckedChanged);
			// 
			// panelMain
			// 
			this.panelMain.AccessibleDescription = null;
			this.panelMain.AccessibleName = null;
			resources.ApplyResources(this.panelMain, "panelMain");
			this.panelMain.BackColor = System.Drawing.SystemColors.ControlLight;
			this.panelMain.BackgroundImage = null;
			this.panelMain.Controls.Add(this.labelErrMessage);
			this.panelMain.Font = null;
			this.panelMain.Name = "panelMain";
			this.toolTipFieldInfo.SetToolTip(this.panelMain, resources.GetString("panelMain.ToolTip"));
			// 
			// labelErrMessage
			// 
			this.labelErrMessage.AccessibleDescription = null;
			this.labelErrMessage.AccessibleName = null;
			resources.ApplyResources(this.labelErrMessage, "labelErrMessage");
			this.labelErrMessage.Font = null;
			this.labelErrMessage.Name = "labelErrMessage";
			this.toolTipFieldInfo.SetToolTip(this.labelErrMessage, resources.GetString("labelErrMessage.ToolTip"));
			// 
			// groupBoxFileProperties
			// 
			this.groupBoxFileProperties.AccessibleDescription = null;
			this.groupBoxFileProperties.AccessibleName = null;
			resources.ApplyResources(this.groupBoxFileProperties, "groupBoxFileProperties");
			this.groupBoxFileProperties.BackgroundImage = null;
			this.groupBoxFileProperties.Controls.Add(this.panelMain);
			this.groupBoxFileProperties.Controls.Add(this.panelHeader);
			this.groupBoxFileProperties.Font = null;
			this.groupBoxFileProperties.Name = "groupBoxFileProperties";
			this.groupBoxFileProperties.TabStop = false;
			this.toolTipFieldInfo.SetToolTip(this.groupBoxFileProperties, resources.GetString("groupBoxFileProperties.ToolTip"));
			this.groupBoxFileProperties.Paint += new System.Windows.Forms.PaintEventHandler(this.groupBoxFileProperties_Paint);
			// 
			// panelFooter
			// 
			this.panelFooter.AccessibleDescription = null;
			this.panelFooter.AccessibleName = null;
			resources.ApplyResources(this.panelFooter, "panelFooter");
			this.panelFooter.BackgroundImage = null;
			this.panelFooter.Font = null;
			this.panelFooter.Name = "panelFooter";
			this.toolTipFieldInfo.SetToolTip(this.panelFooter, resources.GetString("panelFooter.ToolTip"));
			// 
			// SwFilePropertiesTab
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.Controls.Add(this.panelFooter);
			this.Controls.Add(this.groupBoxFileProperties);
			this.Name = "SwFilePropertiesTab";
			this.toolTipFieldInfo.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.panelHeader.ResumeLayout(false);
			this.panelMain.ResumeLayout(false);
			this.groupBoxFileProperties.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
        /// <summary>
        /// Subfolder of the install folder that holds the DLL the resolver looks for.
        /// </summary>
        private const string SOLIDWORKS_SUB_FOLDER = "Pushbutton PDF\\Solidworks\\SolidWorks04";
        private const string INSTALL_FOLDER = "InstallFolder";
        /// <summary>
        /// Fallback folder under Program Files; {0} receives the brand year.
        /// </summary>
        private const string REVU_FOLDER = "Mirilix Software\\Mirilix Revu\\{0}";

        /// <summary>
        /// Resolves only AltaTiaPlugin, from the install folder stored under the versioned
        /// registry key, or else from the default Program Files location. Returning null lets other
        /// resolvers or the normal load failure proceed.
        /// </summary>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // AssemblyName parses the full display name, so only the simple name is compared and
            // version and culture are ignored.
            AssemblyName assemblyRequested = new AssemblyName(args.Name);

            if (assemblyRequested.Name == "AltaTiaPlugin")
            {
                IBBRegistryKey key = BBRegistryFactory.GetRegistry().LocalMachine.OpenSubKey(REVU_INSTALL_KEY);
                string revuInstallLocation = key != null ? (string)key.GetValue(INSTALL_FOLDER) : null;

                // A missing key, a missing value or an empty string all fall through to the
                // Program Files location.
                if (string.IsNullOrEmpty(revuInstallLocation))
                {
                    revuInstallLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), string.Format(REVU_FOLDER, Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear));
                }

                // The path is the install folder joined with SOLIDWORKS_SUB_FOLDER and the
                // requested simple name plus .dll.
                string bbSwPlugin = Path.Combine(revuInstallLocation, SOLIDWORKS_SUB_FOLDER, assemblyRequested.Name + ".dll");

                if (File.Exists(bbSwPlugin))
                {
                    return Assembly.LoadFrom(bbSwPlugin);
                }
            }

            return null;
        }

        /// <summary>
        /// Resets every setting to off or empty first, so a missing key leaves the tab disabled
        /// instead of keeping values from an earlier load.
        /// </summary>
        public override void LoadSettings()
		{
			m_sDefaultTemplateDrawing = "";
			m_sDefaultTemplatePart = "";
			m_sDefaultTemplateAssembly = "";
			m_sDefaultTemplateAll = "";
			m_bEnableFileProperties = false;
			m_bEnableGlobalSettings = false;
			m_bUseDefaultForAll = false;
			m_bUseDefaultDrawing = false;
			m_bUseDefaultPart = false;
			m_bUseDefaultAssembly = false;
			
			m_bEnableFileProperties = false;
			
			
			try
			{
				// Guards the selection handler. LoadTemplateSettings clears it in its finally
				// block.
				m_bLoading = true;
				IBBRegistryKey filePropertiesKey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(FormGlobalSettings.REG_FILE_PROPERTIES);
				if(filePropertiesKey != null)
				{
					bool res;
					// TryParse keeps the flag false when the value is missing or not a bool
					// string. The bool.Parse calls below throw on bad text and jump to the catch,
					// so the later settings keep their reset values.
					if(bool.TryParse((string)filePropertiesKey.GetValue(KEY_ENABLE_FILE_PROPERTIES, ""), out res))
						m_bEnableFileProperties = res;

					m_sDefaultTemplateAll = (string)filePropertiesKey.GetValue("DefaultTemplate", "");
					m_sDefaultTemplateDrawing = (string)filePropertiesKey.GetValue("DrawingTemplate", "");
					m_sDefaultTemplatePart = (string)filePropertiesKey.GetValue("PartTemplate", "");
					m_sDefaultTemplateAssembly = (string)filePropertiesKey.GetValue("AssemblyTemplate", "");
					m_bEnableGlobalSettings = bool.Parse((string)filePropertiesKey.GetValue("EnableGlobalSettings", "False"));
					// UseSameForAll defaults to True, the only global switch that is on when it is
					// absent.
					m_bUseDefaultForAll = bool.Parse((string)filePropertiesKey.GetValue("UseSameForAll", "True"));
					m_bUseDefaultDrawing = bool.Parse((string)filePropertiesKey.GetValue("DrawingEnabled", "False"));
					m_bUseDefaultPart = bool.Parse((string)filePropertiesKey.GetValue("PartEnabled", "False"));
					m_bUseDefaultAssembly = bool.Parse((string)filePropertiesKey.GetValue("AssemblyEnabled", "False"));
					filePropertiesKey.Close();
				}
			}
			catch(Exception e)
			{
				PushbuttonPub.log.Err("","",e);
			}
			// Changing Checked raises checkBoxEnable_CheckedChanged, which applies the same state
			// to the controls and loads the template when the box turns on.
			this.checkBoxEnable.Checked = m_bEnableFileProperties;
			// When no template loads, the field area already shows the error label, and the
			// configuration list is locked.
			if(m_bEnableFileProperties)
			{
				bool loaded = LoadTemplateSettings();
				if(loaded == false)
				{				
					comboBoxConfiguration.Enabled = false;					
				}
			}
			else
			{				
				panelMain.Enabled = false;
				panelFooter.Enabled = false;
				labelConfiguration.Enabled = false;
				comboBoxConfiguration.Enabled = false;
				buttonCustomize.Enabled = false;
				buttonGlobalSettings.Enabled = false;
			}
		}

		/// <summary>
		/// Rebuilds the configuration list from the active document and picks a template. It tries
		/// the one saved in the document first; otherwise, when global settings are on, it uses the
		/// shared default or the default for the document's kind. It returns false, with the error
		/// label shown, when none loads.
		/// </summary>
		private bool LoadTemplateSettings()
		{
			try
			{
				m_sLoadedTemplate = null;
				AltaTia.SwNativeDoc swDoc = (AltaTia.SwNativeDoc)(m_oPlugin.GetActiveDoc());
				comboBoxConfiguration.Items.Clear();
				// Entry 0 is the document level, labelled with the model kind, and named
				// configurations follow. Combo index i therefore matches backup index i and, for i
				// > 0, names configuration i.
				comboBoxConfiguration.Items.Add(swDoc.GetModelText() + " " + CoreLoc.Translated.StrLevel);
				comboBoxConfiguration.SelectedIndex = 0;

				List<string> configList = swDoc.LoadConfigurations();
				if(configList != null)
				{
					comboBoxConfiguration.Items.AddRange(configList.ToArray());

				}
				m_iOldConfig = 0;
				m_oBackupFields.Clear();
				// One empty backup per entry; LoadTemplate fills them from the document.
				for(int i = 0; i < comboBoxConfiguration.Items.Count; i++)
				{
					m_oBackupFields.Add(new Hashtable());
				}

				this.panelMain.Controls.Clear();
			
				bool bFailAllChance = false;
				// The saved data is the pair of template path and selected configuration written
				// by SaveSettings. A missing or shorter array means nothing was saved.
				string[] config = m_oPlugin.GetActiveDoc().GetNativeData("FileProperties");
				if(config != null && config.Length > 1)
				{
					bFailAllChance = !(LoadTemplate(config[0]));
					try
					{
						// Setting SelectedItem goes through the selection handler, which fills
						// backup 0 from the editors and then shows the chosen configuration's
						// values.
						if(!bFailAllChance)
							comboBoxConfiguration.SelectedItem = config[1];
					}
					catch(Exception e)
					{
						PushbuttonPub.log.Err("","",e);
					}
				}
				else if(m_bEnableGlobalSettings)
				{
					if(this.m_bUseDefaultForAll)
					{
						bFailAllChance = !LoadTemplate(m_sDefaultTemplateAll);
					}
					else
					{
						// The kind text comes from GetModelText. Any kind other than the three
						// listed leaves bFailAllChance false, so the method returns true with an
						// empty field area.
						switch(swDoc.GetModelText())
						{
							case "Drawing":
								if(m_bUseDefaultDrawing)
									bFailAllChance = !LoadTemplate(m_sDefaultTemplateDrawing);
								else
									bFailAllChance = true;
								break;
							case "Part":
								if(m_bUseDefaultPart)
									bFailAllChance = !LoadTemplate(m_sDefaultTemplatePart);
								else
									bFailAllChance = true;
								break;
							case "Assembly":
								if(m_bUseDefaultAssembly)
									bFailAllChance = !LoadTemplate(m_sDefaultTemplateAssembly);
								else
									bFailAllChance = true;
								break;
							default:
								break;
						}
					}
				}
				else
					bFailAllChance = true;

				if(bFailAllChance)
				{
					labelErrMessage.Text = CoreLoc.Translated.ErrTemplateCountNotBeFound;
					panelMain.Controls.Add(labelErrMessage);
					return false;
				}

				return true;
			}
			catch(Exception e)
			{
				PushbuttonPub.log.Err("","",e);
				panelMain.Controls.Clear();
				labelErrMessage.Text = CoreLoc.Translated.ErrTemplateCountNotBeFound;
				panelMain.Controls.Add(labelErrMessage);
				return false;
			}
			finally
			{
				// Runs on every exit path, which also clears the flag that LoadSettings set.
				m_bLoading = false;
			}
		}

		public override void OnOk(object sender, EventArgs e)
		{
			this.SaveSettings();
		}
		
		/// <summary>
		/// The enable flag is written even when the tab is off; the document updates below run only
		/// when it is on.
		/// </summary>
		public override void SaveSettings()
		{
			try
			{
                IBBRegistryKey filePropertiesKey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(FormGlobalSettings.REG_FILE_PROPERTIES);
				if(filePropertiesKey != null)
				{
					filePropertiesKey.SetValue(KEY_ENABLE_FILE_PROPERTIES, m_bEnableFileProperties.ToString());
					filePropertiesKey.Close();
				}
			}
			catch(Exception e)
			{
				PushbuttonPub.log.Err("","",e);
			}
			
			if(m_bEnableFileProperties == false)
				return;

			try
			{
				if(m_sLoadedTemplate != null)
				{
					// Pairs the template with the current selection so LoadTemplateSettings can
					// restore both. It is read before the loop below changes the selection.
					string[] config = {m_sLoadedTemplate, (string)comboBoxConfiguration.SelectedItem};
					m_oPlugin.GetActiveDoc().SetNativeData("FileProperties",config);	
				}
			}
			catch(Exception e)
			{
				PushbuttonPub.log.Err("","",e);
			}

			try
			{
				AltaTia.SwNativeDoc swDoc = (AltaTia.SwNativeDoc)(m_oPlugin.GetActiveDoc());
				ModelDoc2 doc = swDoc.SwDoc;
				bool bFail = false;
				// Selects each entry in turn, so the selection handler moves that configuration's
				// backup into the editors before they are read. Entry 0 uses the empty name, which
				// addresses the document level, and the last entry stays selected afterwards.
				for(int i = 0; i < comboBoxConfiguration.Items.Count; i++)
				{
					string configName;
					if(i == 0)
						configName = "";
					else
						configName = (string)comboBoxConfiguration.Items[i];

                    object namesObj;
                    namesObj = doc.GetCustomInfoNames2(configName);

                    //Get names from the object, convert it to string[] and then add it to the arraylist
                    string[] namesStr = (string[])namesObj;
                    ArrayList names = new ArrayList(namesStr);

					comboBoxConfiguration.SelectedIndex = i;
					
					foreach(GenericField pf in panelMain.Controls)
					{
						// The document level takes every row; a named configuration takes only
						// configuration-specific rows.
						if(i == 0 || (i > 0 && pf.Item.ConfigurationSpecific))
						{
							// Empty values are skipped, except optional rows at document level,
							// where an empty string is written. An empty required row at document
							// level sets bFail instead.
							if((pf.GetFieldValue() != "") || ( (i==0) && !pf.Item.Required) )
							{
								// An existing name is updated in place; a new one is added with
								// the row's GetFieldType code.
								if(names.Contains(pf.GetFieldName()))
									doc.set_CustomInfo2(configName, pf.GetFieldName(), pf.GetFieldValue());
								else
                                    doc.AddCustomInfo3(configName, pf.GetFieldName(), pf.GetFieldType(), pf.GetFieldValue());
							}
							else
							{
								if((i==0) && pf.Item.Required)
								{
									bFail = true;
								}
							}
						}
					}
				}
				// Setting DialogResult to None keeps the modal form open so the user can fill the
				// required fields.
				if(bFail)
				{
					PushbuttonPub.MsgBox(FindForm().Handle, CoreLoc.Translated.SW_FILE_PROPERTIES_REQUIRED_FIELDS);
					FindForm().DialogResult = DialogResult.None;
				}
			}
			catch(Exception e)
			{
				PushbuttonPub.log.Err("","",e);
			}
		}

		/// <summary>
		/// Only OK reloads, using the template path the dialog returns; Cancel leaves the current
		/// rows untouched.
		/// </summary>
		private void buttonCustomize_Click(object sender, EventArgs e)
		{
			DialogResult ret = DialogResult.None;
			try
			{
				FormCustomizeFileProperties form = new FormCustomizeFileProperties(m_oPlugin, m_sLoadedTemplate);
				ret = form.ShowDialog(this);
				switch(ret)
				{
					case DialogResult.OK:
						LoadTemplate(form.Template);
						break;
					case DialogResult.Cancel:
						break;
				}
			}
			catch(Exception e1)
			{
				PushbuttonPub.log.Err("","",e1);
			}
		}
		
		/// <summary>
		/// Clears the rows, tooltips and backups, then resets the selection to the document level.
		/// It builds one GenericField per non-separator row, stacked from y 24. For example, a text
		/// row, a separator and a multiline row place the multiline row at 24+32+12 = 68. Existing
		/// properties are then copied into the backups. Returns false when the template cannot be
		/// read or the document read fails.
		/// </summary>
		private bool LoadTemplate(string pFileName)
		{
			try
			{
				toolTipFieldInfo.RemoveAll();

				this.panelMain.Controls.Clear();
				foreach(Hashtable htCurrent in m_oBackupFields)
				{
					htCurrent.Clear();
				}

				m_bLoading = true;
				// Suppressed so the selection handler does not copy editors into backups while
				// they are being replaced.
				comboBoxConfiguration.SelectedIndex = 0;
				m_iOldConfig = 0;
				m_bLoading = false;

				ArrayList template = FormCustomizeFileProperties.LoadTemplate(pFileName);
				if(template == null)
				{
					return false;
				}
				int iYPos = 24;

				foreach(PropertyItem rpi in template)
				{
					if(rpi.Type != PropertyTypeEnum.Separator)
					{
						// The editor starts 16 pixels left of the combo box's x position, and
						// widths scale from panelMain's width.
						GenericField field = new GenericField(rpi, toolTipFieldInfo, comboBoxConfiguration.Location.X, panelMain.Size.Width);
						field.Location = new Point(16, iYPos);
						panelMain.Controls.Add(field);

						if(rpi.Hidden == false)
							iYPos += field.Size.Height;

					}
					else
					{
						iYPos += 12;
					}
				}

				m_sLoadedTemplate = pFileName;
				
				try
				{
					AltaTia.SwNativeDoc swDoc = (AltaTia.SwNativeDoc)(m_oPlugin.GetActiveDoc());
					ModelDoc2 doc = swDoc.SwDoc;

					for(int iConfig = 0; iConfig < comboBoxConfiguration.Items.Count; iConfig++)
					{
						string configName;
						
						if(iConfig == 0)
							configName = "";
						else
							configName = (string)comboBoxConfiguration.Items[iConfig];

						// Returns the names of all custom properties in that configuration; only
						// names that match a template row are copied.
						string[] names = (string[])doc.GetCustomInfoNames2(configName);

						//for all backup
						Hashtable ht = (Hashtable)m_oBackupFields[iConfig];

						foreach(GenericField pf in panelMain.Controls)
						{
							foreach(string name in names)
							{
								if(pf.GetFieldName() == name)
								{						
									string val = doc.GetCustomInfoValue(configName, name);
									ht.Add(name, val);

									// Every configuration's values go into its backup, but only
									// document-level values are shown now, since index 0 is
									// selected.
									if(configName == "")
										pf.SetFieldValue(val);						
								}
							}
						}
					}
				}
				catch(Exception e)
				{
					// A failed document read keeps the new rows and the template path but locks
					// the configuration list.
					comboBoxConfiguration.Enabled = false;
					return false;
				}
				
				comboBoxConfiguration.Enabled = true;
				
				return true;
			}
			catch(Exception e)
			{
				comboBoxConfiguration.Enabled = false;
				return false;
			}
		}

		/// <summary>
		/// Draws a dashed divider one pixel above panelMain, ending 21 pixels short of its right
		/// edge.
		/// </summary>
		private void groupBoxFileProperties_Paint(object sender, PaintEventArgs e)
		{
			Pen pen = new Pen(Color.Black);
			pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			Graphics g = this.groupBoxFileProperties.CreateGraphics();
			g.DrawLine(pen, this.panelMain.Location.X, this.panelMain.Location.Y - 1, this.panelMain.Location.X + this.panelMain.Size.Width - 21, this.panelMain.Location.Y - 1);
			pen.Dispose();
			g.Dispose();
		}

		/// <summary>
		/// The dialog's result changes nothing here; new defaults are read on the next
		/// LoadSettings.
		/// </summary>
		private void buttonGlobalSettings_Click(object sender, EventArgs e)
		{
			try
			{
				FormGlobalSettings form = new FormGlobalSettings();
				DialogResult ret = form.ShowDialog(this);
				switch(ret)
				{
					case DialogResult.OK:
						break;
					case DialogResult.Cancel:
						break;
				}
			}
			catch(Exception e1)
			{
				PushbuttonPub.log.Err("","",e1);
			}
		}

		/// <summary>
		/// Turning the box on reloads from the document and the global defaults, discarding unsaved
		/// edits. It unlocks the configuration list only if a template loaded.
		/// </summary>
		private void checkBoxEnable_CheckedChanged(object sender, EventArgs e)
		{
			m_bEnableFileProperties = checkBoxEnable.Checked;

			if(checkBoxEnable.Checked)
			{
				bool loaded = LoadTemplateSettings();
				panelMain.Enabled = true;
				panelFooter.Enabled = true;
				labelConfiguration.Enabled = true;
				comboBoxConfiguration.Enabled = loaded;
				buttonCustomize.Enabled = true;
				buttonGlobalSettings.Enabled = true;
			}
			else
			{
				panelMain.Enabled = false;
				panelFooter.Enabled = false;
				comboBoxConfiguration.Enabled = false;
				buttonCustomize.Enabled = false;
				buttonGlobalSettings.Enabled = false;
				labelConfiguration.Enabled = false;
			}
		}

		/// <summary>
		/// Moves values between the editors and the backups. It first saves the editors into the
		/// backup for m_iOldConfig: every row for the document level, and only
		/// configuration-specific rows otherwise. It then fills the editors from the backup for the
		/// new selection.
		/// </summary>
		private void comboBoxConfiguration_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				if(m_bLoading)
					return;
				// The error label means no template rows are shown, so there is nothing to swap.
				if(panelMain.Controls[0] is System.Windows.Forms.Label)
					return;

				if(m_iOldConfig == 0)
				{
					Hashtable ht = (Hashtable)m_oBackupFields[0];
					ht.Clear();

					foreach(GenericField pf in panelMain.Controls)
					{					
						ht.Add(pf.GetFieldName(), pf.GetFieldValue());
					}
				}
				else
				{
					Hashtable ht = (Hashtable)m_oBackupFields[m_iOldConfig];
					ht.Clear();

					foreach(GenericField pf in panelMain.Controls)
					{
						if( pf.Item.ConfigurationSpecific)
						{
							ht.Add(pf.GetFieldName(), pf.GetFieldValue());
						}
					}
				}
				
				// The document level re-enables every row, and a name missing from the backup
				// clears its editor.
				if(comboBoxConfiguration.SelectedIndex == 0)
				{
					Hashtable ht = (Hashtable)m_oBackupFields[0];
				
					foreach(GenericField pf in panelMain.Controls)
					{
						if(ht.Contains(pf.GetFieldName()))
						{
							pf.SetFieldValue((string)ht[pf.GetFieldName()]);
						}
						else
						{
							pf.SetFieldValue("");
						}
						pf.Enabled = true;
					}
				}
				else
				{
					// Rows that are not configuration-specific keep the values already on screen
					// but are disabled, since they are saved only at index 0.
					Hashtable ht = (Hashtable)m_oBackupFields[comboBoxConfiguration.SelectedIndex];

					foreach(GenericField pf in panelMain.Controls)
					{
						if(pf.Item.ConfigurationSpecific)
						{
							if(ht.Contains(pf.GetFieldName()))
							{
								pf.SetFieldValue((string)ht[pf.GetFieldName()]);
							}
							else
							{
								pf.SetFieldValue("");
							}
						}
						else
						{
							pf.Enabled = false;
						}
					}
				}

				// Recorded last, so the next change saves into the backup for the configuration
				// now shown.
				m_iOldConfig = comboBoxConfiguration.SelectedIndex;
			}
			catch(Exception e1)
			{
				PushbuttonPub.log.Err("","",e1);
			}
		}
	}
}
