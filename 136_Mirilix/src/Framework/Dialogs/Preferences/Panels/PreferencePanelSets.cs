/*
 * Preferences panel that shows the page-set options stored in WinPreferences.Keg. LoadSettings
 * copies the stored values into combo boxes and check boxes, and SaveSettings writes the selected
 * indices back by casting them to the matching enums. For that reason the item order defined in
 * InitializeComponent must match those mappings. Changes to the sort-by combo are forwarded to a
 * companion categories panel. The Manage Templates button opens DialogCategories and then reloads
 * the template list.
 */
using Mirilix.Core.Registration;
using Mirilix.Framework.Dependencies;
using Mirilix.Framework.Tabs.PageSet;
using DradeZa;
using Mirilix.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
    public class PreferencePanelSets : APreferencePanel
    {
        #region Constants
        public const string KEY = "Sets";
        #endregion Constants

        /// <summary>
        /// The companion panel given to the second constructor; LoadSettings and the sort-by
        /// handler both call into it. Only that constructor assigns it.
        /// </summary>
        private PreferencePanelSetsCategories m_oAddendumOptions;
        #region Fields

        
        #region Designer

        private System.ComponentModel.IContainer components = null;
        private GroupBox groupBoxPageSetOptions;
        private ComboBox comboBoxSortType;
        private Label labelSortType;
        private ComboBox comboBoxSortBy;
        private Label labelSortBy;
        private CheckBox checkBoxUseRelativePaths;
        private Label labelShow;
        private ComboBox comboBoxShow;
        private Label labelOpenDocument;
        private ComboBox comboBoxOpenDocument;
        private ComboBox comboBoxOpenDocumentWhenEdited;
        private Label labelOpenDocumentEdited;
        private Button buttonManageTemplates;
        private CheckBox checkBoxDisplayTemplatesPrompt;
        private ComboBox comboBoxDefaultTemplate;
        private Label label1;
        private ComboBox comboBoxDefaultMode;
        private Label labelDefaultMode;
        private GroupBox groupBoxCategories;
        private CheckBox checkBoxShowPaths;

#endregion

        #endregion Fields

        #region Constructors

        public PreferencePanelSets()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// The field is stored before InitializeComponent runs.
        /// </summary>
        public PreferencePanelSets(PreferencePanelSetsCategories pPreferencePanelSetsCategories)
        {
            m_oAddendumOptions = pPreferencePanelSetsCategories;
            InitializeComponent();
        }

        #endregion Constructors

        #region APreferencePanel Members

        /// <summary>
        /// Key used to identify the collections of PreferencePanels. This is used by tools such as
        /// PreferenceDialog to decide where to put a certain PreferencePanel. The key defines
        /// main categories the preference panel is in.
        /// </summary>
        public override string Category
        {
            get { return Mirilix.Properties.Resources.StrPreferencePanelSets; }
        }

        /// <summary>
        /// A key that uniquely identifies this preference panel. It is used to retrieve the
        /// actual preference panel from the registration. It is also used to determine the
        /// location of its settings with regards to preference populations. If Key = "View",
        /// the XML settings values will be located in //PreferencePopulation/Panels/View.
        /// </summary>
        public override string Key
        {
            get { return KEY; }
        }

        /// <summary>
        /// Each switch maps a stored value to a combo index, and any value without a case falls
        /// back to index 0; for example, a stored PageSetOpenDocumentOption of 5 selects index 0.
        /// The edited-document option only has cases for 0 and 1.
        /// </summary>
        public override void LoadSettings()
        {
            #region Open Document

            switch ((int)WinPreferences.Keg.PageSetOpenDocumentOption)
            {
                default:
                    comboBoxOpenDocument.SelectedIndex = 0;
                    break;
                case 1:
                    comboBoxOpenDocument.SelectedIndex = 1;
                    break;
                case 2:
                    comboBoxOpenDocument.SelectedIndex = 2;
                    break;
            }

            switch ((int)WinPreferences.Keg.PageSetOpenDocumentEditOption)
            {
                default:
                    comboBoxOpenDocumentWhenEdited.SelectedIndex = 0;
                    break;
                case 1:
                    comboBoxOpenDocumentWhenEdited.SelectedIndex = 1;
                    break;
            }

            checkBoxUseRelativePaths.Checked = WinPreferences.Keg.PageSetDefaultUseRelativePaths;
            checkBoxShowPaths.Checked = WinPreferences.Keg.PageSetDefaultShowPaths;

            // Both labels on selects 0, page label only selects 1, and anything else selects 2.
            // SaveSettings writes index 2 back as document label on and page label off, so a
            // stored state with both labels off becomes document label only after a save.
            if ((WinPreferences.Keg.PageSetShowDocumentLabel) && (WinPreferences.Keg.PageSetShowPageLabel))
            {
                comboBoxShow.SelectedIndex = 0;
            }
            else if (WinPreferences.Keg.PageSetShowPageLabel)
            {
                comboBoxShow.SelectedIndex = 1;
            }
            else
            {
                comboBoxShow.SelectedIndex = 2;
            }
            #endregion Open Document

            #region Order
            // Setting SelectedIndex raises SelectedIndexChanged when the index actually changes,
            // which runs comboBoxSortBy_SelectedIndexChanged and updates the companion panel. The
            // FileNamePageLabel case also calls UpdateSelectedAddendumField before changing the
            // index.
            switch ((PageSetBEXFile.PageSortBy)WinPreferences.Keg.PageSetDefaultSortBy)
            {
                default:
                    comboBoxSortBy.SelectedIndex = 0;
                    break;
                case PageSetBEXFile.PageSortBy.FileNamePageLabel:
                    m_oAddendumOptions.UpdateSelectedAddendumField();
                    comboBoxSortBy.SelectedIndex = 1;
                    break;
                case PageSetBEXFile.PageSortBy.FileNamePageIndex:
                    comboBoxSortBy.SelectedIndex = 2;
                    break;
            }

            // SaveSettings casts the index straight back to PageSortType, so a value survives a
            // load and save only if this mapping agrees with the enum's numeric values.
            switch ((PageSetBEXFile.PageSortType)WinPreferences.Keg.PageSetDefaultSortOrder)
            {
                default:
                    comboBoxSortType.SelectedIndex = 0;
                    break;
                case PageSetBEXFile.PageSortType.AlphaNumericAscending:
                    comboBoxSortType.SelectedIndex = 1;
                    break;
                case PageSetBEXFile.PageSortType.NumericDescending:
                    comboBoxSortType.SelectedIndex = 2;
                    break;
                case PageSetBEXFile.PageSortType.NumericAscending:
                    comboBoxSortType.SelectedIndex = 3;
                    break;
            }
            #endregion Order

            #region Templates

            // The enum's numeric value is used directly as the index, so it must lie within the
            // three items added in InitializeComponent.
            comboBoxDefaultMode.SelectedIndex = (int)WinPreferences.Keg.PageSetCategoriesDefaultMode;

            // The template items must be loaded before SelectedItem is set, because the selection
            // is matched against the list.
            PageSetUtilities.AddTemplatesToComboBox(comboBoxDefaultTemplate);
            comboBoxDefaultTemplate.SelectedItem = WinPreferences.Keg.PageSetCategoriesDefaultTemplate;

            checkBoxDisplayTemplatesPrompt.Checked = WinPreferences.Keg.PageSetCategoriesDefaultDisplayTemplatesPrompt;

            #endregion Templates
        }

        /// <summary>
        /// Converts the displayed item through PageSetUtilities.GetTemplateName; with nothing
        /// selected, the null item is passed on as a null string.
        /// </summary>
        private string GetTemplateNameFromComboBox()
        {
            string strTemplateName = (string)comboBoxDefaultTemplate.SelectedItem;
            strTemplateName = PageSetUtilities.GetTemplateName(strTemplateName);
            return strTemplateName;
        }

        public override void SaveSettings()
        {
            #region Open Document
            WinPreferences.Keg.PageSetOpenDocumentOption = (WinPreferences.OpenDocumentsEnum)comboBoxOpenDocument.SelectedIndex;
            WinPreferences.Keg.PageSetOpenDocumentEditOption = (WinPreferences.OpenEditedDocumentsEnum)comboBoxOpenDocumentWhenEdited.SelectedIndex;
            WinPreferences.Keg.PageSetDefaultUseRelativePaths = checkBoxUseRelativePaths.Checked;
            WinPreferences.Keg.PageSetDefaultShowPaths = checkBoxShowPaths.Checked;
            // An index of -1 matches no case and leaves both label settings as they were.
            switch (comboBoxShow.SelectedIndex)
            {
                case 0:
                    WinPreferences.Keg.PageSetShowDocumentLabel = true;
                    WinPreferences.Keg.PageSetShowPageLabel = true;
                    break;
                case 1:
                    WinPreferences.Keg.PageSetShowDocumentLabel = false;
                    WinPreferences.Keg.PageSetShowPageLabel = true;
                    break;
                case 2:
                    WinPreferences.Keg.PageSetShowDocumentLabel = true;
                    WinPreferences.Keg.PageSetShowPageLabel = false;
                    break;
            }
            #endregion Open Document

            #region Order
            // Each index is cast directly to its enum, the reverse of the switches in
            // LoadSettings.
            WinPreferences.Keg.PageSetDefaultSortBy = (PageSetBEXFile.PageSortBy)comboBoxSortBy.SelectedIndex;
            WinPreferences.Keg.PageSetDefaultSortOrder = (PageSetBEXFile.PageSortType)comboBoxSortType.SelectedIndex;
            #endregion Order

            #region Templates

            WinPreferences.Keg.PageSetCategoriesDefaultMode = (WinPreferences.CategoriesEnum)comboBoxDefaultMode.SelectedIndex;

            // The converted template name is stored, not the displayed combo text.
            string strTemplateName = GetTemplateNameFromComboBox();
            WinPreferences.Keg.PageSetCategoriesDefaultTemplate = strTemplateName;

            WinPreferences.Keg.PageSetCategoriesDefaultDisplayTemplatesPrompt = checkBoxDisplayTemplatesPrompt.Checked;

            #endregion Templates
        }

        #endregion APreferencePanel Members

        /// <summary>
        /// Runs both when the user changes the selection and when LoadSettings sets the index.
        /// </summary>
        private void comboBoxSortBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_oAddendumOptions.UpdateComboBoxAddendumField((PageSetBEXFile.PageSortBy)comboBoxSortBy.SelectedIndex);
        }

        /// <summary>
        /// Saves the displayed selection before the dialog opens, and disposes the dialog right
        /// after ShowDialog returns, keeping only its result. On OK the list is rebuilt and the old
        /// item is selected again. Any other result leaves the list untouched.
        /// </summary>
        private void buttonManageTemplates_Click(object sender, EventArgs e)
        {
            string strOldTemplateName = (string)comboBoxDefaultTemplate.SelectedItem;

            DialogCategories dialogCategories = new DialogCategories();
            dialogCategories.TemplateName = GetTemplateNameFromComboBox();

            DialogResult dialogResult = dialogCategories.ShowDialog();
            dialogCategories.Dispose();

            if (dialogResult == DialogResult.OK)
            {
                // Refresh list of templates.
                comboBoxDefaultTemplate.Items.Clear();

                PageSetUtilities.AddTemplatesToComboBox(comboBoxDefaultTemplate);
                comboBoxDefaultTemplate.SelectedItem = strOldTemplateName;
            }
        }

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout. The order of items added to each combo box defines the
        /// indices that LoadSettings and SaveSettings rely on. This method also hooks the sort-by
        /// SelectedIndexChanged and Manage Templates Click handlers, and layout stays suspended
        /// until all controls are added.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PreferencePanelSets));
            this.groupBoxPageSetOptions = new GroupBox();
            this.checkBoxShowPaths = new CheckBox();
            this.comboBoxOpenDocumentWhenEdited = new ComboBox();
            this.labelOpenDocumentEdited = new Label();
            this.comboBoxOpenDocument = new ComboBox();
            this.labelOpenDocument = new Label();
            this.labelShow = new Label();
            this.comboBoxShow = new ComboBox();
            this.checkBoxUseRelativePaths = new CheckBox();
            this.comboBoxSortType = new ComboBox();
            this.labelSortType = new Label();
            this.comboBoxSortBy = new ComboBox();
            this.labelSortBy = new Label();
            this.labelDefaultMode = new Label();
            this.comboBoxDefaultMode = new ComboBox();
            this.buttonManageTemplates = new Button();
            this.checkBoxDisplayTemplatesPrompt = new CheckBox();
            this.label1 = new Label();
            this.comboBoxDefaultTemplate = new ComboBox();
            this.groupBoxCategories = new GroupBox();
            this.groupBoxPageSetOptions.SuspendLayout();
            this.groupBoxCategories.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxPageSetOptions
            // 
            this.groupBoxPageSetOptions.Controls.Add(this.checkBoxShowPaths);
            this.groupBoxPageSetOptions.Controls.Add(this.comboBoxOpenDocumentWhenEdited);
            this.groupBoxPageSetOptions.Controls.Add(this.labelOpenDocumentEdited);
            this.groupBoxPageSetOptions.Controls.Add(this.comboBoxOpenDocument);
            this.groupBoxPageSetOptions.Controls.Add(this.labelOpenDocument);
            this.groupBoxPageSetOptions.Controls.Add(this.labelShow);
            this.groupBoxPageSetOptions.Controls.Add(this.comboBoxShow);
            this.groupBoxPageSetOptions.Controls.Add(this.checkBoxUseRelativePaths);
            this.groupBoxPageSetOptions.Controls.Add(this.comboBoxSortType);
            this.groupBoxPageSetOptions.Controls.Add(this.labelSortType);
            this.groupBoxPageSetOptions.Controls.Add(this.comboBoxSortBy);
            this.groupBoxPageSetOptions.Controls.Add(this.labelSortBy);
            resources.ApplyResources(this.groupBoxPageSetOptions, "groupBoxPageSetOptions");
            this.groupBoxPageSetOptions.Name = "groupBoxPageSetOptions";
            this.groupBoxPageSetOptions.TabStop = false;
            // 
            // checkBoxShowPaths
            // 
            resources.ApplyResources(this.checkBoxShowPaths, "checkBoxShowPaths");
            this.checkBoxShowPaths.Name = "checkBoxShowPaths";
            this.checkBoxShowPaths.UseVisualStyleBackColor = true;
            // 
            // comboBoxOpenDocumentWhenEdited
            // 
            this.comboBoxOpenDocumentWhenEdited.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxOpenDocumentWhenEdited.FormattingEnabled = true;
            this.comboBoxOpenDocumentWhenEdited.Items.AddRange(new object[] {
                resources.GetString("comboBoxOpenDocumentWhenEdited.Items"),
                resources.GetString("comboBoxOpenDocumentWhenEdited.Items1")});
            resources.ApplyResources(this.comboBoxOpenDocumentWhenEdited, "comboBoxOpenDocumentWhenEdited");
            this.comboBoxOpenDocumentWhenEdited.Name = "comboBoxOpenDocumentWhenEdited";
            // 
            // labelOpenDocumentEdited
            // 
            resources.ApplyResources(this.labelOpenDocumentEdited, "labelOpenDocumentEdited");
            this.labelOpenDocumentEdited.Name = "labelOpenDocumentEdited";
            // 
            // comboBoxOpenDocument
            // 
            this.comboBoxOpenDocument.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxOpenDocument.FormattingEnabled = true;
            this.comboBoxOpenDocument.Items.AddRange(new object[] {
                resources.GetString("comboBoxOpenDocument.Items"),
                resources.GetString("comboBoxOpenDocument.Items1"),
                resources.GetString("comboBoxOpenDocument.Items2")});
            resources.ApplyResources(this.comboBoxOpenDocument, "comboBoxOpenDocument");
            this.comboBoxOpenDocument.Name = "comboBoxOpenDocument";
            // 
            // labelOpenDocument
            // 
            resources.ApplyResources(this.labelOpenDocument, "labelOpenDocument");
            this.labelOpenDocument.Name = "labelOpenDocument";
            // 
            // labelShow
            // 
            resources.ApplyResources(this.labelShow, "labelShow");
            this.labelShow.Name = "labelShow";
            // 
            // comboBoxShow
            // 
            this.comboBoxShow.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxShow.FormattingEnabled = true;
            this.comboBoxShow.Items.AddRange(new object[] {
                resources.GetString("comboBoxShow.Items"),
                resources.GetString("comboBoxShow.Items1"),
                resources.GetString("comboBoxShow.Items2")});
            resources.ApplyResources(this.comboBoxShow, "comboBoxShow");
            this.comboBoxShow.Name = "comboBoxShow";
            // 
            // checkBoxUseRelativePaths
            // 
            resources.ApplyResources(this.checkBoxUseRelativePaths, "checkBoxUseRelativePaths");
            this.checkBoxUseRelativePaths.Name = "checkBoxUseRelativePaths";
            this.checkBoxUseRelativePaths.UseVisualStyleBackColor = true;
            // 
            // comboBoxSortType
            // 
            this.comboBoxSortType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxSortType.FormattingEnabled = true;
            this.comboBoxSortType.Items.AddRange(new object[] {
                resources.GetString("comboBoxSortType.Items"),
                resources.GetString("comboBoxSortType.Items1"),
                resources.GetString("comboBoxSortType.Items2"),
                resources.GetString("comboBoxSortType.Items3")});
            resources.ApplyResources(this.comboBoxSortType, "comboBoxSortType");
            this.comboBoxSortType.Name = "comboBoxSortType";
            // 
            // labelSortType
            // 
            resources.ApplyResources(this.labelSortType, "labelSortType");
            this.labelSortType.Name = "labelSortType";
            // 
            // comboBoxSortBy
            // 
            this.comboBoxSortBy.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxSortBy.FormattingEnabled = true;
            this.comboBoxSortBy.Items.AddRange(new object[] {
                resources.GetString("comboBoxSortBy.Items"),
                resources.GetString("comboBoxSortBy.Items1"),
                resources.GetString("comboBoxSortBy.Items2")});
            resources.ApplyResources(this.comboBoxSortBy, "comboBoxSortBy");
            this.comboBoxSortBy.Name = "comboBoxSortBy";
            this.comboBoxSortBy.SelectedIndexChanged += new EventHandler(this.comboBoxSortBy_SelectedIndexChanged);
            // 
            // labelSortBy
            // 
            resources.ApplyResources(this.labelSortBy, "labelSortBy");
            this.labelSortBy.Name = "labelSortBy";
            // 
            // labelDefaultMode
            // 
            resources.ApplyResources(this.labelDefaultMode, "labelDefaultMode");
            this.labelDefaultMode.Name = "labelDefaultMode";
            // 
            // comboBoxDefaultMode
            // 
            this.comboBoxDefaultMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxDefaultMode.FormattingEnabled = true;
            this.comboBoxDefaultMode.Items.AddRange(new object[] {
                resources.GetString("comboBoxDefaultMode.Items"),
                resources.GetString("comboBoxDefaultMode.Items1"),
                resources.GetString("comboBoxDefaultMode.Items2")});
            resources.ApplyResources(this.comboBoxDefaultMode, "comboBoxDefaultMode");
            this.comboBoxDefaultMode.Name = "comboBoxDefaultMode";
            // 
            // buttonManageTemplates
            // 
            resources.ApplyResources(this.buttonManageTemplates, "buttonManageTemplates");
            this.buttonManageTemplates.Name = "buttonManageTemplates";
            this.buttonManageTemplates.UseVisualStyleBackColor = true;
            this.buttonManageTemplates.Click += new EventHandler(this.buttonManageTemplates_Click);
            // 
            // checkBoxDisplayTemplatesPrompt
            // 
            resources.ApplyResources(this.checkBoxDisplayTemplatesPrompt, "checkBoxDisplayTemplatesPrompt");
            this.checkBoxDisplayTemplatesPrompt.Name = "checkBoxDisplayTemplatesPrompt";
            this.checkBoxDisplayTemplatesPrompt.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // comboBoxDefaultTemplate
            // 
            this.comboBoxDefaultTemplate.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxDefaultTemplate.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxDefaultTemplate, "comboBoxDefaultTemplate");
            this.comboBoxDefaultTemplate.Name = "comboBoxDefaultTemplate";
            // 
            // groupBoxCategories
            // 
            this.groupBoxCategories.Controls.Add(this.checkBoxDisplayTemplatesPrompt);
            this.groupBoxCategories.Controls.Add(this.comboBoxDefaultTemplate);
            this.groupBoxCategories.Controls.Add(this.label1);
            this.groupBoxCategories.Controls.Add(this.buttonManageTemplates);
            this.groupBoxCategories.Controls.Add(this.comboBoxDefaultMode);
            this.groupBoxCategories.Controls.Add(this.labelDefaultMode);
            resources.ApplyResources(this.groupBoxCategories, "groupBoxCategories");
            this.groupBoxCategories.Name = "groupBoxCategories";
            this.groupBoxCategories.TabStop = false;
            // 
            // PreferencePanelSets
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxCategories);
            this.Controls.Add(this.groupBoxPageSetOptions);
            this.Name = "PreferencePanelSets";
            this.groupBoxPageSetOptions.ResumeLayout(false);
            this.groupBoxPageSetOptions.PerformLayout();
            this.groupBoxCategories.ResumeLayout(false);
            this.groupBoxCategories.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
