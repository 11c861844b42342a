namespace Mirilix.Windows.Tabs.PropertyPanels
{
    using AnnotationPropertyPanel = Mirilix.Redline.DockTabs.PropertyPanels.AnnotationPropertyPanel;

    public partial class AnnotationWidgetPropertyPanel : AnnotationPropertyPanel
    {
        #region Windows Designer Code

        private void InitializeComponent()
        {
            this.collapsePanelTextFieldOptions = new Mirilix.Redline.DockTabs.PropertyPanels.CollapsePanel();
            this.bbTableLayout3 = new Mirilix.Windows.UI.WinForms.Controls.BBTableLayout();
            this.labelAlignment = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.comboBoxTextFieldAlignment = new System.Windows.Forms.ComboBox();
            this.labelDefaultValue = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.textBoxDefaultValue = new System.Windows.Forms.TextBox();
            this.checkBoxTextFieldMultiline = new System.Windows.Forms.CheckBox();
            this.checkBoxTextFieldScrollLongText = new System.Windows.Forms.CheckBox();
            this.checkBoxTextFieldAllowRTF = new System.Windows.Forms.CheckBox();
            this.checkBoxTextFieldLimitOf = new System.Windows.Forms.CheckBox();
            this.textBoxTextFieldLimitOf = new System.Windows.Forms.TextBox();
            this.labelLimitOfCharacters = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.checkBoxTextFieldPassword = new System.Windows.Forms.CheckBox();
            this.checkBoxTextFieldUsedForFileSelection = new System.Windows.Forms.CheckBox();
            this.checkBoxTextFieldCheckSpelling = new System.Windows.Forms.CheckBox();
            this.checkBoxtextFieldComb = new System.Windows.Forms.CheckBox();
            this.textBoxTextFieldCombOf = new System.Windows.Forms.TextBox();
            this.labelCombOfCharacters = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.collapsePanelOptionsButton = new Mirilix.Redline.DockTabs.PropertyPanels.CollapsePanel();
            this.bbTableLayout4 = new Mirilix.Windows.UI.WinForms.Controls.BBTableLayout();
            this.labelLayout = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.comboBoxLayout = new System.Windows.Forms.ComboBox();
            this.labelBehaviour = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.comboBoxBehaviour = new System.Windows.Forms.ComboBox();
            this.labelState = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.comboBoxState = new System.Windows.Forms.ComboBox();
            this.labelButton = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.textBoxLabelButton = new System.Windows.Forms.TextBox();
            this.labelIcon = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.buttonSelectIcon = new Mirilix.Windows.UI.WinForms.Controls.BBButton();
            this.buttonClearIcon = new Mirilix.Windows.UI.WinForms.Controls.BBButton();
            this.labelWhenToScale = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.comboBoxWhenToScale = new System.Windows.Forms.ComboBox();
            this.labelScale = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.comboBoxScale = new System.Windows.Forms.ComboBox();
            this.labelProportionLeft = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.labelProportionFractionLeft = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.labelProportionBottom = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.labelProportionFractionBottom = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.collapsePanelRadioButton = new Mirilix.Redline.DockTabs.PropertyPanels.CollapsePanel();
            this.bbTableLayout6 = new Mirilix.Windows.UI.WinForms.Controls.BBTableLayout();
            this.labelRadioButtonStyle = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.comboBoxRadioButtonStyle = new System.Windows.Forms.ComboBox();
            this.labelRadioButtonChoice = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.textBoxRadioButtonChoice = new System.Windows.Forms.TextBox();
            this.checkBoxRadioButtonCheckedByDefault = new System.Windows.Forms.CheckBox();
            this.checkBoxRadioButtonInUnison = new System.Windows.Forms.CheckBox();
            this.collapsePanelCheckBox = new Mirilix.Redline.DockTabs.PropertyPanels.CollapsePanel();
            this.bbTableLayout7 = new Mirilix.Windows.UI.WinForms.Controls.BBTableLayout();
            this.labelCheckBoxStyle = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.comboBoxCheckBoxStyle = new System.Windows.Forms.ComboBox();
            this.labelCheckBoxExportValue = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.textBoxCheckBoxExportValue = new System.Windows.Forms.TextBox();
            this.checkBoxCheckBoxCheckedByDefault = new System.Windows.Forms.CheckBox();
            this.collapsePanelComboBox = new Mirilix.Redline.DockTabs.PropertyPanels.CollapsePanel();
            this.bbTableLayout5 = new Mirilix.Windows.UI.WinForms.Controls.BBTableLayout();
            this.labelComboBoxItem = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.buttonComboBoxAddItem = new Mirilix.Windows.UI.WinForms.Controls.BBButton();
            this.labelComboBoxExportValue = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.labelComboBoxItemList = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.panelComboBoxItemList = new System.Windows.Forms.Panel();
            this.checkBoxComboBoxSortItems = new System.Windows.Forms.CheckBox();
            this.checkBoxComboBoxAllowCustomText = new System.Windows.Forms.CheckBox();
            this.checkBoxComboBoxCheckSpelling = new System.Windows.Forms.CheckBox();
            this.checkBoxComboBoxCommitImediatelly = new System.Windows.Forms.CheckBox();
            this.collapsePanelListBox = new Mirilix.Redline.DockTabs.PropertyPanels.CollapsePanel();
            this.bbTableLayout8 = new Mirilix.Windows.UI.WinForms.Controls.BBTableLayout();
            this.labelListBoxItem = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.textBoxListBoxItem = new System.Windows.Forms.TextBox();
            this.buttonListBoxAddItem = new Mirilix.Windows.UI.WinForms.Controls.BBButton();
            this.labelListBoxExportValue = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.textBoxListBoxExportValue = new System.Windows.Forms.TextBox();
            this.labelListBoxItemList = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.panelListBoxItemList = new System.Windows.Forms.Panel();
            this.checkBoxListBoxSortItems = new System.Windows.Forms.CheckBox();
            this.checkBoxListBoxMultipleSelection = new System.Windows.Forms.CheckBox();
            this.checkBoxListBoxCommitImediatelly = new System.Windows.Forms.CheckBox();
            this.collapsePanelSelectionChange = new Mirilix.Redline.DockTabs.PropertyPanels.CollapsePanel();
            this.bbTableLayout9 = new Mirilix.Windows.UI.WinForms.Controls.BBTableLayout();
            this.labelListBoxSelectionChangeMsg = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.radioButtonListBoxDoNothing = new System.Windows.Forms.RadioButton();
            this.radioButtonListBoxExecuteScript = new System.Windows.Forms.RadioButton();
            this.buttonListBoxEditScript = new Mirilix.Windows.UI.WinForms.Controls.BBButton();
            this.textBoxListBoxExecuteScript = new System.Windows.Forms.TextBox();
            this.collapsePanelFormat = new Mirilix.Redline.DockTabs.PropertyPanels.CollapsePanel();
            this.bbTableLayout10 = new Mirilix.Windows.UI.WinForms.Controls.BBTableLayout();
            this.labelFormatCategory = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.comboBoxFormatCategory = new System.Windows.Forms.ComboBox();
            this.groupBoxFormatNone = new System.Windows.Forms.GroupBox();
            this.groupBoxFormatNumber = new System.Windows.Forms.GroupBox();
            this.groupBoxFormatPercentage = new System.Windows.Forms.GroupBox();
            this.groupBoxFormatDate = new System.Windows.Forms.GroupBox();
            this.groupBoxFormatTime = new System.Windows.Forms.GroupBox();
            this.groupBoxFormatSpecial = new System.Windows.Forms.GroupBox();
            this.groupBoxFormatCustom = new System.Windows.Forms.GroupBox();
            this.collapsePanelValidation = new Mirilix.Redline.DockTabs.PropertyPanels.CollapsePanel();
            this.bbTableLayout11 = new Mirilix.Windows.UI.WinForms.Controls.BBTableLayout();
            this.radioButtonValidationNotValidated = new System.Windows.Forms.RadioButton();
            this.radioButtonValidationRange = new System.Windows.Forms.RadioButton();
            this.labelValidationFrom = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.textBoxValidationFrom = new System.Windows.Forms.TextBox();
            this.labelValidation = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.textBoxValidationTo = new System.Windows.Forms.TextBox();
            this.radioButtonValidationCustomScript = new System.Windows.Forms.RadioButton();
            this.buttonValidationEditCustomScript = new Mirilix.Windows.UI.WinForms.Controls.BBButton();
            this.textBoxValidationCustom = new System.Windows.Forms.TextBox();
            this.collapsePanelCalculate = new Mirilix.Redline.DockTabs.PropertyPanels.CollapsePanel();
            this.bbTableLayout12 = new Mirilix.Windows.UI.WinForms.Controls.BBTableLayout();
            this.comboBoxFieldCalculate = new System.Windows.Forms.ComboBox();
            this.groupBoxCalculateCalculation = new System.Windows.Forms.GroupBox();
            this.groupBoxCalculateSimplified = new System.Windows.Forms.GroupBox();
            this.groupBoxCalculateCustom = new System.Windows.Forms.GroupBox();
            this.collapsePanelWidgetActions = new Mirilix.Redline.DockTabs.PropertyPanels.CollapsePanel();
            this.labelSelectTrigger = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.comboBoxTrigger = new System.Windows.Forms.ComboBox();
            this.buttonAddWidgetAction = new Mirilix.Windows.UI.WinForms.Controls.BBButton();
            this.buttonActionUp = new Mirilix.Windows.UI.WinForms.Controls.BBButton();
            this.buttonActionDown = new Mirilix.Windows.UI.WinForms.Controls.BBButton();
            this.buttonActionEdit = new Mirilix.Windows.UI.WinForms.Controls.BBButton();
            this.buttonActionDelete = new Mirilix.Windows.UI.WinForms.Controls.BBButton();
            this.treeViewActions = new System.Windows.Forms.TreeView();
            this.labelTextFieldDecimalPlaces = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.comboBoxTextFieldDecimalPlaces = new System.Windows.Forms.ComboBox();
            this.labelSeparatorStyle = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.comboBoxTextFieldSeparatorStyle = new System.Windows.Forms.ComboBox();
            this.labelCurrencySymbol = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.comboBoxTextFieldCurrencySymbol = new System.Windows.Forms.ComboBox();
            this.labelSymbolLocation = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.comboBoxTextFieldSymbolLocation = new System.Windows.Forms.ComboBox();
            this.labelNegativeNumberStyle = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.checkBoxTextFieldShowParentheses = new System.Windows.Forms.CheckBox();
            this.checkBoxTextFieldUseRedText = new System.Windows.Forms.CheckBox();
            this.labelTextFieldPercentageDecimalPlaces = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.comboBoxTextFieldPercentageDecimalPlaces = new System.Windows.Forms.ComboBox();
            this.labelPercentageSeparatorStyle = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.comboBoxTextFieldPercentageSeparatorStyle = new System.Windows.Forms.ComboBox();
            this.listBoxDateFormats = new System.Windows.Forms.ListBox();
            this.textBoxDateFormatCustom = new System.Windows.Forms.TextBox();
            this.listBoxTimeFormats = new System.Windows.Forms.ListBox();
            this.textBoxTimeFormatCustom = new System.Windows.Forms.TextBox();
            this.listBoxSpecialFormats = new System.Windows.Forms.ListBox();
            this.textBoxSpecialFormatCustom = new System.Windows.Forms.TextBox();
            this.labelCustomFormatScript = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.buttonCustomFormatEdit = new Mirilix.Windows.UI.WinForms.Controls.BBButton();
            this.textBoxCustomFormat = new System.Windows.Forms.TextBox();
            this.labelCustomKeystrokeScript = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.buttonKeyStrokeFormatEdit = new Mirilix.Windows.UI.WinForms.Controls.BBButton();
            this.textBoxCustomKeyStrokeFormat = new System.Windows.Forms.TextBox();
            this.bbTableLayout13 = new Mirilix.Windows.UI.WinForms.Controls.BBTableLayout();
            this.buttonEditSimplifiedFieldNotation = new Mirilix.Windows.UI.WinForms.Controls.BBButton();
            this.textBoxCalculationSimplified = new System.Windows.Forms.TextBox();
            this.buttonCustomCalculationField = new Mirilix.Windows.UI.WinForms.Controls.BBButton();
            this.textBoxCalculationCustomScript = new System.Windows.Forms.TextBox();
            this.comboBoxCalculationOperations = new System.Windows.Forms.ComboBox();
            this.labelOfTheFollowingFields = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.textBoxCalculationFieldNames = new System.Windows.Forms.TextBox();
            this.buttonCalculationPickFields = new Mirilix.Windows.UI.WinForms.Controls.BBButton();
            this.lblCalculationWarning = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.buttonComboBoxMoveItemUp = new Mirilix.Windows.UI.WinForms.Controls.BBButton();
            this.buttonComboBoxMoveItemDown = new Mirilix.Windows.UI.WinForms.Controls.BBButton();
            this.buttonComboBoxDeleteItem = new Mirilix.Windows.UI.WinForms.Controls.BBButton();
            this.listBoxComboBoxItemList = new System.Windows.Forms.ListBox();
            this.buttonListBoxMoveItemUp = new Mirilix.Windows.UI.WinForms.Controls.BBButton();
            this.buttonListBoxMoveItemDown = new Mirilix.Windows.UI.WinForms.Controls.BBButton();
            this.buttonListBoxDeleteItem = new Mirilix.Windows.UI.WinForms.Controls.BBButton();
            this.listBoxItemList = new System.Windows.Forms.ListBox();
            this.bbTableLayout2 = new Mirilix.Windows.UI.WinForms.Controls.BBTableLayout();
            this.bbTableLayout1 = new Mirilix.Windows.UI.WinForms.Controls.BBTableLayout();
            this.labelName = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelTooltip = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.textBoxTooltip = new System.Windows.Forms.TextBox();
            this.labelField = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.comboBoxField = new System.Windows.Forms.ComboBox();
            this.labelOrientation = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.checkBoxReadonly = new System.Windows.Forms.CheckBox();
            this.checkBoxRequired = new System.Windows.Forms.CheckBox();
            this.bbLabelColor = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.annotationColorButton1 = new Mirilix.Windows.Tabs.PropertyPanels.UserControls.AnnotationColorButton();
            this.bbLabelFillColor = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.annotationFillColorButton1 = new Mirilix.Windows.Tabs.PropertyPanels.UserControls.AnnotationFillColorButton();
            this.bbLabelLineWidth = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.annotationBorderThicknessNumericUpDown1 = new Mirilix.Windows.Tabs.PropertyPanels.UserControls.AnnotationBorderThicknessNumericUpDown();
            this.comboBoxWidgetStyle = new System.Windows.Forms.ComboBox();
            this.labelFont = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.comboBoxFont = new System.Windows.Forms.ComboBox();
            this.labelFontSize = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.comboBoxFontSize = new System.Windows.Forms.ComboBox();
            this.labelTextColor = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.buttonTextColor = new Mirilix.Windows.UI.WinForms.Controls.BBColorPickerButton();
            this.labelFontStyle = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.toolStripFontStyle = new Mirilix.Windows.UI.WinForms.Controls.NorraReltrip();
            this.checkBoxDisregardBorders = new System.Windows.Forms.CheckBox();
            this.toolStripButtonFontBold = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripButton(string.Empty);
            this.toolStripButtonFontItalic = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripButton(string.Empty);
            this.openFileDialogIcon = new System.Windows.Forms.OpenFileDialog();
            this.bbTableLayout1.SuspendLayout();
            this.bbTableLayout2.SuspendLayout();
            this.bbTableLayout13.SuspendLayout();
            this.bbTableLayout3.SuspendLayout();
            this.bbTableLayout4.SuspendLayout();
            this.bbTableLayout6.SuspendLayout();
            this.bbTableLayout7.SuspendLayout();
            this.bbTableLayout5.SuspendLayout();
            this.bbTableLayout8.SuspendLayout();
            this.bbTableLayout9.SuspendLayout();
            this.bbTableLayout10.SuspendLayout();
            this.bbTableLayout11.SuspendLayout();
            this.bbTableLayout12.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelAlignment
            // 
            this.labelAlignment.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelAlignment.AutoSize = true;
            this.labelAlignment.Name = "labelAlignment";
            // 
            // comboBoxTextFieldAlignment
            // 
            this.comboBoxTextFieldAlignment.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.comboBoxTextFieldAlignment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTextFieldAlignment.Name = "comboBoxTextFieldAlignment";
            this.comboBoxTextFieldAlignment.SelectedIndexChanged += new System.EventHandler(this.comboBoxTextFieldAlignment_SelectedIndexChanged);
            // 
            // labelDefaultValue
            // 
            this.labelDefaultValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelDefaultValue.AutoSize = true;
            this.labelDefaultValue.Name = "labelDefaultValue";
            // 
            // textBoxDefaultValue
            // 
            this.textBoxDefaultValue.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxDefaultValue.Name = "textBoxDefaultValue";
            this.textBoxDefaultValue.Leave += new System.EventHandler(this.textBoxDefaultValue_Leave);
            // 
            // checkBoxTextFieldMultiline
            // 
            this.checkBoxTextFieldMultiline.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxTextFieldMultiline.AutoSize = true;
            this.checkBoxTextFieldMultiline.Name = "checkBoxTextFieldMultiline";
            this.checkBoxTextFieldMultiline.CheckedChanged += new System.EventHandler(this.checkBoxTextFieldMultiline_CheckedChanged);
            // 
            // checkBoxTextFieldScrollLongText
            // 
            this.checkBoxTextFieldScrollLongText.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxTextFieldScrollLongText.AutoSize = true;
            this.checkBoxTextFieldScrollLongText.Name = "checkBoxTextFieldScrollLongText";
            this.checkBoxTextFieldScrollLongText.CheckedChanged += new System.EventHandler(this.checkBoxTextFieldScrollLongText_CheckedChanged);
            // 
            // checkBoxTextFieldAllowRTF
            // 
            this.checkBoxTextFieldAllowRTF.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxTextFieldAllowRTF.AutoSize = true;
            this.checkBoxTextFieldAllowRTF.Name = "checkBoxTextFieldAllowRTF";
            this.checkBoxTextFieldAllowRTF.CheckedChanged += new System.EventHandler(this.checkBoxTextFieldAllowRTF_CheckedChanged);
            // 
            // checkBoxTextFieldLimitOf
            // 
            this.checkBoxTextFieldLimitOf.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxTextFieldLimitOf.AutoSize = true;
            this.checkBoxTextFieldLimitOf.Name = "checkBoxTextFieldLimitOf";
            this.checkBoxTextFieldLimitOf.CheckedChanged += new System.EventHandler(this.checkBoxTextFieldLimitOf_CheckedChanged);
            // 
            // textBoxTextFieldLimitOf
            // 
            this.textBoxTextFieldLimitOf.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxTextFieldLimitOf.Name = "textBoxTextFieldLimitOf";
            this.textBoxTextFieldLimitOf.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxTextFieldLimitOf_KeyDown);
            this.textBoxTextFieldLimitOf.TextChanged += new System.EventHandler(this.textBoxTextFieldLimitOf_TextChanged);
            this.textBoxTextFieldLimitOf.Leave += new System.EventHandler(this.textBoxTextFieldLimitOf_Leave);
            // 
            // labelLimitOfCharacters
            // 
            this.labelLimitOfCharacters.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelLimitOfCharacters.AutoSize = true;
            this.labelLimitOfCharacters.Name = "labelLimitOfCharacters";
            // 
            // checkBoxTextFieldPassword
            // 
            this.checkBoxTextFieldPassword.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxTextFieldPassword.AutoSize = true;
            this.checkBoxTextFieldPassword.Name = "checkBoxTextFieldPassword";
            this.checkBoxTextFieldPassword.CheckedChanged += new System.EventHandler(this.checkBoxTextFieldPassword_CheckedChanged);
            // 
            // checkBoxTextFieldUsedForFileSelection
            // 
            this.checkBoxTextFieldUsedForFileSelection.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxTextFieldUsedForFileSelection.AutoSize = true;
            this.checkBoxTextFieldUsedForFileSelection.Name = "checkBoxTextFieldUsedForFileSelection";
            this.checkBoxTextFieldUsedForFileSelection.CheckedChanged += new System.EventHandler(this.checkBoxTextFieldUsedForFileSelection_CheckedChanged);
            // 
            // checkBoxTextFieldCheckSpelling
            // 
            this.checkBoxTextFieldCheckSpelling.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxTextFieldCheckSpelling.AutoSize = true;
            this.checkBoxTextFieldCheckSpelling.Name = "checkBoxTextFieldCheckSpelling";
            this.checkBoxTextFieldCheckSpelling.CheckedChanged += new System.EventHandler(this.checkBoxTextFieldCheckSpelling_CheckedChanged);
            // 
            // checkBoxtextFieldComb
            // 
            this.checkBoxtextFieldComb.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxtextFieldComb.AutoSize = true;
            this.checkBoxtextFieldComb.Name = "checkBoxtextFieldComb";
            this.checkBoxtextFieldComb.CheckedChanged += new System.EventHandler(this.checkBoxtextFieldComb_CheckedChanged);
            // 
            // textBoxTextFieldCombOf
            // 
            this.textBoxTextFieldCombOf.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxTextFieldCombOf.Name = "textBoxTextFieldCombOf";
            this.textBoxTextFieldCombOf.TextChanged += new System.EventHandler(this.textBoxTextFieldCombOf_TextChanged);
            this.textBoxTextFieldCombOf.Leave += new System.EventHandler(this.textBoxTextFieldCombOf_Leave);
            this.textBoxTextFieldCombOf.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxTextFieldCombOf_KeyDown);
            // 
            // labelCombOfCharacters
            // 
            this.labelCombOfCharacters.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelCombOfCharacters.AutoSize = true;
            this.labelCombOfCharacters.Name = "labelCombOfCharacters";
            // 
            // labelLayout
            // 
            this.labelLayout.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelLayout.AutoSize = true;
            this.labelLayout.Name = "labelLayout";
            // 
            // comboBoxLayout
            // 
            this.comboBoxLayout.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.comboBoxLayout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLayout.Name = "comboBoxLayout";
            this.comboBoxLayout.SelectedIndexChanged += new System.EventHandler(this.comboBoxLayout_SelectedIndexChanged);
            // 
            // labelBehaviour
            // 
            this.labelBehaviour.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelBehaviour.AutoSize = true;
            this.labelBehaviour.Name = "labelBehaviour";
            // 
            // comboBoxBehaviour
            // 
            this.comboBoxBehaviour.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.comboBoxBehaviour.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBehaviour.Name = "comboBoxBehaviour";
            this.comboBoxBehaviour.SelectedIndexChanged += new System.EventHandler(this.comboBoxBehavior_SelectedIndexChanged);
            // 
            // labelState
            // 
            this.labelState.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelState.AutoSize = true;
            this.labelState.Name = "labelState";
            // 
            // comboBoxState
            // 
            this.comboBoxState.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.comboBoxState.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxState.Name = "comboBoxState";
            // 
            // labelButton
            // 
            this.labelButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelButton.AutoSize = true;
            this.labelButton.Name = "labelButton";
            // 
            // textBoxLabelButton
            // 
            this.textBoxLabelButton.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxLabelButton.Name = "textBoxLabelButton";
            this.textBoxLabelButton.Leave += new System.EventHandler(this.textBoxLabelButton_Leave);
            this.textBoxLabelButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxLabelButton_KeyDown);
            // 
            // labelIcon
            // 
            this.labelIcon.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelIcon.AutoSize = true;
            this.labelIcon.Name = "labelIcon";
            // 
            // buttonSelectIcon
            // 
            this.buttonSelectIcon.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.buttonSelectIcon.Name = "buttonSelectIcon";
            // 
            // buttonClearIcon
            // 
            this.buttonClearIcon.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.buttonClearIcon.Name = "buttonClearIcon";
            // 
            // labelWhenToScale
            // 
            this.labelWhenToScale.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelWhenToScale.AutoSize = true;
            this.labelWhenToScale.Name = "labelWhenToScale";
            // 
            // comboBoxWhenToScale
            // 
            this.comboBoxWhenToScale.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.comboBoxWhenToScale.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxWhenToScale.Name = "comboBoxWhenToScale";
            // 
            // labelScale
            // 
            this.labelScale.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelScale.AutoSize = true;
            this.labelScale.Name = "labelScale";
            // 
            // comboBoxScale
            // 
            this.comboBoxScale.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.comboBoxScale.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxScale.Name = "comboBoxScale";
            // 
            // labelProportionLeft
            // 
            this.labelProportionLeft.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelProportionLeft.AutoSize = true;
            this.labelProportionLeft.Name = "labelProportionLeft";
            // 
            // labelProportionFractionLeft
            // 
            this.labelProportionFractionLeft.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelProportionFractionLeft.AutoSize = true;
            this.labelProportionFractionLeft.Name = "labelProportionFractionLeft";
            // 
            // labelProportionBottom
            // 
            this.labelProportionBottom.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelProportionBottom.AutoSize = true;
            this.labelProportionBottom.Name = "labelProportionBottom";
            // 
            // labelProportionFractionBottom
            // 
            this.labelProportionFractionBottom.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelProportionFractionBottom.AutoSize = true;
            this.labelProportionFractionBottom.Name = "labelProportionFractionBottom";
            // 
            // labelRadioButtonStyle
            // 
            this.labelRadioButtonStyle.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelRadioButtonStyle.AutoSize = true;
            this.labelRadioButtonStyle.Name = "labelRadioButtonStyle";
            // 
            // comboBoxRadioButtonStyle
            // 
            this.comboBoxRadioButtonStyle.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.comboBoxRadioButtonStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRadioButtonStyle.Name = "comboBoxRadioButtonStyle";
            this.comboBoxRadioButtonStyle.SelectedIndexChanged += new System.EventHandler(this.comboBoxRadioButtonStyle_SelectedIndexChanged);
            // 
            // labelRadioButtonChoice
            // 
            this.labelRadioButtonChoice.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelRadioButtonChoice.AutoSize = true;
            this.labelRadioButtonChoice.Name = "labelRadioButtonChoice";
            // 
            // textBoxRadioButtonChoice
            // 
            this.textBoxRadioButtonChoice.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxRadioButtonChoice.Name = "textBoxRadioButtonChoice";
            this.textBoxRadioButtonChoice.Leave += new System.EventHandler(this.textBoxRadioButtonChoice_Leave);
            this.textBoxRadioButtonChoice.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxRadioButtonChoice_KeyDown);
            // 
            // checkBoxRadioButtonCheckedByDefault
            // 
            this.checkBoxRadioButtonCheckedByDefault.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxRadioButtonCheckedByDefault.AutoSize = true;
            this.checkBoxRadioButtonCheckedByDefault.Name = "checkBoxRadioButtonCheckedByDefault";
            this.checkBoxRadioButtonCheckedByDefault.MouseClick += new System.Windows.Forms.MouseEventHandler(this.checkBoxRadioButtonCheckedByDefault_MouseClick);
            this.checkBoxRadioButtonCheckedByDefault.CheckedChanged += new System.EventHandler(this.checkBoxRadioButtonCheckedByDefault_CheckedChanged);
            // 
            // checkBoxRadioButtonInUnison
            // 
            this.checkBoxRadioButtonInUnison.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxRadioButtonInUnison.AutoSize = true;
            this.checkBoxRadioButtonInUnison.Name = "checkBoxRadioButtonInUnison";
            this.checkBoxRadioButtonInUnison.MouseClick += new System.Windows.Forms.MouseEventHandler(this.checkBoxRadioButtonInUnison_MouseClick);
            this.checkBoxRadioButtonInUnison.CheckedChanged += new System.EventHandler(this.checkBoxRadioButtonInUnison_CheckedChanged);
            // 
            // labelCheckBoxStyle
            // 
            this.labelCheckBoxStyle.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelCheckBoxStyle.AutoSize = true;
            this.labelCheckBoxStyle.Name = "labelCheckBoxStyle";
            // 
            // comboBoxCheckBoxStyle
            // 
            this.comboBoxCheckBoxStyle.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.comboBoxCheckBoxStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCheckBoxStyle.Name = "comboBoxCheckBoxStyle";
            this.comboBoxCheckBoxStyle.SelectedIndexChanged += new System.EventHandler(this.comboBoxCheckBoxStyle_SelectedIndexChanged);
            // 
            // labelCheckBoxExportValue
            // 
            this.labelCheckBoxExportValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelCheckBoxExportValue.AutoSize = true;
            this.labelCheckBoxExportValue.Name = "labelCheckBoxExportValue";
            // 
            // textBoxCheckBoxExportValue
            // 
            this.textBoxCheckBoxExportValue.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxCheckBoxExportValue.Name = "textBoxCheckBoxExportValue";
            this.textBoxCheckBoxExportValue.Leave += new System.EventHandler(this.textBoxCheckBoxExportValue_Leave);
            this.textBoxCheckBoxExportValue.TextChanged += new System.EventHandler(this.textBoxCheckBoxExportValue_TextChanged);
            // 
            // checkBoxCheckBoxCheckedByDefault
            // 
            this.checkBoxCheckBoxCheckedByDefault.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxCheckBoxCheckedByDefault.AutoSize = true;
            this.checkBoxCheckBoxCheckedByDefault.Name = "checkBoxCheckBoxCheckedByDefault";
            this.checkBoxCheckBoxCheckedByDefault.CheckedChanged += new System.EventHandler(this.checkBoxCheckBoxCheckedByDefault_CheckedChanged);
            // 
            // labelComboBoxItem
            // 
            this.labelComboBoxItem.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelComboBoxItem.AutoSize = true;
            this.labelComboBoxItem.Name = "labelComboBoxItem";
            // 
            // buttonComboBoxAddItem
            // 
            this.buttonComboBoxAddItem.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.buttonComboBoxAddItem.Name = "buttonComboBoxAddItem";
            // 
            // labelComboBoxExportValue
            // 
            this.labelComboBoxExportValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelComboBoxExportValue.AutoSize = true;
            this.labelComboBoxExportValue.Name = "labelComboBoxExportValue";
            // 
            // labelComboBoxItemList
            // 
            this.labelComboBoxItemList.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelComboBoxItemList.AutoSize = true;
            this.labelComboBoxItemList.Name = "labelComboBoxItemList";
            // 
            // checkBoxComboBoxSortItems
            // 
            this.checkBoxComboBoxSortItems.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxComboBoxSortItems.AutoSize = true;
            this.checkBoxComboBoxSortItems.Name = "checkBoxComboBoxSortItems";
            // 
            // checkBoxComboBoxAllowCustomText
            // 
            this.checkBoxComboBoxAllowCustomText.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxComboBoxAllowCustomText.AutoSize = true;
            this.checkBoxComboBoxAllowCustomText.Name = "checkBoxComboBoxAllowCustomText";
            // 
            // checkBoxComboBoxCheckSpelling
            // 
            this.checkBoxComboBoxCheckSpelling.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxComboBoxCheckSpelling.AutoSize = true;
            this.checkBoxComboBoxCheckSpelling.Name = "checkBoxComboBoxCheckSpelling";
            // 
            // checkBoxComboBoxCommitImediatelly
            // 
            this.checkBoxComboBoxCommitImediatelly.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxComboBoxCommitImediatelly.AutoSize = true;
            this.checkBoxComboBoxCommitImediatelly.Name = "checkBoxComboBoxCommitImediatelly";
            // 
            // labelListBoxItem
            // 
            this.labelListBoxItem.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelListBoxItem.AutoSize = true;
            this.labelListBoxItem.Name = "labelListBoxItem";
            // 
            // textBoxListBoxItem
            // 
            this.textBoxListBoxItem.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxListBoxItem.Name = "textBoxListBoxItem";
            // 
            // buttonListBoxAddItem
            // 
            this.buttonListBoxAddItem.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.buttonListBoxAddItem.Name = "buttonListBoxAddItem";
            // 
            // labelListBoxExportValue
            // 
            this.labelListBoxExportValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelListBoxExportValue.AutoSize = true;
            this.labelListBoxExportValue.Name = "labelListBoxExportValue";
            // 
            // textBoxListBoxExportValue
            // 
            this.textBoxListBoxExportValue.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxListBoxExportValue.Name = "textBoxListBoxExportValue";
            // 
            // labelListBoxItemList
            // 
            this.labelListBoxItemList.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelListBoxItemList.AutoSize = true;
            this.labelListBoxItemList.Name = "labelListBoxItemList";
            // 
            // checkBoxListBoxSortItems
            // 
            this.checkBoxListBoxSortItems.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxListBoxSortItems.AutoSize = true;
            this.checkBoxListBoxSortItems.Name = "checkBoxListBoxSortItems";
            // 
            // checkBoxListBoxMultipleSelection
            // 
            this.checkBoxListBoxMultipleSelection.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxListBoxMultipleSelection.AutoSize = true;
            this.checkBoxListBoxMultipleSelection.Name = "checkBoxListBoxMultipleSelection";
            // 
            // checkBoxListBoxCommitImediatelly
            // 
            this.checkBoxListBoxCommitImediatelly.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxListBoxCommitImediatelly.AutoSize = true;
            this.checkBoxListBoxCommitImediatelly.Name = "checkBoxListBoxCommitImediatelly";
            this.checkBoxListBoxCommitImediatelly.CheckedChanged += new System.EventHandler(this.checkBoxListBoxCommitImediatelly_CheckedChanged);
            // 
            // labelListBoxSelectionChangeMsg
            // 
            this.labelListBoxSelectionChangeMsg.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelListBoxSelectionChangeMsg.AutoSize = true;
            this.labelListBoxSelectionChangeMsg.Name = "labelListBoxSelectionChangeMsg";
            // 
            // radioButtonListBoxDoNothing
            // 
            this.radioButtonListBoxDoNothing.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.radioButtonListBoxDoNothing.AutoSize = true;
            this.radioButtonListBoxDoNothing.Name = "radioButtonListBoxDoNothing";
            this.radioButtonListBoxDoNothing.CheckedChanged += new System.EventHandler(this.radioButtonListBoxDoNothing_CheckedChanged);
            // 
            // radioButtonListBoxExecuteScript
            // 
            this.radioButtonListBoxExecuteScript.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.radioButtonListBoxExecuteScript.AutoSize = true;
            this.radioButtonListBoxExecuteScript.Name = "radioButtonListBoxExecuteScript";
            // 
            // buttonListBoxEditScript
            // 
            this.buttonListBoxEditScript.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.buttonListBoxEditScript.Name = "buttonListBoxEditScript";
            this.buttonListBoxEditScript.Click += new System.EventHandler(this.buttonListBoxEditScript_Click);
            // 
            // textBoxListBoxExecuteScript
            // 
            this.textBoxListBoxExecuteScript.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxListBoxExecuteScript.Name = "textBoxListBoxExecuteScript";
            // 
            // labelFormatCategory
            // 
            this.labelFormatCategory.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelFormatCategory.AutoSize = true;
            this.labelFormatCategory.Name = "labelFormatCategory";
            // 
            // comboBoxFormatCategory
            // 
            this.comboBoxFormatCategory.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.comboBoxFormatCategory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFormatCategory.Name = "comboBoxFormatCategory";
            this.comboBoxFormatCategory.SelectedIndexChanged += new System.EventHandler(this.comboBoxFormatCategory_SelectedIndexChanged);
            // 
            // radioButtonValidationNotValidated
            // 
            this.radioButtonValidationNotValidated.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.radioButtonValidationNotValidated.AutoSize = true;
            this.radioButtonValidationNotValidated.Name = "radioButtonValidationNotValidated";
            this.radioButtonValidationNotValidated.CheckedChanged += new System.EventHandler(this.radioButtonValidationNotValidated_CheckedChanged);
            // 
            // radioButtonValidationRange
            // 
            this.radioButtonValidationRange.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.radioButtonValidationRange.AutoSize = true;
            this.radioButtonValidationRange.Name = "radioButtonValidationRange";
            this.radioButtonValidationRange.MouseClick += new System.Windows.Forms.MouseEventHandler(this.radioButtonValidationRange_MouseClick);
            this.radioButtonValidationRange.CheckedChanged += new System.EventHandler(this.radioButtonValidationRange_CheckedChanged);
            // 
            // labelValidationFrom
            // 
            this.labelValidationFrom.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelValidationFrom.AutoSize = true;
            this.labelValidationFrom.Name = "labelValidationFrom";
            // 
            // textBoxValidationFrom
            // 
            this.textBoxValidationFrom.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxValidationFrom.Name = "textBoxValidationFrom";
            this.textBoxValidationFrom.Leave += new System.EventHandler(this.textBoxValidationFrom_Leave);
            // 
            // labelValidation
            // 
            this.labelValidation.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelValidation.AutoSize = true;
            this.labelValidation.Name = "labelValidation";
            // 
            // textBoxValidationTo
            // 
            this.textBoxValidationTo.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxValidationTo.Name = "textBoxValidationTo";
            this.textBoxValidationTo.Leave += new System.EventHandler(this.textBoxValidationTo_Leave);
            // 
            // radioButtonValidationCustomScript
            // 
            this.radioButtonValidationCustomScript.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.radioButtonValidationCustomScript.AutoSize = true;
            this.radioButtonValidationCustomScript.Name = "radioButtonValidationCustomScript";
            this.radioButtonValidationCustomScript.CheckedChanged += new System.EventHandler(this.radioButtonValidationCustomScript_CheckedChanged);
            // 
            // buttonValidationEditCustomScript
            // 
            this.buttonValidationEditCustomScript.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.buttonValidationEditCustomScript.Name = "buttonValidationEditCustomScript";
            this.buttonValidationEditCustomScript.Click += new System.EventHandler(this.buttonValidationEditCustomScript_Click);
            // 
            // textBoxValidationCustom
            // 
            this.textBoxValidationCustom.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxValidationCustom.Name = "textBoxValidationCustom";
            // 
            // comboBoxFieldCalculate
            // 
            this.comboBoxFieldCalculate.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.comboBoxFieldCalculate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFieldCalculate.Name = "comboBoxFieldCalculate";
            this.comboBoxFieldCalculate.SelectedIndexChanged += new System.EventHandler(this.comboBoxFieldCalculate_SelectedIndexChanged);
            // 
            // labelSelectTrigger
            // 
            this.labelSelectTrigger.Location = new System.Drawing.Point(6, 26);
            this.labelSelectTrigger.Size = new System.Drawing.Size(80, 20);
            this.labelSelectTrigger.Name = "labelSelectTrigger";
            // 
            // comboBoxTrigger
            // 
            this.comboBoxTrigger.Location = new System.Drawing.Point(90, 24);
            this.comboBoxTrigger.Size = new System.Drawing.Size(130, 21);
            this.comboBoxTrigger.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTrigger.Name = "comboBoxTrigger";
            // 
            // buttonAddWidgetAction
            // 
            this.buttonAddWidgetAction.Location = new System.Drawing.Point(90, 52);
            this.buttonAddWidgetAction.Size = new System.Drawing.Size(130, 23);
            this.buttonAddWidgetAction.Name = "buttonAddWidgetAction";
            this.buttonAddWidgetAction.Click += new System.EventHandler(this.buttonAddWidgetAction_Click);
            // 
            // buttonActionUp
            // 
            this.buttonActionUp.Location = new System.Drawing.Point(6, 84);
            this.buttonActionUp.Size = new System.Drawing.Size(24, 24);
            this.buttonActionUp.Name = "buttonActionUp";
            this.buttonActionUp.Click += new System.EventHandler(this.buttonActionUp_Click);
            // 
            // buttonActionDown
            // 
            this.buttonActionDown.Location = new System.Drawing.Point(6, 114);
            this.buttonActionDown.Size = new System.Drawing.Size(24, 24);
            this.buttonActionDown.Name = "buttonActionDown";
            this.buttonActionDown.Click += new System.EventHandler(this.buttonActionDown_Click);
            // 
            // buttonActionEdit
            // 
            this.buttonActionEdit.Location = new System.Drawing.Point(6, 144);
            this.buttonActionEdit.Size = new System.Drawing.Size(24, 24);
            this.buttonActionEdit.Name = "buttonActionEdit";
            this.buttonActionEdit.Click += new System.EventHandler(this.buttonActionEdit_Click);
            // 
            // buttonActionDelete
            // 
            this.buttonActionDelete.Location = new System.Drawing.Point(6, 174);
            this.buttonActionDelete.Size = new System.Drawing.Size(24, 24);
            this.buttonActionDelete.Name = "buttonActionDelete";
            this.buttonActionDelete.Click += new System.EventHandler(this.buttonActionDelete_Click);
            // 
            // treeViewActions
            // 
            this.treeViewActions.Location = new System.Drawing.Point(40, 84);
            this.treeViewActions.Size = new System.Drawing.Size(190, 114);
            this.treeViewActions.Name = "treeViewActions";
            this.treeViewActions.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewActions_AfterSelect);
            this.treeViewActions.DoubleClick += new System.EventHandler(this.treeViewActions_DoubleClick);
            this.treeViewActions.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeViewActions_BeforeCollapse);
            // 
            // labelTextFieldDecimalPlaces
            // 
            this.labelTextFieldDecimalPlaces.Location = new System.Drawing.Point(6, 20);
            this.labelTextFieldDecimalPlaces.Size = new System.Drawing.Size(110, 20);
            this.labelTextFieldDecimalPlaces.Name = "labelTextFieldDecimalPlaces";
            // 
            // comboBoxTextFieldDecimalPlaces
            // 
            this.comboBoxTextFieldDecimalPlaces.Location = new System.Drawing.Point(120, 18);
            this.comboBoxTextFieldDecimalPlaces.Size = new System.Drawing.Size(100, 21);
            this.comboBoxTextFieldDecimalPlaces.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTextFieldDecimalPlaces.Name = "comboBoxTextFieldDecimalPlaces";
            this.comboBoxTextFieldDecimalPlaces.SelectedIndexChanged += new System.EventHandler(this.comboBoxTextFieldDecimalPlaces_SelectedIndexChanged);
            // 
            // labelSeparatorStyle
            // 
            this.labelSeparatorStyle.Location = new System.Drawing.Point(6, 46);
            this.labelSeparatorStyle.Size = new System.Drawing.Size(110, 20);
            this.labelSeparatorStyle.Name = "labelSeparatorStyle";
            // 
            // comboBoxTextFieldSeparatorStyle
            // 
            this.comboBoxTextFieldSeparatorStyle.Location = new System.Drawing.Point(120, 44);
            this.comboBoxTextFieldSeparatorStyle.Size = new System.Drawing.Size(100, 21);
            this.comboBoxTextFieldSeparatorStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTextFieldSeparatorStyle.Name = "comboBoxTextFieldSeparatorStyle";
            this.comboBoxTextFieldSeparatorStyle.SelectedIndexChanged += new System.EventHandler(this.comboBoxTextFieldSeparatorStyle_SelectedIndexChanged);
            // 
            // labelCurrencySymbol
            // 
            this.labelCurrencySymbol.Location = new System.Drawing.Point(6, 72);
            this.labelCurrencySymbol.Size = new System.Drawing.Size(110, 20);
            this.labelCurrencySymbol.Name = "labelCurrencySymbol";
            // 
            // comboBoxTextFieldCurrencySymbol
            // 
            this.comboBoxTextFieldCurrencySymbol.Location = new System.Drawing.Point(120, 70);
            this.comboBoxTextFieldCurrencySymbol.Size = new System.Drawing.Size(100, 21);
            this.comboBoxTextFieldCurrencySymbol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTextFieldCurrencySymbol.Name = "comboBoxTextFieldCurrencySymbol";
            this.comboBoxTextFieldCurrencySymbol.SelectedIndexChanged += new System.EventHandler(this.comboBoxTextFieldCurrencySymbol_SelectedIndexChanged);
            // 
            // labelSymbolLocation
            // 
            this.labelSymbolLocation.Location = new System.Drawing.Point(6, 98);
            this.labelSymbolLocation.Size = new System.Drawing.Size(110, 20);
            this.labelSymbolLocation.Name = "labelSymbolLocation";
            // 
            // comboBoxTextFieldSymbolLocation
            // 
            this.comboBoxTextFieldSymbolLocation.Location = new System.Drawing.Point(120, 96);
            this.comboBoxTextFieldSymbolLocation.Size = new System.Drawing.Size(100, 21);
            this.comboBoxTextFieldSymbolLocation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTextFieldSymbolLocation.Name = "comboBoxTextFieldSymbolLocation";
            this.comboBoxTextFieldSymbolLocation.SelectedIndexChanged += new System.EventHandler(this.comboBoxTextFieldSymbolLocation_SelectedIndexChanged);
            // 
            // labelNegativeNumberStyle
            // 
            this.labelNegativeNumberStyle.Location = new System.Drawing.Point(6, 124);
            this.labelNegativeNumberStyle.Size = new System.Drawing.Size(110, 20);
            this.labelNegativeNumberStyle.Name = "labelNegativeNumberStyle";
            // 
            // checkBoxTextFieldShowParentheses
            // 
            this.checkBoxTextFieldShowParentheses.Location = new System.Drawing.Point(120, 122);
            this.checkBoxTextFieldShowParentheses.Size = new System.Drawing.Size(100, 20);
            this.checkBoxTextFieldShowParentheses.Name = "checkBoxTextFieldShowParentheses";
            this.checkBoxTextFieldShowParentheses.CheckedChanged += new System.EventHandler(this.checkBoxTextFieldShowParentheses_CheckedChanged);
            // 
            // checkBoxTextFieldUseRedText
            // 
            this.checkBoxTextFieldUseRedText.Location = new System.Drawing.Point(120, 146);
            this.checkBoxTextFieldUseRedText.Size = new System.Drawing.Size(100, 20);
            this.checkBoxTextFieldUseRedText.Name = "checkBoxTextFieldUseRedText";
            this.checkBoxTextFieldUseRedText.CheckedChanged += new System.EventHandler(this.checkBoxTextFieldUseRedText_CheckedChanged);
            // 
            // labelTextFieldPercentageDecimalPlaces
            // 
            this.labelTextFieldPercentageDecimalPlaces.Location = new System.Drawing.Point(6, 20);
            this.labelTextFieldPercentageDecimalPlaces.Size = new System.Drawing.Size(110, 20);
            this.labelTextFieldPercentageDecimalPlaces.Name = "labelTextFieldPercentageDecimalPlaces";
            // 
            // comboBoxTextFieldPercentageDecimalPlaces
            // 
            this.comboBoxTextFieldPercentageDecimalPlaces.Location = new System.Drawing.Point(120, 18);
            this.comboBoxTextFieldPercentageDecimalPlaces.Size = new System.Drawing.Size(100, 21);
            this.comboBoxTextFieldPercentageDecimalPlaces.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTextFieldPercentageDecimalPlaces.Name = "comboBoxTextFieldPercentageDecimalPlaces";
            // 
            // labelPercentageSeparatorStyle
            // 
            this.labelPercentageSeparatorStyle.Location = new System.Drawing.Point(6, 46);
            this.labelPercentageSeparatorStyle.Size = new System.Drawing.Size(110, 20);
            this.labelPercentageSeparatorStyle.Name = "labelPercentageSeparatorStyle";
            // 
            // comboBoxTextFieldPercentageSeparatorStyle
            // 
            this.comboBoxTextFieldPercentageSeparatorStyle.Location = new System.Drawing.Point(120, 44);
            this.comboBoxTextFieldPercentageSeparatorStyle.Size = new System.Drawing.Size(100, 21);
            this.comboBoxTextFieldPercentageSeparatorStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTextFieldPercentageSeparatorStyle.Name = "comboBoxTextFieldPercentageSeparatorStyle";
            // 
            // listBoxDateFormats
            // 
            this.listBoxDateFormats.Location = new System.Drawing.Point(6, 20);
            this.listBoxDateFormats.Size = new System.Drawing.Size(214, 95);
            this.listBoxDateFormats.Name = "listBoxDateFormats";
            // 
            // textBoxDateFormatCustom
            // 
            this.textBoxDateFormatCustom.Location = new System.Drawing.Point(6, 120);
            this.textBoxDateFormatCustom.Size = new System.Drawing.Size(214, 20);
            this.textBoxDateFormatCustom.Name = "textBoxDateFormatCustom";
            // 
            // listBoxTimeFormats
            // 
            this.listBoxTimeFormats.Location = new System.Drawing.Point(6, 20);
            this.listBoxTimeFormats.Size = new System.Drawing.Size(214, 95);
            this.listBoxTimeFormats.Name = "listBoxTimeFormats";
            // 
            // textBoxTimeFormatCustom
            // 
            this.textBoxTimeFormatCustom.Location = new System.Drawing.Point(6, 120);
            this.textBoxTimeFormatCustom.Size = new System.Drawing.Size(214, 20);
            this.textBoxTimeFormatCustom.Name = "textBoxTimeFormatCustom";
            // 
            // listBoxSpecialFormats
            // 
            this.listBoxSpecialFormats.Location = new System.Drawing.Point(6, 20);
            this.listBoxSpecialFormats.Size = new System.Drawing.Size(214, 95);
            this.listBoxSpecialFormats.Name = "listBoxSpecialFormats";
            // 
            // textBoxSpecialFormatCustom
            // 
            this.textBoxSpecialFormatCustom.Location = new System.Drawing.Point(6, 120);
            this.textBoxSpecialFormatCustom.Size = new System.Drawing.Size(214, 20);
            this.textBoxSpecialFormatCustom.Name = "textBoxSpecialFormatCustom";
            // 
            // labelCustomFormatScript
            // 
            this.labelCustomFormatScript.Location = new System.Drawing.Point(6, 20);
            this.labelCustomFormatScript.Size = new System.Drawing.Size(130, 20);
            this.labelCustomFormatScript.Name = "labelCustomFormatScript";
            // 
            // buttonCustomFormatEdit
            // 
            this.buttonCustomFormatEdit.Location = new System.Drawing.Point(140, 18);
            this.buttonCustomFormatEdit.Size = new System.Drawing.Size(75, 23);
            this.buttonCustomFormatEdit.Name = "buttonCustomFormatEdit";
            // 
            // textBoxCustomFormat
            // 
            this.textBoxCustomFormat.Location = new System.Drawing.Point(6, 44);
            this.textBoxCustomFormat.Size = new System.Drawing.Size(214, 20);
            this.textBoxCustomFormat.Name = "textBoxCustomFormat";
            // 
            // labelCustomKeystrokeScript
            // 
            this.labelCustomKeystrokeScript.Location = new System.Drawing.Point(6, 70);
            this.labelCustomKeystrokeScript.Size = new System.Drawing.Size(130, 20);
            this.labelCustomKeystrokeScript.Name = "labelCustomKeystrokeScript";
            // 
            // buttonKeyStrokeFormatEdit
            // 
            this.buttonKeyStrokeFormatEdit.Location = new System.Drawing.Point(140, 68);
            this.buttonKeyStrokeFormatEdit.Size = new System.Drawing.Size(75, 23);
            this.buttonKeyStrokeFormatEdit.Name = "buttonKeyStrokeFormatEdit";
            // 
            // textBoxCustomKeyStrokeFormat
            // 
            this.textBoxCustomKeyStrokeFormat.Location = new System.Drawing.Point(6, 94);
            this.textBoxCustomKeyStrokeFormat.Size = new System.Drawing.Size(214, 20);
            this.textBoxCustomKeyStrokeFormat.Name = "textBoxCustomKeyStrokeFormat";
            // 
            // buttonEditSimplifiedFieldNotation
            // 
            this.buttonEditSimplifiedFieldNotation.Location = new System.Drawing.Point(145, 18);
            this.buttonEditSimplifiedFieldNotation.Size = new System.Drawing.Size(75, 23);
            this.buttonEditSimplifiedFieldNotation.Name = "buttonEditSimplifiedFieldNotation";
            this.buttonEditSimplifiedFieldNotation.Click += new System.EventHandler(this.buttonEditSimplifiedFieldNotation_Click);
            // 
            // textBoxCalculationSimplified
            // 
            this.textBoxCalculationSimplified.Location = new System.Drawing.Point(6, 46);
            this.textBoxCalculationSimplified.Size = new System.Drawing.Size(214, 20);
            this.textBoxCalculationSimplified.Name = "textBoxCalculationSimplified";
            // 
            // buttonCustomCalculationField
            // 
            this.buttonCustomCalculationField.Location = new System.Drawing.Point(145, 18);
            this.buttonCustomCalculationField.Size = new System.Drawing.Size(75, 23);
            this.buttonCustomCalculationField.Name = "buttonCustomCalculationField";
            this.buttonCustomCalculationField.Click += new System.EventHandler(this.buttonCustomCalculationField_Click);
            // 
            // textBoxCalculationCustomScript
            // 
            this.textBoxCalculationCustomScript.Location = new System.Drawing.Point(6, 46);
            this.textBoxCalculationCustomScript.Size = new System.Drawing.Size(214, 20);
            this.textBoxCalculationCustomScript.Name = "textBoxCalculationCustomScript";
            // 
            // comboBoxCalculationOperations
            // 
            this.comboBoxCalculationOperations.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.comboBoxCalculationOperations.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCalculationOperations.Name = "comboBoxCalculationOperations";
            this.comboBoxCalculationOperations.SelectedIndexChanged += new System.EventHandler(this.comboBoxCalculationOperations_SelectedIndexChanged);
            // 
            // labelOfTheFollowingFields
            // 
            this.labelOfTheFollowingFields.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.labelOfTheFollowingFields.AutoSize = true;
            this.labelOfTheFollowingFields.Name = "labelOfTheFollowingFields";
            // 
            // textBoxCalculationFieldNames
            // 
            this.textBoxCalculationFieldNames.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxCalculationFieldNames.Name = "textBoxCalculationFieldNames";
            // 
            // buttonCalculationPickFields
            // 
            this.buttonCalculationPickFields.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.buttonCalculationPickFields.Name = "buttonCalculationPickFields";
            this.buttonCalculationPickFields.Click += new System.EventHandler(this.buttonCalculationPickFields_Click);
            // 
            // lblCalculationWarning
            // 
            this.lblCalculationWarning.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblCalculationWarning.AutoSize = true;
            this.lblCalculationWarning.Name = "lblCalculationWarning";
            // 
            // buttonComboBoxMoveItemUp
            // 
            this.buttonComboBoxMoveItemUp.Location = new System.Drawing.Point(6, 0);
            this.buttonComboBoxMoveItemUp.Size = new System.Drawing.Size(24, 24);
            this.buttonComboBoxMoveItemUp.Name = "buttonComboBoxMoveItemUp";
            // 
            // buttonComboBoxMoveItemDown
            // 
            this.buttonComboBoxMoveItemDown.Location = new System.Drawing.Point(6, 30);
            this.buttonComboBoxMoveItemDown.Size = new System.Drawing.Size(24, 24);
            this.buttonComboBoxMoveItemDown.Name = "buttonComboBoxMoveItemDown";
            // 
            // buttonComboBoxDeleteItem
            // 
            this.buttonComboBoxDeleteItem.Location = new System.Drawing.Point(6, 60);
            this.buttonComboBoxDeleteItem.Size = new System.Drawing.Size(24, 24);
            this.buttonComboBoxDeleteItem.Name = "buttonComboBoxDeleteItem";
            // 
            // listBoxComboBoxItemList
            // 
            this.listBoxComboBoxItemList.Location = new System.Drawing.Point(40, 0);
            this.listBoxComboBoxItemList.Size = new System.Drawing.Size(180, 96);
            this.listBoxComboBoxItemList.Name = "listBoxComboBoxItemList";
            // 
            // buttonListBoxMoveItemUp
            // 
            this.buttonListBoxMoveItemUp.Location = new System.Drawing.Point(6, 0);
            this.buttonListBoxMoveItemUp.Size = new System.Drawing.Size(24, 24);
            this.buttonListBoxMoveItemUp.Name = "buttonListBoxMoveItemUp";
            // 
            // buttonListBoxMoveItemDown
            // 
            this.buttonListBoxMoveItemDown.Location = new System.Drawing.Point(6, 30);
            this.buttonListBoxMoveItemDown.Size = new System.Drawing.Size(24, 24);
            this.buttonListBoxMoveItemDown.Name = "buttonListBoxMoveItemDown";
            // 
            // buttonListBoxDeleteItem
            // 
            this.buttonListBoxDeleteItem.Location = new System.Drawing.Point(6, 60);
            this.buttonListBoxDeleteItem.Size = new System.Drawing.Size(24, 24);
            this.buttonListBoxDeleteItem.Name = "buttonListBoxDeleteItem";
            // 
            // listBoxItemList
            // 
            this.listBoxItemList.Location = new System.Drawing.Point(40, 0);
            this.listBoxItemList.Size = new System.Drawing.Size(180, 96);
            this.listBoxItemList.Name = "listBoxItemList";
            // 
            // labelName
            // 
            this.labelName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelName.AutoSize = true;
            this.labelName.Name = "labelName";
            // 
            // textBoxName
            // 
            this.textBoxName.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxName.Name = "textBoxName";
            // 
            // labelTooltip
            // 
            this.labelTooltip.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelTooltip.AutoSize = true;
            this.labelTooltip.Name = "labelTooltip";
            // 
            // textBoxTooltip
            // 
            this.textBoxTooltip.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxTooltip.Name = "textBoxTooltip";
            // 
            // labelField
            // 
            this.labelField.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelField.AutoSize = true;
            this.labelField.Name = "labelField";
            // 
            // comboBoxField
            // 
            this.comboBoxField.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.comboBoxField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxField.Name = "comboBoxField";
            // 
            // labelOrientation
            // 
            this.labelOrientation.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelOrientation.AutoSize = true;
            this.labelOrientation.Name = "labelOrientation";
            // 
            // checkBoxReadonly
            // 
            this.checkBoxReadonly.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxReadonly.AutoSize = true;
            this.checkBoxReadonly.Name = "checkBoxReadonly";
            // 
            // checkBoxRequired
            // 
            this.checkBoxRequired.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxRequired.AutoSize = true;
            this.checkBoxRequired.Name = "checkBoxRequired";
            // 
            // bbLabelColor
            // 
            this.bbLabelColor.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.bbLabelColor.AutoSize = true;
            this.bbLabelColor.Name = "bbLabelColor";
            // 
            // annotationColorButton1
            // 
            this.annotationColorButton1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.annotationColorButton1.Name = "annotationColorButton1";
            // 
            // bbLabelFillColor
            // 
            this.bbLabelFillColor.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.bbLabelFillColor.AutoSize = true;
            this.bbLabelFillColor.Name = "bbLabelFillColor";
            // 
            // annotationFillColorButton1
            // 
            this.annotationFillColorButton1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.annotationFillColorButton1.Name = "annotationFillColorButton1";
            // 
            // bbLabelLineWidth
            // 
            this.bbLabelLineWidth.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.bbLabelLineWidth.AutoSize = true;
            this.bbLabelLineWidth.Name = "bbLabelLineWidth";
            // 
            // annotationBorderThicknessNumericUpDown1
            // 
            this.annotationBorderThicknessNumericUpDown1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.annotationBorderThicknessNumericUpDown1.Name = "annotationBorderThicknessNumericUpDown1";
            // 
            // comboBoxWidgetStyle
            // 
            this.comboBoxWidgetStyle.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.comboBoxWidgetStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxWidgetStyle.Name = "comboBoxWidgetStyle";
            // 
            // labelFont
            // 
            this.labelFont.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelFont.AutoSize = true;
            this.labelFont.Name = "labelFont";
            // 
            // comboBoxFont
            // 
            this.comboBoxFont.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.comboBoxFont.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFont.Name = "comboBoxFont";
            // 
            // labelFontSize
            // 
            this.labelFontSize.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelFontSize.AutoSize = true;
            this.labelFontSize.Name = "labelFontSize";
            // 
            // comboBoxFontSize
            // 
            this.comboBoxFontSize.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.comboBoxFontSize.Name = "comboBoxFontSize";
            this.comboBoxFontSize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.comboBoxFontSize_KeyPress);
            this.comboBoxFontSize.KeyUp += new System.Windows.Forms.KeyEventHandler(this.comboBoxFontSize_KeyUp);
            this.comboBoxFontSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxFontSize_SelectedIndexChanged);
            // 
            // labelTextColor
            // 
            this.labelTextColor.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelTextColor.AutoSize = true;
            this.labelTextColor.Name = "labelTextColor";
            // 
            // buttonTextColor
            // 
            this.buttonTextColor.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.buttonTextColor.Name = "buttonTextColor";
            // 
            // labelFontStyle
            // 
            this.labelFontStyle.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelFontStyle.AutoSize = true;
            this.labelFontStyle.Name = "labelFontStyle";
            // 
            // checkBoxDisregardBorders
            // 
            this.checkBoxDisregardBorders.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxDisregardBorders.AutoSize = true;
            this.checkBoxDisregardBorders.Name = "checkBoxDisregardBorders";
            // 
            // toolStripButtonFontBold
            // 
            this.toolStripButtonFontBold.Name = "toolStripButtonFontBold";
            this.toolStripButtonFontBold.Click += new System.EventHandler(this.toolStripButtonFontBold_Click);
            // 
            // toolStripButtonFontItalic
            // 
            this.toolStripButtonFontItalic.Name = "toolStripButtonFontItalic";
            this.toolStripButtonFontItalic.Click += new System.EventHandler(this.toolStripButtonFontItalic_Click);
            // 
            // toolStripFontStyle
            // 
            this.toolStripFontStyle.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripFontStyle.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripFontStyle.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.toolStripButtonFontBold, this.toolStripButtonFontItalic });
            this.toolStripFontStyle.Name = "toolStripFontStyle";
            // 
            // openFileDialogIcon
            // 
            this.openFileDialogIcon.RestoreDirectory = true;
            // 
            // panelComboBoxItemList
            // 
            this.panelComboBoxItemList.Controls.Add(this.buttonComboBoxMoveItemUp);
            this.panelComboBoxItemList.Controls.Add(this.buttonComboBoxMoveItemDown);
            this.panelComboBoxItemList.Controls.Add(this.buttonComboBoxDeleteItem);
            this.panelComboBoxItemList.Controls.Add(this.listBoxComboBoxItemList);
            this.panelComboBoxItemList.Size = new System.Drawing.Size(226, 100);
            this.panelComboBoxItemList.Name = "panelComboBoxItemList";
            // 
            // panelListBoxItemList
            // 
            this.panelListBoxItemList.Controls.Add(this.buttonListBoxMoveItemUp);
            this.panelListBoxItemList.Controls.Add(this.buttonListBoxMoveItemDown);
            this.panelListBoxItemList.Controls.Add(this.buttonListBoxDeleteItem);
            this.panelListBoxItemList.Controls.Add(this.listBoxItemList);
            this.panelListBoxItemList.Size = new System.Drawing.Size(226, 100);
            this.panelListBoxItemList.Name = "panelListBoxItemList";
            // 
            // bbTableLayout13
            // 
            this.bbTableLayout13.AutoSize = true;
            this.bbTableLayout13.ColumnCount = 2;
            this.bbTableLayout13.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.bbTableLayout13.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.bbTableLayout13.Controls.Add(this.comboBoxCalculationOperations, 0, 0);
            this.bbTableLayout13.SetColumnSpan(this.comboBoxCalculationOperations, 2);
            this.bbTableLayout13.Controls.Add(this.labelOfTheFollowingFields, 0, 1);
            this.bbTableLayout13.Controls.Add(this.textBoxCalculationFieldNames, 0, 2);
            this.bbTableLayout13.Controls.Add(this.buttonCalculationPickFields, 1, 2);
            this.bbTableLayout13.Controls.Add(this.lblCalculationWarning, 0, 3);
            this.bbTableLayout13.SetColumnSpan(this.lblCalculationWarning, 2);
            this.bbTableLayout13.Dock = System.Windows.Forms.DockStyle.Top;
            this.bbTableLayout13.RowCount = 4;
            this.bbTableLayout13.Name = "bbTableLayout13";
            this.bbTableLayout13.Dock = System.Windows.Forms.DockStyle.None;
            this.bbTableLayout13.Location = new System.Drawing.Point(6, 18);
            this.bbTableLayout13.Size = new System.Drawing.Size(214, 120);
            // 
            // groupBoxFormatNone
            // 
            this.groupBoxFormatNone.Size = new System.Drawing.Size(226, 24);
            this.groupBoxFormatNone.Name = "groupBoxFormatNone";
            // 
            // groupBoxFormatNumber
            // 
            this.groupBoxFormatNumber.Controls.Add(this.labelTextFieldDecimalPlaces);
            this.groupBoxFormatNumber.Controls.Add(this.comboBoxTextFieldDecimalPlaces);
            this.groupBoxFormatNumber.Controls.Add(this.labelSeparatorStyle);
            this.groupBoxFormatNumber.Controls.Add(this.comboBoxTextFieldSeparatorStyle);
            this.groupBoxFormatNumber.Controls.Add(this.labelCurrencySymbol);
            this.groupBoxFormatNumber.Controls.Add(this.comboBoxTextFieldCurrencySymbol);
            this.groupBoxFormatNumber.Controls.Add(this.labelSymbolLocation);
            this.groupBoxFormatNumber.Controls.Add(this.comboBoxTextFieldSymbolLocation);
            this.groupBoxFormatNumber.Controls.Add(this.labelNegativeNumberStyle);
            this.groupBoxFormatNumber.Controls.Add(this.checkBoxTextFieldShowParentheses);
            this.groupBoxFormatNumber.Controls.Add(this.checkBoxTextFieldUseRedText);
            this.groupBoxFormatNumber.Size = new System.Drawing.Size(226, 172);
            this.groupBoxFormatNumber.Name = "groupBoxFormatNumber";
            // 
            // groupBoxFormatPercentage
            // 
            this.groupBoxFormatPercentage.Controls.Add(this.labelTextFieldPercentageDecimalPlaces);
            this.groupBoxFormatPercentage.Controls.Add(this.comboBoxTextFieldPercentageDecimalPlaces);
            this.groupBoxFormatPercentage.Controls.Add(this.labelPercentageSeparatorStyle);
            this.groupBoxFormatPercentage.Controls.Add(this.comboBoxTextFieldPercentageSeparatorStyle);
            this.groupBoxFormatPercentage.Size = new System.Drawing.Size(226, 72);
            this.groupBoxFormatPercentage.Name = "groupBoxFormatPercentage";
            // 
            // groupBoxFormatDate
            // 
            this.groupBoxFormatDate.Controls.Add(this.listBoxDateFormats);
            this.groupBoxFormatDate.Controls.Add(this.textBoxDateFormatCustom);
            this.groupBoxFormatDate.Size = new System.Drawing.Size(226, 148);
            this.groupBoxFormatDate.Name = "groupBoxFormatDate";
            // 
            // groupBoxFormatTime
            // 
            this.groupBoxFormatTime.Controls.Add(this.listBoxTimeFormats);
            this.groupBoxFormatTime.Controls.Add(this.textBoxTimeFormatCustom);
            this.groupBoxFormatTime.Size = new System.Drawing.Size(226, 148);
            this.groupBoxFormatTime.Name = "groupBoxFormatTime";
            // 
            // groupBoxFormatSpecial
            // 
            this.groupBoxFormatSpecial.Controls.Add(this.listBoxSpecialFormats);
            this.groupBoxFormatSpecial.Controls.Add(this.textBoxSpecialFormatCustom);
            this.groupBoxFormatSpecial.Size = new System.Drawing.Size(226, 148);
            this.groupBoxFormatSpecial.Name = "groupBoxFormatSpecial";
            // 
            // groupBoxFormatCustom
            // 
            this.groupBoxFormatCustom.Controls.Add(this.labelCustomFormatScript);
            this.groupBoxFormatCustom.Controls.Add(this.buttonCustomFormatEdit);
            this.groupBoxFormatCustom.Controls.Add(this.textBoxCustomFormat);
            this.groupBoxFormatCustom.Controls.Add(this.labelCustomKeystrokeScript);
            this.groupBoxFormatCustom.Controls.Add(this.buttonKeyStrokeFormatEdit);
            this.groupBoxFormatCustom.Controls.Add(this.textBoxCustomKeyStrokeFormat);
            this.groupBoxFormatCustom.Size = new System.Drawing.Size(226, 122);
            this.groupBoxFormatCustom.Name = "groupBoxFormatCustom";
            // 
            // groupBoxCalculateCalculation
            // 
            this.groupBoxCalculateCalculation.Controls.Add(this.bbTableLayout13);
            this.groupBoxCalculateCalculation.Size = new System.Drawing.Size(226, 144);
            this.groupBoxCalculateCalculation.Name = "groupBoxCalculateCalculation";
            // 
            // groupBoxCalculateSimplified
            // 
            this.groupBoxCalculateSimplified.Controls.Add(this.buttonEditSimplifiedFieldNotation);
            this.groupBoxCalculateSimplified.Controls.Add(this.textBoxCalculationSimplified);
            this.groupBoxCalculateSimplified.Size = new System.Drawing.Size(226, 72);
            this.groupBoxCalculateSimplified.Name = "groupBoxCalculateSimplified";
            // 
            // groupBoxCalculateCustom
            // 
            this.groupBoxCalculateCustom.Controls.Add(this.buttonCustomCalculationField);
            this.groupBoxCalculateCustom.Controls.Add(this.textBoxCalculationCustomScript);
            this.groupBoxCalculateCustom.Size = new System.Drawing.Size(226, 72);
            this.groupBoxCalculateCustom.Name = "groupBoxCalculateCustom";
            // 
            // bbTableLayout2
            // 
            this.bbTableLayout2.AutoSize = true;
            this.bbTableLayout2.ColumnCount = 2;
            this.bbTableLayout2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.bbTableLayout2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.bbTableLayout2.Controls.Add(this.labelName, 0, 0);
            this.bbTableLayout2.Controls.Add(this.textBoxName, 1, 0);
            this.bbTableLayout2.Controls.Add(this.labelTooltip, 0, 1);
            this.bbTableLayout2.Controls.Add(this.textBoxTooltip, 1, 1);
            this.bbTableLayout2.Controls.Add(this.labelField, 0, 2);
            this.bbTableLayout2.Controls.Add(this.comboBoxField, 1, 2);
            this.bbTableLayout2.Controls.Add(this.labelOrientation, 0, 3);
            this.bbTableLayout2.Controls.Add(this.checkBoxReadonly, 1, 4);
            this.bbTableLayout2.Controls.Add(this.checkBoxRequired, 1, 5);
            this.bbTableLayout2.Dock = System.Windows.Forms.DockStyle.Top;
            this.bbTableLayout2.RowCount = 6;
            this.bbTableLayout2.Name = "bbTableLayout2";
            this.bbTableLayout2.RowCount = 8;
            this.labelStyle.Visible = true;
            // 
            // bbTableLayout1
            // 
            this.bbTableLayout1.AutoSize = true;
            this.bbTableLayout1.ColumnCount = 2;
            this.bbTableLayout1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.bbTableLayout1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.bbTableLayout1.Controls.Add(this.bbLabelColor, 0, 0);
            this.bbTableLayout1.Controls.Add(this.annotationColorButton1, 1, 0);
            this.bbTableLayout1.Controls.Add(this.bbLabelFillColor, 0, 1);
            this.bbTableLayout1.Controls.Add(this.annotationFillColorButton1, 1, 1);
            this.bbTableLayout1.Controls.Add(this.bbLabelLineWidth, 0, 2);
            this.bbTableLayout1.Controls.Add(this.annotationBorderThicknessNumericUpDown1, 1, 2);
            this.bbTableLayout1.Controls.Add(this.labelStyle, 0, 3);
            this.bbTableLayout1.Controls.Add(this.comboBoxWidgetStyle, 1, 3);
            this.bbTableLayout1.Controls.Add(this.labelFont, 0, 4);
            this.bbTableLayout1.Controls.Add(this.comboBoxFont, 1, 4);
            this.bbTableLayout1.Controls.Add(this.labelFontSize, 0, 5);
            this.bbTableLayout1.Controls.Add(this.comboBoxFontSize, 1, 5);
            this.bbTableLayout1.Controls.Add(this.labelTextColor, 0, 6);
            this.bbTableLayout1.Controls.Add(this.buttonTextColor, 1, 6);
            this.bbTableLayout1.Controls.Add(this.labelFontStyle, 0, 7);
            this.bbTableLayout1.Controls.Add(this.toolStripFontStyle, 1, 7);
            this.bbTableLayout1.Controls.Add(this.checkBoxDisregardBorders, 1, 8);
            this.bbTableLayout1.Dock = System.Windows.Forms.DockStyle.Top;
            this.bbTableLayout1.RowCount = 9;
            this.bbTableLayout1.Name = "bbTableLayout1";
            // 
            // bbTableLayout3
            // 
            this.bbTableLayout3.AutoSize = true;
            this.bbTableLayout3.ColumnCount = 3;
            this.bbTableLayout3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.bbTableLayout3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.bbTableLayout3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.bbTableLayout3.Controls.Add(this.labelAlignment, 0, 0);
            this.bbTableLayout3.Controls.Add(this.comboBoxTextFieldAlignment, 1, 0);
            this.bbTableLayout3.Controls.Add(this.labelDefaultValue, 0, 1);
            this.bbTableLayout3.Controls.Add(this.textBoxDefaultValue, 1, 1);
            this.bbTableLayout3.Controls.Add(this.checkBoxTextFieldMultiline, 0, 2);
            this.bbTableLayout3.SetColumnSpan(this.checkBoxTextFieldMultiline, 3);
            this.bbTableLayout3.Controls.Add(this.checkBoxTextFieldScrollLongText, 0, 3);
            this.bbTableLayout3.SetColumnSpan(this.checkBoxTextFieldScrollLongText, 3);
            this.bbTableLayout3.Controls.Add(this.checkBoxTextFieldAllowRTF, 0, 4);
            this.bbTableLayout3.SetColumnSpan(this.checkBoxTextFieldAllowRTF, 3);
            this.bbTableLayout3.Controls.Add(this.checkBoxTextFieldLimitOf, 0, 5);
            this.bbTableLayout3.Controls.Add(this.textBoxTextFieldLimitOf, 1, 5);
            this.bbTableLayout3.Controls.Add(this.labelLimitOfCharacters, 2, 5);
            this.bbTableLayout3.Controls.Add(this.checkBoxTextFieldPassword, 0, 6);
            this.bbTableLayout3.SetColumnSpan(this.checkBoxTextFieldPassword, 3);
            this.bbTableLayout3.Controls.Add(this.checkBoxTextFieldUsedForFileSelection, 0, 7);
            this.bbTableLayout3.SetColumnSpan(this.checkBoxTextFieldUsedForFileSelection, 3);
            this.bbTableLayout3.Controls.Add(this.checkBoxTextFieldCheckSpelling, 0, 8);
            this.bbTableLayout3.SetColumnSpan(this.checkBoxTextFieldCheckSpelling, 3);
            this.bbTableLayout3.Controls.Add(this.checkBoxtextFieldComb, 0, 9);
            this.bbTableLayout3.Controls.Add(this.textBoxTextFieldCombOf, 1, 9);
            this.bbTableLayout3.Controls.Add(this.labelCombOfCharacters, 2, 9);
            this.bbTableLayout3.Dock = System.Windows.Forms.DockStyle.Top;
            this.bbTableLayout3.RowCount = 10;
            this.bbTableLayout3.Name = "bbTableLayout3";
            // 
            // bbTableLayout4
            // 
            this.bbTableLayout4.AutoSize = true;
            this.bbTableLayout4.ColumnCount = 3;
            this.bbTableLayout4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.bbTableLayout4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.bbTableLayout4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.bbTableLayout4.Controls.Add(this.labelLayout, 0, 0);
            this.bbTableLayout4.Controls.Add(this.comboBoxLayout, 1, 0);
            this.bbTableLayout4.Controls.Add(this.labelBehaviour, 0, 1);
            this.bbTableLayout4.Controls.Add(this.comboBoxBehaviour, 1, 1);
            this.bbTableLayout4.Controls.Add(this.labelState, 0, 2);
            this.bbTableLayout4.Controls.Add(this.comboBoxState, 1, 2);
            this.bbTableLayout4.Controls.Add(this.labelButton, 0, 3);
            this.bbTableLayout4.Controls.Add(this.textBoxLabelButton, 1, 3);
            this.bbTableLayout4.Controls.Add(this.labelIcon, 0, 4);
            this.bbTableLayout4.Controls.Add(this.buttonSelectIcon, 1, 4);
            this.bbTableLayout4.Controls.Add(this.buttonClearIcon, 2, 4);
            this.bbTableLayout4.Controls.Add(this.labelWhenToScale, 0, 5);
            this.bbTableLayout4.Controls.Add(this.comboBoxWhenToScale, 1, 5);
            this.bbTableLayout4.Controls.Add(this.labelScale, 0, 6);
            this.bbTableLayout4.Controls.Add(this.comboBoxScale, 1, 6);
            this.bbTableLayout4.Controls.Add(this.labelProportionLeft, 0, 7);
            this.bbTableLayout4.Controls.Add(this.labelProportionFractionLeft, 1, 7);
            this.bbTableLayout4.Controls.Add(this.labelProportionBottom, 0, 8);
            this.bbTableLayout4.Controls.Add(this.labelProportionFractionBottom, 1, 8);
            this.bbTableLayout4.Dock = System.Windows.Forms.DockStyle.Top;
            this.bbTableLayout4.RowCount = 9;
            this.bbTableLayout4.Name = "bbTableLayout4";
            // 
            // bbTableLayout6
            // 
            this.bbTableLayout6.AutoSize = true;
            this.bbTableLayout6.ColumnCount = 2;
            this.bbTableLayout6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.bbTableLayout6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.bbTableLayout6.Controls.Add(this.labelRadioButtonStyle, 0, 0);
            this.bbTableLayout6.Controls.Add(this.comboBoxRadioButtonStyle, 1, 0);
            this.bbTableLayout6.Controls.Add(this.labelRadioButtonChoice, 0, 1);
            this.bbTableLayout6.Controls.Add(this.textBoxRadioButtonChoice, 1, 1);
            this.bbTableLayout6.Controls.Add(this.checkBoxRadioButtonCheckedByDefault, 0, 2);
            this.bbTableLayout6.SetColumnSpan(this.checkBoxRadioButtonCheckedByDefault, 2);
            this.bbTableLayout6.Controls.Add(this.checkBoxRadioButtonInUnison, 0, 3);
            this.bbTableLayout6.SetColumnSpan(this.checkBoxRadioButtonInUnison, 2);
            this.bbTableLayout6.Dock = System.Windows.Forms.DockStyle.Top;
            this.bbTableLayout6.RowCount = 4;
            this.bbTableLayout6.Name = "bbTableLayout6";
            // 
            // bbTableLayout7
            // 
            this.bbTableLayout7.AutoSize = true;
            this.bbTableLayout7.ColumnCount = 2;
            this.bbTableLayout7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.bbTableLayout7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.bbTableLayout7.Controls.Add(this.labelCheckBoxStyle, 0, 0);
            this.bbTableLayout7.Controls.Add(this.comboBoxCheckBoxStyle, 1, 0);
            this.bbTableLayout7.Controls.Add(this.labelCheckBoxExportValue, 0, 1);
            this.bbTableLayout7.Controls.Add(this.textBoxCheckBoxExportValue, 1, 1);
            this.bbTableLayout7.Controls.Add(this.checkBoxCheckBoxCheckedByDefault, 0, 2);
            this.bbTableLayout7.SetColumnSpan(this.checkBoxCheckBoxCheckedByDefault, 2);
            this.bbTableLayout7.Dock = System.Windows.Forms.DockStyle.Top;
            this.bbTableLayout7.RowCount = 3;
            this.bbTableLayout7.Name = "bbTableLayout7";
            // 
            // bbTableLayout5
            // 
            this.bbTableLayout5.AutoSize = true;
            this.bbTableLayout5.ColumnCount = 2;
            this.bbTableLayout5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.bbTableLayout5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.bbTableLayout5.Controls.Add(this.labelComboBoxItem, 0, 0);
            this.bbTableLayout5.Controls.Add(this.buttonComboBoxAddItem, 1, 0);
            this.bbTableLayout5.Controls.Add(this.labelComboBoxExportValue, 0, 1);
            this.bbTableLayout5.Controls.Add(this.labelComboBoxItemList, 0, 2);
            this.bbTableLayout5.Controls.Add(this.panelComboBoxItemList, 0, 3);
            this.bbTableLayout5.SetColumnSpan(this.panelComboBoxItemList, 2);
            this.bbTableLayout5.Controls.Add(this.checkBoxComboBoxSortItems, 0, 4);
            this.bbTableLayout5.SetColumnSpan(this.checkBoxComboBoxSortItems, 2);
            this.bbTableLayout5.Controls.Add(this.checkBoxComboBoxAllowCustomText, 0, 5);
            this.bbTableLayout5.SetColumnSpan(this.checkBoxComboBoxAllowCustomText, 2);
            this.bbTableLayout5.Controls.Add(this.checkBoxComboBoxCheckSpelling, 0, 6);
            this.bbTableLayout5.SetColumnSpan(this.checkBoxComboBoxCheckSpelling, 2);
            this.bbTableLayout5.Controls.Add(this.checkBoxComboBoxCommitImediatelly, 0, 7);
            this.bbTableLayout5.SetColumnSpan(this.checkBoxComboBoxCommitImediatelly, 2);
            this.bbTableLayout5.Dock = System.Windows.Forms.DockStyle.Top;
            this.bbTableLayout5.RowCount = 8;
            this.bbTableLayout5.Name = "bbTableLayout5";
            // 
            // bbTableLayout8
            // 
            this.bbTableLayout8.AutoSize = true;
            this.bbTableLayout8.ColumnCount = 2;
            this.bbTableLayout8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.bbTableLayout8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.bbTableLayout8.Controls.Add(this.labelListBoxItem, 0, 0);
            this.bbTableLayout8.Controls.Add(this.textBoxListBoxItem, 1, 0);
            this.bbTableLayout8.Controls.Add(this.buttonListBoxAddItem, 1, 1);
            this.bbTableLayout8.Controls.Add(this.labelListBoxExportValue, 0, 2);
            this.bbTableLayout8.Controls.Add(this.textBoxListBoxExportValue, 1, 2);
            this.bbTableLayout8.Controls.Add(this.labelListBoxItemList, 0, 3);
            this.bbTableLayout8.Controls.Add(this.panelListBoxItemList, 0, 4);
            this.bbTableLayout8.SetColumnSpan(this.panelListBoxItemList, 2);
            this.bbTableLayout8.Controls.Add(this.checkBoxListBoxSortItems, 0, 5);
            this.bbTableLayout8.SetColumnSpan(this.checkBoxListBoxSortItems, 2);
            this.bbTableLayout8.Controls.Add(this.checkBoxListBoxMultipleSelection, 0, 6);
            this.bbTableLayout8.SetColumnSpan(this.checkBoxListBoxMultipleSelection, 2);
            this.bbTableLayout8.Controls.Add(this.checkBoxListBoxCommitImediatelly, 0, 7);
            this.bbTableLayout8.SetColumnSpan(this.checkBoxListBoxCommitImediatelly, 2);
            this.bbTableLayout8.Dock = System.Windows.Forms.DockStyle.Top;
            this.bbTableLayout8.RowCount = 8;
            this.bbTableLayout8.Name = "bbTableLayout8";
            // 
            // bbTableLayout9
            // 
            this.bbTableLayout9.AutoSize = true;
            this.bbTableLayout9.ColumnCount = 2;
            this.bbTableLayout9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.bbTableLayout9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.bbTableLayout9.Controls.Add(this.labelListBoxSelectionChangeMsg, 0, 0);
            this.bbTableLayout9.Controls.Add(this.radioButtonListBoxDoNothing, 0, 1);
            this.bbTableLayout9.SetColumnSpan(this.radioButtonListBoxDoNothing, 2);
            this.bbTableLayout9.Controls.Add(this.radioButtonListBoxExecuteScript, 0, 2);
            this.bbTableLayout9.Controls.Add(this.buttonListBoxEditScript, 1, 2);
            this.bbTableLayout9.Controls.Add(this.textBoxListBoxExecuteScript, 0, 3);
            this.bbTableLayout9.SetColumnSpan(this.textBoxListBoxExecuteScript, 2);
            this.bbTableLayout9.Dock = System.Windows.Forms.DockStyle.Top;
            this.bbTableLayout9.RowCount = 4;
            this.bbTableLayout9.Name = "bbTableLayout9";
            // 
            // bbTableLayout10
            // 
            this.bbTableLayout10.AutoSize = true;
            this.bbTableLayout10.ColumnCount = 2;
            this.bbTableLayout10.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.bbTableLayout10.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.bbTableLayout10.Controls.Add(this.labelFormatCategory, 0, 0);
            this.bbTableLayout10.Controls.Add(this.comboBoxFormatCategory, 1, 0);
            this.bbTableLayout10.Controls.Add(this.groupBoxFormatNone, 0, 1);
            this.bbTableLayout10.SetColumnSpan(this.groupBoxFormatNone, 2);
            this.bbTableLayout10.Controls.Add(this.groupBoxFormatNumber, 0, 2);
            this.bbTableLayout10.SetColumnSpan(this.groupBoxFormatNumber, 2);
            this.bbTableLayout10.Controls.Add(this.groupBoxFormatPercentage, 0, 3);
            this.bbTableLayout10.SetColumnSpan(this.groupBoxFormatPercentage, 2);
            this.bbTableLayout10.Controls.Add(this.groupBoxFormatDate, 0, 4);
            this.bbTableLayout10.SetColumnSpan(this.groupBoxFormatDate, 2);
            this.bbTableLayout10.Controls.Add(this.groupBoxFormatTime, 0, 5);
            this.bbTableLayout10.SetColumnSpan(this.groupBoxFormatTime, 2);
            this.bbTableLayout10.Controls.Add(this.groupBoxFormatSpecial, 0, 6);
            this.bbTableLayout10.SetColumnSpan(this.groupBoxFormatSpecial, 2);
            this.bbTableLayout10.Controls.Add(this.groupBoxFormatCustom, 0, 7);
            this.bbTableLayout10.SetColumnSpan(this.groupBoxFormatCustom, 2);
            this.bbTableLayout10.Dock = System.Windows.Forms.DockStyle.Top;
            this.bbTableLayout10.RowCount = 8;
            this.bbTableLayout10.Name = "bbTableLayout10";
            // 
            // bbTableLayout11
            // 
            this.bbTableLayout11.AutoSize = true;
            this.bbTableLayout11.ColumnCount = 2;
            this.bbTableLayout11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.bbTableLayout11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.bbTableLayout11.Controls.Add(this.radioButtonValidationNotValidated, 0, 0);
            this.bbTableLayout11.SetColumnSpan(this.radioButtonValidationNotValidated, 2);
            this.bbTableLayout11.Controls.Add(this.radioButtonValidationRange, 0, 1);
            this.bbTableLayout11.SetColumnSpan(this.radioButtonValidationRange, 2);
            this.bbTableLayout11.Controls.Add(this.labelValidationFrom, 0, 2);
            this.bbTableLayout11.Controls.Add(this.textBoxValidationFrom, 1, 2);
            this.bbTableLayout11.Controls.Add(this.labelValidation, 0, 3);
            this.bbTableLayout11.Controls.Add(this.textBoxValidationTo, 1, 3);
            this.bbTableLayout11.Controls.Add(this.radioButtonValidationCustomScript, 0, 4);
            this.bbTableLayout11.Controls.Add(this.buttonValidationEditCustomScript, 1, 4);
            this.bbTableLayout11.Controls.Add(this.textBoxValidationCustom, 0, 5);
            this.bbTableLayout11.SetColumnSpan(this.textBoxValidationCustom, 2);
            this.bbTableLayout11.Dock = System.Windows.Forms.DockStyle.Top;
            this.bbTableLayout11.RowCount = 6;
            this.bbTableLayout11.Name = "bbTableLayout11";
            // 
            // bbTableLayout12
            // 
            this.bbTableLayout12.AutoSize = true;
            this.bbTableLayout12.ColumnCount = 2;
            this.bbTableLayout12.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.bbTableLayout12.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.bbTableLayout12.Controls.Add(this.comboBoxFieldCalculate, 0, 0);
            this.bbTableLayout12.SetColumnSpan(this.comboBoxFieldCalculate, 2);
            this.bbTableLayout12.Controls.Add(this.groupBoxCalculateCalculation, 0, 1);
            this.bbTableLayout12.SetColumnSpan(this.groupBoxCalculateCalculation, 2);
            this.bbTableLayout12.Controls.Add(this.groupBoxCalculateSimplified, 0, 2);
            this.bbTableLayout12.SetColumnSpan(this.groupBoxCalculateSimplified, 2);
            this.bbTableLayout12.Controls.Add(this.groupBoxCalculateCustom, 0, 3);
            this.bbTableLayout12.SetColumnSpan(this.groupBoxCalculateCustom, 2);
            this.bbTableLayout12.Dock = System.Windows.Forms.DockStyle.Top;
            this.bbTableLayout12.RowCount = 4;
            this.bbTableLayout12.Name = "bbTableLayout12";
            // 
            // collapsePanelTextFieldOptions
            // 
            this.collapsePanelTextFieldOptions.Controls.Add(this.bbTableLayout3);
            this.collapsePanelTextFieldOptions.Dock = System.Windows.Forms.DockStyle.Top;
            this.collapsePanelTextFieldOptions.Size = new System.Drawing.Size(236, 284);
            this.collapsePanelTextFieldOptions.Name = "collapsePanelTextFieldOptions";
            this.collapsePanelTextFieldOptions.Text = "Options";
            // 
            // collapsePanelOptionsButton
            // 
            this.collapsePanelOptionsButton.Controls.Add(this.bbTableLayout4);
            this.collapsePanelOptionsButton.Dock = System.Windows.Forms.DockStyle.Top;
            this.collapsePanelOptionsButton.Size = new System.Drawing.Size(236, 258);
            this.collapsePanelOptionsButton.Name = "collapsePanelOptionsButton";
            this.collapsePanelOptionsButton.Text = "Options";
            // 
            // collapsePanelRadioButton
            // 
            this.collapsePanelRadioButton.Controls.Add(this.bbTableLayout6);
            this.collapsePanelRadioButton.Dock = System.Windows.Forms.DockStyle.Top;
            this.collapsePanelRadioButton.Size = new System.Drawing.Size(236, 128);
            this.collapsePanelRadioButton.Name = "collapsePanelRadioButton";
            this.collapsePanelRadioButton.Text = "Options";
            // 
            // collapsePanelCheckBox
            // 
            this.collapsePanelCheckBox.Controls.Add(this.bbTableLayout7);
            this.collapsePanelCheckBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.collapsePanelCheckBox.Size = new System.Drawing.Size(236, 102);
            this.collapsePanelCheckBox.Name = "collapsePanelCheckBox";
            this.collapsePanelCheckBox.Text = "Options";
            // 
            // collapsePanelComboBox
            // 
            this.collapsePanelComboBox.Controls.Add(this.bbTableLayout5);
            this.collapsePanelComboBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.collapsePanelComboBox.Size = new System.Drawing.Size(236, 532);
            this.collapsePanelComboBox.Name = "collapsePanelComboBox";
            this.collapsePanelComboBox.Text = "Options";
            // 
            // collapsePanelListBox
            // 
            this.collapsePanelListBox.Controls.Add(this.bbTableLayout8);
            this.collapsePanelListBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.collapsePanelListBox.Size = new System.Drawing.Size(236, 532);
            this.collapsePanelListBox.Name = "collapsePanelListBox";
            this.collapsePanelListBox.Text = "Options";
            // 
            // collapsePanelSelectionChange
            // 
            this.collapsePanelSelectionChange.Controls.Add(this.bbTableLayout9);
            this.collapsePanelSelectionChange.Dock = System.Windows.Forms.DockStyle.Top;
            this.collapsePanelSelectionChange.Size = new System.Drawing.Size(236, 428);
            this.collapsePanelSelectionChange.Name = "collapsePanelSelectionChange";
            this.collapsePanelSelectionChange.Text = "Selection Change";
            // 
            // collapsePanelFormat
            // 
            this.collapsePanelFormat.Controls.Add(this.bbTableLayout10);
            this.collapsePanelFormat.Dock = System.Windows.Forms.DockStyle.Top;
            this.collapsePanelFormat.Size = new System.Drawing.Size(236, 532);
            this.collapsePanelFormat.Name = "collapsePanelFormat";
            this.collapsePanelFormat.Text = "Format";
            // 
            // collapsePanelValidation
            // 
            this.collapsePanelValidation.Controls.Add(this.bbTableLayout11);
            this.collapsePanelValidation.Dock = System.Windows.Forms.DockStyle.Top;
            this.collapsePanelValidation.Size = new System.Drawing.Size(236, 480);
            this.collapsePanelValidation.Name = "collapsePanelValidation";
            this.collapsePanelValidation.Text = "Validation";
            // 
            // collapsePanelCalculate
            // 
            this.collapsePanelCalculate.Controls.Add(this.bbTableLayout12);
            this.collapsePanelCalculate.Dock = System.Windows.Forms.DockStyle.Top;
            this.collapsePanelCalculate.Size = new System.Drawing.Size(236, 428);
            this.collapsePanelCalculate.Name = "collapsePanelCalculate";
            this.collapsePanelCalculate.Text = "Calculate";
            // 
            // collapsePanelWidgetActions
            // 
            this.collapsePanelWidgetActions.Controls.Add(this.labelSelectTrigger);
            this.collapsePanelWidgetActions.Controls.Add(this.comboBoxTrigger);
            this.collapsePanelWidgetActions.Controls.Add(this.buttonAddWidgetAction);
            this.collapsePanelWidgetActions.Controls.Add(this.buttonActionUp);
            this.collapsePanelWidgetActions.Controls.Add(this.buttonActionDown);
            this.collapsePanelWidgetActions.Controls.Add(this.buttonActionEdit);
            this.collapsePanelWidgetActions.Controls.Add(this.buttonActionDelete);
            this.collapsePanelWidgetActions.Controls.Add(this.treeViewActions);
            this.collapsePanelWidgetActions.Dock = System.Windows.Forms.DockStyle.Top;
            this.collapsePanelWidgetActions.Size = new System.Drawing.Size(236, 210);
            this.collapsePanelWidgetActions.Name = "collapsePanelWidgetActions";
            this.collapsePanelWidgetActions.Text = "Actions";
            // 
            // collapsePanelGeneral
            // 
            this.collapsePanelGeneral.Controls.Add(this.bbTableLayout2);
            this.collapsePanelGeneral.Controls.SetChildIndex(this.bbTableLayout2, 0);
            this.collapsePanelGeneral.Size = new System.Drawing.Size(236, 270);
            // 
            // collapsePanelAppearance
            // 
            this.collapsePanelAppearance.Controls.Clear();
            this.collapsePanelAppearance.Controls.Add(this.bbTableLayout1);
            this.collapsePanelAppearance.Size = new System.Drawing.Size(236, 270);
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.collapsePanelTextFieldOptions);
            this.panelMain.Controls.SetChildIndex(this.collapsePanelTextFieldOptions, 0);
            this.panelMain.Controls.Add(this.collapsePanelOptionsButton);
            this.panelMain.Controls.SetChildIndex(this.collapsePanelOptionsButton, 0);
            this.panelMain.Controls.Add(this.collapsePanelRadioButton);
            this.panelMain.Controls.SetChildIndex(this.collapsePanelRadioButton, 0);
            this.panelMain.Controls.Add(this.collapsePanelCheckBox);
            this.panelMain.Controls.SetChildIndex(this.collapsePanelCheckBox, 0);
            this.panelMain.Controls.Add(this.collapsePanelComboBox);
            this.panelMain.Controls.SetChildIndex(this.collapsePanelComboBox, 0);
            this.panelMain.Controls.Add(this.collapsePanelListBox);
            this.panelMain.Controls.SetChildIndex(this.collapsePanelListBox, 0);
            this.panelMain.Controls.Add(this.collapsePanelSelectionChange);
            this.panelMain.Controls.SetChildIndex(this.collapsePanelSelectionChange, 0);
            this.panelMain.Controls.Add(this.collapsePanelFormat);
            this.panelMain.Controls.SetChildIndex(this.collapsePanelFormat, 0);
            this.panelMain.Controls.Add(this.collapsePanelValidation);
            this.panelMain.Controls.SetChildIndex(this.collapsePanelValidation, 0);
            this.panelMain.Controls.Add(this.collapsePanelCalculate);
            this.panelMain.Controls.SetChildIndex(this.collapsePanelCalculate, 0);
            this.panelMain.Controls.Add(this.collapsePanelWidgetActions);
            this.panelMain.Controls.SetChildIndex(this.collapsePanelWidgetActions, 0);
            // 
            // AnnotationWidgetPropertyPanel
            // 
            this.Name = "AnnotationWidgetPropertyPanel";
            this.bbTableLayout12.ResumeLayout(false);
            this.bbTableLayout12.PerformLayout();
            this.bbTableLayout11.ResumeLayout(false);
            this.bbTableLayout11.PerformLayout();
            this.bbTableLayout10.ResumeLayout(false);
            this.bbTableLayout10.PerformLayout();
            this.bbTableLayout9.ResumeLayout(false);
            this.bbTableLayout9.PerformLayout();
            this.bbTableLayout8.ResumeLayout(false);
            this.bbTableLayout8.PerformLayout();
            this.bbTableLayout5.ResumeLayout(false);
            this.bbTableLayout5.PerformLayout();
            this.bbTableLayout7.ResumeLayout(false);
            this.bbTableLayout7.PerformLayout();
            this.bbTableLayout6.ResumeLayout(false);
            this.bbTableLayout6.PerformLayout();
            this.bbTableLayout4.ResumeLayout(false);
            this.bbTableLayout4.PerformLayout();
            this.bbTableLayout3.ResumeLayout(false);
            this.bbTableLayout3.PerformLayout();
            this.bbTableLayout13.ResumeLayout(false);
            this.bbTableLayout13.PerformLayout();
            this.bbTableLayout2.ResumeLayout(false);
            this.bbTableLayout2.PerformLayout();
            this.bbTableLayout1.ResumeLayout(false);
            this.bbTableLayout1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private Mirilix.Redline.DockTabs.PropertyPanels.CollapsePanel collapsePanelTextFieldOptions;
        private Mirilix.Windows.UI.WinForms.Controls.BBTableLayout bbTableLayout3;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelAlignment;
        private System.Windows.Forms.ComboBox comboBoxTextFieldAlignment;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelDefaultValue;
        private System.Windows.Forms.TextBox textBoxDefaultValue;
        private System.Windows.Forms.CheckBox checkBoxTextFieldMultiline;
        private System.Windows.Forms.CheckBox checkBoxTextFieldScrollLongText;
        private System.Windows.Forms.CheckBox checkBoxTextFieldAllowRTF;
        private System.Windows.Forms.CheckBox checkBoxTextFieldLimitOf;
        private System.Windows.Forms.TextBox textBoxTextFieldLimitOf;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelLimitOfCharacters;
        private System.Windows.Forms.CheckBox checkBoxTextFieldPassword;
        private System.Windows.Forms.CheckBox checkBoxTextFieldUsedForFileSelection;
        private System.Windows.Forms.CheckBox checkBoxTextFieldCheckSpelling;
        private System.Windows.Forms.CheckBox checkBoxtextFieldComb;
        private System.Windows.Forms.TextBox textBoxTextFieldCombOf;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelCombOfCharacters;
        private Mirilix.Redline.DockTabs.PropertyPanels.CollapsePanel collapsePanelOptionsButton;
        private Mirilix.Windows.UI.WinForms.Controls.BBTableLayout bbTableLayout4;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelLayout;
        private System.Windows.Forms.ComboBox comboBoxLayout;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelBehaviour;
        private System.Windows.Forms.ComboBox comboBoxBehaviour;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelState;
        private System.Windows.Forms.ComboBox comboBoxState;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelButton;
        private System.Windows.Forms.TextBox textBoxLabelButton;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelIcon;
        private Mirilix.Windows.UI.WinForms.Controls.BBButton buttonSelectIcon;
        private Mirilix.Windows.UI.WinForms.Controls.BBButton buttonClearIcon;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelWhenToScale;
        private System.Windows.Forms.ComboBox comboBoxWhenToScale;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelScale;
        private System.Windows.Forms.ComboBox comboBoxScale;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelProportionLeft;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelProportionFractionLeft;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelProportionBottom;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelProportionFractionBottom;
        private Mirilix.Redline.DockTabs.PropertyPanels.CollapsePanel collapsePanelRadioButton;
        private Mirilix.Windows.UI.WinForms.Controls.BBTableLayout bbTableLayout6;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelRadioButtonStyle;
        private System.Windows.Forms.ComboBox comboBoxRadioButtonStyle;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelRadioButtonChoice;
        private System.Windows.Forms.TextBox textBoxRadioButtonChoice;
        private System.Windows.Forms.CheckBox checkBoxRadioButtonCheckedByDefault;
        private System.Windows.Forms.CheckBox checkBoxRadioButtonInUnison;
        private Mirilix.Redline.DockTabs.PropertyPanels.CollapsePanel collapsePanelCheckBox;
        private Mirilix.Windows.UI.WinForms.Controls.BBTableLayout bbTableLayout7;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelCheckBoxStyle;
        private System.Windows.Forms.ComboBox comboBoxCheckBoxStyle;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelCheckBoxExportValue;
        private System.Windows.Forms.TextBox textBoxCheckBoxExportValue;
        private System.Windows.Forms.CheckBox checkBoxCheckBoxCheckedByDefault;
        private Mirilix.Redline.DockTabs.PropertyPanels.CollapsePanel collapsePanelComboBox;
        private Mirilix.Windows.UI.WinForms.Controls.BBTableLayout bbTableLayout5;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelComboBoxItem;
        private Mirilix.Windows.UI.WinForms.Controls.BBButton buttonComboBoxAddItem;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelComboBoxExportValue;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelComboBoxItemList;
        private System.Windows.Forms.Panel panelComboBoxItemList;
        private System.Windows.Forms.CheckBox checkBoxComboBoxSortItems;
        private System.Windows.Forms.CheckBox checkBoxComboBoxAllowCustomText;
        private System.Windows.Forms.CheckBox checkBoxComboBoxCheckSpelling;
        private System.Windows.Forms.CheckBox checkBoxComboBoxCommitImediatelly;
        private Mirilix.Redline.DockTabs.PropertyPanels.CollapsePanel collapsePanelListBox;
        private Mirilix.Windows.UI.WinForms.Controls.BBTableLayout bbTableLayout8;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelListBoxItem;
        private System.Windows.Forms.TextBox textBoxListBoxItem;
        private Mirilix.Windows.UI.WinForms.Controls.BBButton buttonListBoxAddItem;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelListBoxExportValue;
        private System.Windows.Forms.TextBox textBoxListBoxExportValue;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelListBoxItemList;
        private System.Windows.Forms.Panel panelListBoxItemList;
        private System.Windows.Forms.CheckBox checkBoxListBoxSortItems;
        private System.Windows.Forms.CheckBox checkBoxListBoxMultipleSelection;
        private System.Windows.Forms.CheckBox checkBoxListBoxCommitImediatelly;
        private Mirilix.Redline.DockTabs.PropertyPanels.CollapsePanel collapsePanelSelectionChange;
        private Mirilix.Windows.UI.WinForms.Controls.BBTableLayout bbTableLayout9;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelListBoxSelectionChangeMsg;
        private System.Windows.Forms.RadioButton radioButtonListBoxDoNothing;
        private System.Windows.Forms.RadioButton radioButtonListBoxExecuteScript;
        private Mirilix.Windows.UI.WinForms.Controls.BBButton buttonListBoxEditScript;
        private System.Windows.Forms.TextBox textBoxListBoxExecuteScript;
        private Mirilix.Redline.DockTabs.PropertyPanels.CollapsePanel collapsePanelFormat;
        private Mirilix.Windows.UI.WinForms.Controls.BBTableLayout bbTableLayout10;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelFormatCategory;
        private System.Windows.Forms.ComboBox comboBoxFormatCategory;
        private System.Windows.Forms.GroupBox groupBoxFormatNone;
        private System.Windows.Forms.GroupBox groupBoxFormatNumber;
        private System.Windows.Forms.GroupBox groupBoxFormatPercentage;
        private System.Windows.Forms.GroupBox groupBoxFormatDate;
        private System.Windows.Forms.GroupBox groupBoxFormatTime;
        private System.Windows.Forms.GroupBox groupBoxFormatSpecial;
        private System.Windows.Forms.GroupBox groupBoxFormatCustom;
        private Mirilix.Redline.DockTabs.PropertyPanels.CollapsePanel collapsePanelValidation;
        private Mirilix.Windows.UI.WinForms.Controls.BBTableLayout bbTableLayout11;
        private System.Windows.Forms.RadioButton radioButtonValidationNotValidated;
        private System.Windows.Forms.RadioButton radioButtonValidationRange;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelValidationFrom;
        private System.Windows.Forms.TextBox textBoxValidationFrom;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelValidation;
        private System.Windows.Forms.TextBox textBoxValidationTo;
        private System.Windows.Forms.RadioButton radioButtonValidationCustomScript;
        private Mirilix.Windows.UI.WinForms.Controls.BBButton buttonValidationEditCustomScript;
        private System.Windows.Forms.TextBox textBoxValidationCustom;
        private Mirilix.Redline.DockTabs.PropertyPanels.CollapsePanel collapsePanelCalculate;
        private Mirilix.Windows.UI.WinForms.Controls.BBTableLayout bbTableLayout12;
        private System.Windows.Forms.ComboBox comboBoxFieldCalculate;
        private System.Windows.Forms.GroupBox groupBoxCalculateCalculation;
        private System.Windows.Forms.GroupBox groupBoxCalculateSimplified;
        private System.Windows.Forms.GroupBox groupBoxCalculateCustom;
        private Mirilix.Redline.DockTabs.PropertyPanels.CollapsePanel collapsePanelWidgetActions;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelSelectTrigger;
        private System.Windows.Forms.ComboBox comboBoxTrigger;
        private Mirilix.Windows.UI.WinForms.Controls.BBButton buttonAddWidgetAction;
        private Mirilix.Windows.UI.WinForms.Controls.BBButton buttonActionUp;
        private Mirilix.Windows.UI.WinForms.Controls.BBButton buttonActionDown;
        private Mirilix.Windows.UI.WinForms.Controls.BBButton buttonActionEdit;
        private Mirilix.Windows.UI.WinForms.Controls.BBButton buttonActionDelete;
        private System.Windows.Forms.TreeView treeViewActions;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelTextFieldDecimalPlaces;
        private System.Windows.Forms.ComboBox comboBoxTextFieldDecimalPlaces;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelSeparatorStyle;
        private System.Windows.Forms.ComboBox comboBoxTextFieldSeparatorStyle;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelCurrencySymbol;
        private System.Windows.Forms.ComboBox comboBoxTextFieldCurrencySymbol;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelSymbolLocation;
        private System.Windows.Forms.ComboBox comboBoxTextFieldSymbolLocation;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelNegativeNumberStyle;
        private System.Windows.Forms.CheckBox checkBoxTextFieldShowParentheses;
        private System.Windows.Forms.CheckBox checkBoxTextFieldUseRedText;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelTextFieldPercentageDecimalPlaces;
        private System.Windows.Forms.ComboBox comboBoxTextFieldPercentageDecimalPlaces;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelPercentageSeparatorStyle;
        private System.Windows.Forms.ComboBox comboBoxTextFieldPercentageSeparatorStyle;
        private System.Windows.Forms.ListBox listBoxDateFormats;
        private System.Windows.Forms.TextBox textBoxDateFormatCustom;
        private System.Windows.Forms.ListBox listBoxTimeFormats;
        private System.Windows.Forms.TextBox textBoxTimeFormatCustom;
        private System.Windows.Forms.ListBox listBoxSpecialFormats;
        private System.Windows.Forms.TextBox textBoxSpecialFormatCustom;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelCustomFormatScript;
        private Mirilix.Windows.UI.WinForms.Controls.BBButton buttonCustomFormatEdit;
        private System.Windows.Forms.TextBox textBoxCustomFormat;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelCustomKeystrokeScript;
        private Mirilix.Windows.UI.WinForms.Controls.BBButton buttonKeyStrokeFormatEdit;
        private System.Windows.Forms.TextBox textBoxCustomKeyStrokeFormat;
        private Mirilix.Windows.UI.WinForms.Controls.BBTableLayout bbTableLayout13;
        private Mirilix.Windows.UI.WinForms.Controls.BBButton buttonEditSimplifiedFieldNotation;
        private System.Windows.Forms.TextBox textBoxCalculationSimplified;
        private Mirilix.Windows.UI.WinForms.Controls.BBButton buttonCustomCalculationField;
        private System.Windows.Forms.TextBox textBoxCalculationCustomScript;
        private System.Windows.Forms.ComboBox comboBoxCalculationOperations;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelOfTheFollowingFields;
        private System.Windows.Forms.TextBox textBoxCalculationFieldNames;
        private Mirilix.Windows.UI.WinForms.Controls.BBButton buttonCalculationPickFields;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel lblCalculationWarning;
        private Mirilix.Windows.UI.WinForms.Controls.BBButton buttonComboBoxMoveItemUp;
        private Mirilix.Windows.UI.WinForms.Controls.BBButton buttonComboBoxMoveItemDown;
        private Mirilix.Windows.UI.WinForms.Controls.BBButton buttonComboBoxDeleteItem;
        private System.Windows.Forms.ListBox listBoxComboBoxItemList;
        private Mirilix.Windows.UI.WinForms.Controls.BBButton buttonListBoxMoveItemUp;
        private Mirilix.Windows.UI.WinForms.Controls.BBButton buttonListBoxMoveItemDown;
        private Mirilix.Windows.UI.WinForms.Controls.BBButton buttonListBoxDeleteItem;
        private System.Windows.Forms.ListBox listBoxItemList;
        private Mirilix.Windows.UI.WinForms.Controls.BBTableLayout bbTableLayout2;
        private Mirilix.Windows.UI.WinForms.Controls.BBTableLayout bbTableLayout1;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelName;
        private System.Windows.Forms.TextBox textBoxName;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelTooltip;
        private System.Windows.Forms.TextBox textBoxTooltip;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelField;
        private System.Windows.Forms.ComboBox comboBoxField;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelOrientation;
        private System.Windows.Forms.CheckBox checkBoxReadonly;
        private System.Windows.Forms.CheckBox checkBoxRequired;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel bbLabelColor;
        private Mirilix.Windows.Tabs.PropertyPanels.UserControls.AnnotationColorButton annotationColorButton1;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel bbLabelFillColor;
        private Mirilix.Windows.Tabs.PropertyPanels.UserControls.AnnotationFillColorButton annotationFillColorButton1;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel bbLabelLineWidth;
        private Mirilix.Windows.Tabs.PropertyPanels.UserControls.AnnotationBorderThicknessNumericUpDown annotationBorderThicknessNumericUpDown1;
        private System.Windows.Forms.ComboBox comboBoxWidgetStyle;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelFont;
        private System.Windows.Forms.ComboBox comboBoxFont;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelFontSize;
        private System.Windows.Forms.ComboBox comboBoxFontSize;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelTextColor;
        private Mirilix.Windows.UI.WinForms.Controls.BBColorPickerButton buttonTextColor;
        private Mirilix.Windows.UI.WinForms.Controls.BBLabel labelFontStyle;
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltrip toolStripFontStyle;
        private System.Windows.Forms.CheckBox checkBoxDisregardBorders;
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltripButton toolStripButtonFontBold;
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltripButton toolStripButtonFontItalic;
        private System.Windows.Forms.OpenFileDialog openFileDialogIcon;
    }
}
