using System;

using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities;
using Mirilix.Types.Core;
using System.Collections.Generic;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Core.Localization;
using Mirilix.Core.Entitlement;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.Themes;
using Mirilix.Core.Framework;
using Mirilix.Core.XFA;
using Mirilix.Core.Application;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using Mirilix.Framework.View.Input;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;


namespace Mirilix.Windows.Tabs.PropertyPanels
{
    using AnnotationPropertyPanel = Mirilix.Redline.DockTabs.PropertyPanels.AnnotationPropertyPanel;
    using Redline = Mirilix.Framework.Redline;
    public partial class AnnotationWidgetPropertyPanel : AnnotationPropertyPanel
    {
        /// <summary>
        /// This sets every text, fills the choice lists, moves and sizes controls, and hooks a
        /// resize handler on panelMain. messageManager is passed on to both colour buttons.
        /// </summary>
        public AnnotationWidgetPropertyPanel(IShowMessage messageManager) : base()
        {
            // The flag is raised before InitializeComponent and lowered only in the finally block.
            // It covers every event raised during setup and is cleared even if a step throws.
            m_bLoading = true;
            try
            {
                InitializeComponent();

                _messageManager = messageManager;

                this.toolStripButtonFontBold.ImageName = "Bold";
                this.toolStripButtonFontItalic.ImageName = "Italic";

                // Every text is assigned before the sizing code further down, because that code
                // reads PreferredSize, which depends on the translated text. Moving these lines
                // below it would size buttons and labels for the designer text.
                bbLabelColor.Text = Core.Localization.CoreLoc.Translated.StrColorColon;
                bbLabelFillColor.Text = Core.Localization.CoreLoc.Translated.StrFillColorColon;
                bbLabelLineWidth.Text = Core.Localization.CoreLoc.Translated.StrLineWidthColon;
                buttonAddWidgetAction.Text = Core.Localization.CoreLoc.Translated.StrAddAction;
                buttonCalculationPickFields.Text = Core.Localization.CoreLoc.Translated.StrFeatureSelect;
                buttonClearIcon.Text = Core.Localization.CoreLoc.Translated.StrClear;
                buttonComboBoxAddItem.Text = Core.Localization.CoreLoc.Translated.StrAdd;
                buttonCustomCalculationField.Text = Core.Localization.CoreLoc.Translated.StrEdit;
                buttonCustomFormatEdit.Text = Core.Localization.CoreLoc.Translated.StrEdit;
                buttonEditSimplifiedFieldNotation.Text = Core.Localization.CoreLoc.Translated.StrEdit;
                buttonKeyStrokeFormatEdit.Text = Core.Localization.CoreLoc.Translated.StrEdit;
                buttonListBoxAddItem.Text = Core.Localization.CoreLoc.Translated.StrAdd;
                buttonListBoxEditScript.Text = Core.Localization.CoreLoc.Translated.StrEdit;
                buttonSelectIcon.Text = Core.Localization.CoreLoc.Translated.StrSelectItem;
                buttonValidationEditCustomScript.Text = Core.Localization.CoreLoc.Translated.StrEdit;
                checkBoxCheckBoxCheckedByDefault.Text = Core.Localization.CoreLoc.Translated.StrCheckedByDefault;
                checkBoxComboBoxAllowCustomText.Text = Core.Localization.CoreLoc.Translated.StrAllowUserEnterCustomText;
                checkBoxComboBoxCheckSpelling.Text = Core.Localization.CoreLoc.Translated.StrCheckSpelling1;
                checkBoxComboBoxCommitImediatelly.Text = Core.Localization.CoreLoc.Translated.StrCommitSelectedValueImmediately;
                checkBoxComboBoxSortItems.Text = Core.Localization.CoreLoc.Translated.StrSortItems;
                checkBoxDisregardBorders.Text = Core.Localization.CoreLoc.Translated.StrDisregardBorders;
                checkBoxListBoxCommitImediatelly.Text = Core.Localization.CoreLoc.Translated.StrCommitSelectedValueImmediately;
                checkBoxListBoxMultipleSelection.Text = Core.Localization.CoreLoc.Translated.StrMultipleSelection1;
                checkBoxListBoxSortItems.Text = Core.Localization.CoreLoc.Translated.StrSortItems;
                checkBoxRadioButtonCheckedByDefault.Text = Core.Localization.CoreLoc.Translated.StrCheckedByDefault;
                checkBoxRadioButtonInUnison.Text = Core.Localization.CoreLoc.Translated.StrSameNameChoiceInUnison;
                checkBoxReadonly.Text = Core.Localization.CoreLoc.Translated.StrReadOnly;
                checkBoxRequired.Text = Core.Localization.CoreLoc.Translated.StrRequired;
                checkBoxTextFieldAllowRTF.Text = Core.Localization.CoreLoc.Translated.StrAllowRichTextFormatting;
                checkBoxTextFieldCheckSpelling.Text = Core.Localization.CoreLoc.Translated.StrCheckSpelling1;
                checkBoxtextFieldComb.Text = Core.Localization.CoreLoc.Translated.StrCombOf;
                checkBoxTextFieldLimitOf.Text = Core.Localization.CoreLoc.Translated.StrLimitOf;
                checkBoxTextFieldMultiline.Text = Core.Localization.CoreLoc.Translated.StrMultiline1;
                checkBoxTextFieldPassword.Text = Core.Localization.CoreLoc.Translated.StrPassword;
                checkBoxTextFieldScrollLongText.Text = Core.Localization.CoreLoc.Translated.StrScrollLongText;
                checkBoxTextFieldShowParentheses.Text = Core.Localization.CoreLoc.Translated.StrParentheses;
                checkBoxTextFieldUsedForFileSelection.Text = Core.Localization.CoreLoc.Translated.StrFieldIsUsedForFileSelection;
                checkBoxTextFieldUseRedText.Text = Core.Localization.CoreLoc.Translated.StrUseRedText;
                collapsePanelCalculate.Text = Core.Localization.CoreLoc.Translated.StrCalculate;
                collapsePanelCheckBox.Text = Core.Localization.CoreLoc.Translated.StrOptions;
                collapsePanelComboBox.Text = Core.Localization.CoreLoc.Translated.StrOptions;
                collapsePanelFormat.Text = Core.Localization.CoreLoc.Translated.StrFormat1;
                collapsePanelListBox.Text = Core.Localization.CoreLoc.Translated.StrOptions;
                collapsePanelOptionsButton.Text = Core.Localization.CoreLoc.Translated.StrOptions;
                collapsePanelRadioButton.Text = Core.Localization.CoreLoc.Translated.StrOptions;
                collapsePanelSelectionChange.Text = Core.Localization.CoreLoc.Translated.StrSelectionChange;
                collapsePanelTextFieldOptions.Text = Core.Localization.CoreLoc.Translated.StrOptions;
                collapsePanelValidation.Text = Core.Localization.CoreLoc.Translated.StrValidation;
                collapsePanelWidgetActions.Text = Core.Localization.CoreLoc.Translated.StrActions;
                groupBoxFormatCustom.Text = Core.Localization.CoreLoc.Translated.StrCustomOptions;
                groupBoxFormatDate.Text = Core.Localization.CoreLoc.Translated.StrDateOptions;
                groupBoxFormatNumber.Text = Core.Localization.CoreLoc.Translated.StrNumberOptions;
                groupBoxFormatPercentage.Text = Core.Localization.CoreLoc.Translated.StrPercentageOptions;
                groupBoxFormatSpecial.Text = Core.Localization.CoreLoc.Translated.StrSpecialOptions;
                groupBoxFormatTime.Text = Core.Localization.CoreLoc.Translated.StrTimeOptions;
                labelAlignment.Text = Core.Localization.CoreLoc.Translated.StrAlignmentColon;
                labelBehaviour.Text = Core.Localization.CoreLoc.Translated.StrBehaviorColon;
                labelButton.Text = Core.Localization.CoreLoc.Translated.StrLabelColon;
                labelCheckBoxExportValue.Text = Core.Localization.CoreLoc.Translated.StrExportValueColon;
                labelCheckBoxStyle.Text = Core.Localization.CoreLoc.Translated.StrStyleColon;
                labelComboBoxExportValue.Text = Core.Localization.CoreLoc.Translated.StrExportValueColon1;
                labelComboBoxItem.Text = Core.Localization.CoreLoc.Translated.StrItemColon;
                labelComboBoxItemList.Text = Core.Localization.CoreLoc.Translated.StrItemListColon;
                labelCombOfCharacters.Text = Core.Localization.CoreLoc.Translated.StrCharacters;
                labelCurrencySymbol.Text = Core.Localization.CoreLoc.Translated.StrCurrencySymbolColon;
                labelCustomFormatScript.Text = Core.Localization.CoreLoc.Translated.StrCustomFormatScript;
                labelCustomKeystrokeScript.Text = Core.Localization.CoreLoc.Translated.StrCustomKeystrokeScript;
                labelDefaultValue.Text = Core.Localization.CoreLoc.Translated.StrDefaultValueColon;
                labelField.Text = Core.Localization.CoreLoc.Translated.StrFieldColon;
                labelFont.Text = Core.Localization.CoreLoc.Translated.StrFontColon;
                labelFontSize.Text = Core.Localization.CoreLoc.Translated.StrFontSizeColon;
                labelFontStyle.Text = Core.Localization.CoreLoc.Translated.StrFontStyleColon;
                labelFormatCategory.Text = Core.Localization.CoreLoc.Translated.StrCategoryColon;
                labelIcon.Text = Core.Localization.CoreLoc.Translated.StrIconColon;
                labelLayout.Text = Core.Localization.CoreLoc.Translated.StrLayoutColon;
                labelLimitOfCharacters.Text = Core.Localization.CoreLoc.Translated.StrCharacters;
                labelListBoxExportValue.Text = Core.Localization.CoreLoc.Translated.StrExportValueColon1;
                labelListBoxItem.Text = Core.Localization.CoreLoc.Translated.StrItemColon;
                labelListBoxItemList.Text = Core.Localization.CoreLoc.Translated.StrItemListColon;
                labelListBoxSelectionChangeMsg.Text = Core.Localization.CoreLoc.Translated.StrWhenTheListBoxSelectionChangesColon;
                labelName.Text = Core.Localization.CoreLoc.Translated.StrNameColon;
                labelNegativeNumberStyle.Text = Core.Localization.CoreLoc.Translated.StrNegativeStyleColon;
                labelOfTheFollowingFields.Text = Core.Localization.CoreLoc.Translated.StrOfTheFollowingFieldsColon;
                labelOrientation.Text = Core.Localization.CoreLoc.Translated.StrOrientationColon;
                labelPercentageSeparatorStyle.Text = Core.Localization.CoreLoc.Translated.StrSeparatorStyleColon;
                labelProportionBottom.Text = Core.Localization.CoreLoc.Translated.StrBottomColon2;
                labelProportionFractionBottom.Text = Core.Localization.CoreLoc.Translated.Strfrom00To10;
                labelProportionFractionLeft.Text = Core.Localization.CoreLoc.Translated.Strfrom00To10;
                labelProportionLeft.Text = Core.Localization.CoreLoc.Translated.StrLeftColon2;
                labelRadioButtonChoice.Text = Core.Localization.CoreLoc.Translated.StrChoiceColon;
                labelRadioButtonStyle.Text = Core.Localization.CoreLoc.Translated.StrStyleColon;
                labelScale.Text = Core.Localization.CoreLoc.Translated.StrScaleColon;
                labelSelectTrigger.Text = Core.Localization.CoreLoc.Translated.StrTriggerColon;
                labelSeparatorStyle.Text = Core.Localization.CoreLoc.Translated.StrSeparatorStyleColon;
                labelState.Text = Core.Localization.CoreLoc.Translated.StrStateColon;
                labelSymbolLocation.Text = Core.Localization.CoreLoc.Translated.StrSymbolLocationColon;
                labelTextColor.Text = Core.Localization.CoreLoc.Translated.StrFontColorColon;
                labelTextFieldDecimalPlaces.Text = Core.Localization.CoreLoc.Translated.StrDecimalPlacesColon;
                labelTextFieldPercentageDecimalPlaces.Text = Core.Localization.CoreLoc.Translated.StrDecimalPlacesColon;
                labelTooltip.Text = Core.Localization.CoreLoc.Translated.StrTooltipColon;
                labelValidation.Text = Core.Localization.CoreLoc.Translated.StrToColon_RangeContext;
                labelValidationFrom.Text = Core.Localization.CoreLoc.Translated.StrFromColon;
                labelWhenToScale.Text = Core.Localization.CoreLoc.Translated.StrWhenToScaleColon;
                openFileDialogIcon.Filter = Core.Localization.CoreLoc.Translated.StrFilterImageFiles1; // Action Command Button Icon
                radioButtonListBoxDoNothing.Text = Core.Localization.CoreLoc.Translated.StrDoNothing;
                radioButtonListBoxExecuteScript.Text = Core.Localization.CoreLoc.Translated.StrExecuteScriptColon;
                radioButtonValidationCustomScript.Text = Core.Localization.CoreLoc.Translated.StrRunCustomValidationScriptColon;
                radioButtonValidationNotValidated.Text = Core.Localization.CoreLoc.Translated.StrFieldValueIsNotValidated;
                radioButtonValidationRange.Text = Core.Localization.CoreLoc.Translated.StrFieldValueIsInRangeColon;
                // Both limit boxes start with the regional zero text.
                textBoxTextFieldCombOf.Text = Core.Localization.CoreLoc.Regional.StrZero;
                textBoxTextFieldLimitOf.Text = Core.Localization.CoreLoc.Regional.StrZero;
                toolStripButtonFontBold.Text = Core.Localization.CoreLoc.Translated.StrBold;
                toolStripButtonFontItalic.Text = Core.Localization.CoreLoc.Translated.StrItalic;

                // Entries are added by position, so each keeps the same index whatever the
                // language. Reordering them changes which index stands for which choice.
                comboBoxBehaviour.Items.Clear();
                comboBoxBehaviour.Items.Add(Core.Localization.CoreLoc.Translated.StrBlendModeNone);
                comboBoxBehaviour.Items.Add(Core.Localization.CoreLoc.Translated.StrPush);
                comboBoxBehaviour.Items.Add(Core.Localization.CoreLoc.Translated.StrOutline);
                comboBoxBehaviour.Items.Add(Core.Localization.CoreLoc.Translated.StrInvert);

                // Twenty-four fixed entries go in here, and the custom entry is appended near the
                // end of the constructor, so it always sits last at index 24. Adding or removing
                // an entry here shifts that index.
                this.listBoxDateFormats.Items.Clear();
                this.listBoxDateFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrMd2);
                this.listBoxDateFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrMdyy2);
                this.listBoxDateFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrMdyyyy2);
                this.listBoxDateFormats.Items.Add(Core.Localization.CoreLoc.Regional.StrMmddyy_1);
                this.listBoxDateFormats.Items.Add(Core.Localization.CoreLoc.Regional.StrMmddyyyy_1);
                this.listBoxDateFormats.Items.Add(Core.Localization.CoreLoc.Regional.StrMmyy_1);
                this.listBoxDateFormats.Items.Add(Core.Localization.CoreLoc.Regional.StrMmyyyy_1);
                this.listBoxDateFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrDmmm);
                this.listBoxDateFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrDmmmyy);
                this.listBoxDateFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrDmmmyyyy);
                this.listBoxDateFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrDdmmmyy);
                this.listBoxDateFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrDdmmmyyyy);
                this.listBoxDateFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrYymmdd);
                this.listBoxDateFormats.Items.Add(Core.Localization.CoreLoc.Regional.StrYyyymmdd_1);
                this.listBoxDateFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrMmmyy);
                this.listBoxDateFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrMmmyyyy);
                this.listBoxDateFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrMmmmyy);
                this.listBoxDateFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrMmmmyyyy);
                this.listBoxDateFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrMmmDYyyy);
                this.listBoxDateFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrMmmmDYyyy);
                this.listBoxDateFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrMdyyHMMTt);
                this.listBoxDateFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrMdyyyyHMMTt);
                this.listBoxDateFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrMdyyHHMM);
                this.listBoxDateFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrMdyyyyHHMM);

                this.comboBoxState.Items.Clear();
                this.comboBoxState.Items.Add(Core.Localization.CoreLoc.Translated.StrDirectionUp);
                this.comboBoxState.Items.Add(Core.Localization.CoreLoc.Translated.StrDirectionDown);
                this.comboBoxState.Items.Add(Core.Localization.CoreLoc.Translated.StrRollover);

                comboBoxTextFieldCurrencySymbol.Items.Clear();

                comboBoxTextFieldCurrencySymbol.Items.Add(Core.Localization.CoreLoc.Regional.Str132);
                comboBoxTextFieldCurrencySymbol.Items.Add(Core.Localization.CoreLoc.Regional.Str135);
                comboBoxTextFieldCurrencySymbol.Items.Add(Core.Localization.CoreLoc.Regional.Str134);
                comboBoxTextFieldCurrencySymbol.Items.Add(Core.Localization.CoreLoc.Regional.StrCHF);
                comboBoxTextFieldCurrencySymbol.Items.Add(Core.Localization.CoreLoc.Regional.StrKr);
                comboBoxTextFieldCurrencySymbol.Items.Add(Core.Localization.CoreLoc.Regional.StrTL);
                comboBoxTextFieldCurrencySymbol.Items.Add(Core.Localization.CoreLoc.Regional.Str136);
                comboBoxTextFieldCurrencySymbol.Items.Add(Core.Localization.CoreLoc.Regional.StrR);
                comboBoxTextFieldCurrencySymbol.Items.Add(Core.Localization.CoreLoc.Regional.Str133);
                comboBoxTextFieldCurrencySymbol.Items.Add(Core.Localization.CoreLoc.Regional.StrZ2);
                comboBoxTextFieldCurrencySymbol.Items.Add(Core.Localization.CoreLoc.Regional.StrR1);
                comboBoxTextFieldCurrencySymbol.Items.Add(Core.Localization.CoreLoc.Regional.StrNT);
                comboBoxTextFieldCurrencySymbol.Items.Add(Core.Localization.CoreLoc.Regional.Str139);
                comboBoxTextFieldCurrencySymbol.Items.Add(Core.Localization.CoreLoc.Regional.StrK);
                comboBoxTextFieldCurrencySymbol.Items.Add(Core.Localization.CoreLoc.Regional.StrFt);
                comboBoxTextFieldCurrencySymbol.Items.Add(Core.Localization.CoreLoc.Regional.StrLt);
                comboBoxTextFieldCurrencySymbol.Items.Add(Core.Localization.CoreLoc.Regional.StrLs);
                comboBoxTextFieldCurrencySymbol.Items.Add(Core.Localization.CoreLoc.Regional.Str148);
                comboBoxTextFieldCurrencySymbol.Items.Add(Core.Localization.CoreLoc.Regional.StrLei);
                comboBoxTextFieldCurrencySymbol.Items.Add(Core.Localization.CoreLoc.Regional.Str138);
                comboBoxTextFieldCurrencySymbol.Items.Add(Core.Localization.CoreLoc.Regional.Str137);
                comboBoxTextFieldCurrencySymbol.Items.Add(Core.Localization.CoreLoc.Regional.StrP);
                comboBoxTextFieldCurrencySymbol.Items.Add(Core.Localization.CoreLoc.Regional.StrKn);

                comboBoxWhenToScale.Items.Clear();
                comboBoxWhenToScale.Items.Add(Core.Localization.CoreLoc.Translated.StrAlways);
                comboBoxWhenToScale.Items.Add(Core.Localization.CoreLoc.Translated.StrNever);
                comboBoxWhenToScale.Items.Add(Core.Localization.CoreLoc.Translated.StrIconIsTooBig);
                comboBoxWhenToScale.Items.Add(Core.Localization.CoreLoc.Translated.StrIconIsTooSmall);

                comboBoxTextFieldSymbolLocation.Items.Clear();
                comboBoxTextFieldSymbolLocation.Items.Add(Core.Localization.CoreLoc.Translated.StrBeforeWithSpace);
                comboBoxTextFieldSymbolLocation.Items.Add(Core.Localization.CoreLoc.Translated.StrBeforeNoSpace);
                comboBoxTextFieldSymbolLocation.Items.Add(Core.Localization.CoreLoc.Translated.StrAfterWithSpace);
                comboBoxTextFieldSymbolLocation.Items.Add(Core.Localization.CoreLoc.Translated.StrAfterNoSpace);

                comboBoxLayout.Items.Clear();
                comboBoxLayout.Items.Add(Core.Localization.CoreLoc.Translated.StrButtonLayoutLabelOnly);
                comboBoxLayout.Items.Add(Core.Localization.CoreLoc.Translated.StrButtonLayoutIconOnly);
                comboBoxLayout.Items.Add(Core.Localization.CoreLoc.Translated.StrButtonLayoutIconTopLabelBottom);
                comboBoxLayout.Items.Add(Core.Localization.CoreLoc.Translated.StrButtonLayoutLabelTopIconBottom);
                comboBoxLayout.Items.Add(Core.Localization.CoreLoc.Translated.StrButtonLayoutIconLeftLabelRight);
                comboBoxLayout.Items.Add(Core.Localization.CoreLoc.Translated.StrButtonLayoutLabelLeftIconRight);
                comboBoxLayout.Items.Add(Core.Localization.CoreLoc.Translated.StrButtonLayoutLabelOverIcon);

                this.listBoxSpecialFormats.Items.Clear();
                this.listBoxSpecialFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrZipCode);
                this.listBoxSpecialFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrZipCode4);
                this.listBoxSpecialFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrPhoneNumber);
                this.listBoxSpecialFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrSocialSecurityNumber);

                comboBoxTextFieldAlignment.Items.Clear();
                comboBoxTextFieldAlignment.Items.Add(Core.Localization.CoreLoc.Translated.StrDirectionLeft);
                comboBoxTextFieldAlignment.Items.Add(Core.Localization.CoreLoc.Translated.StrCenter);
                comboBoxTextFieldAlignment.Items.Add(Core.Localization.CoreLoc.Translated.StrDirectionRight);

                listBoxTimeFormats.Items.Clear();
                this.listBoxTimeFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrHHMM);
                this.listBoxTimeFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrHMMTt);
                this.listBoxTimeFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrHHMMss);
                this.listBoxTimeFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrHMMssTt);

                this.comboBoxFormatCategory.Items.Clear();
                // Index 0 reuses the StrBlendModeNone text, as comboBoxBehaviour does.
                this.comboBoxFormatCategory.Items.Add(Core.Localization.CoreLoc.Translated.StrBlendModeNone);
                this.comboBoxFormatCategory.Items.Add(Core.Localization.CoreLoc.Translated.StrFieldNumber);
                this.comboBoxFormatCategory.Items.Add(Core.Localization.CoreLoc.Translated.StrNumericPercentage);
                this.comboBoxFormatCategory.Items.Add(Core.Localization.CoreLoc.Translated.StrColumnDate);
                this.comboBoxFormatCategory.Items.Add(Core.Localization.CoreLoc.Translated.StrTime);
                this.comboBoxFormatCategory.Items.Add(Core.Localization.CoreLoc.Translated.StrSpecial);
                this.comboBoxFormatCategory.Items.Add(Core.Localization.CoreLoc.Translated.StrActionFormatCustom);

                comboBoxTrigger.Items.Clear();
                comboBoxTrigger.Items.Add(Core.Localization.CoreLoc.Translated.StrActionMouseUp);
                comboBoxTrigger.Items.Add(Core.Localization.CoreLoc.Translated.StrActionMouseDown);
                comboBoxTrigger.Items.Add(Core.Localization.CoreLoc.Translated.StrActionMouseEnter);
                comboBoxTrigger.Items.Add(Core.Localization.CoreLoc.Translated.StrActionMouseExit);
                comboBoxTrigger.Items.Add(Core.Localization.CoreLoc.Translated.StrActionOnFocus);
                comboBoxTrigger.Items.Add(Core.Localization.CoreLoc.Translated.StrActionOnBlur);

                comboBoxScale.Items.Clear();
                comboBoxScale.Items.Add(Core.Localization.CoreLoc.Translated.StrProportional);
                comboBoxScale.Items.Add(Core.Localization.CoreLoc.Translated.StrAnamorphic);

                comboBoxTextFieldPercentageSeparatorStyle.Items.Clear();
                // These are the same five entries in the same order as
                // comboBoxTextFieldSeparatorStyle below. Keep the two lists aligned so an index
                // means the same separator in both.
                comboBoxTextFieldPercentageSeparatorStyle.Items.Add(Core.Localization.CoreLoc.Translated.Str123456);
                comboBoxTextFieldPercentageSeparatorStyle.Items.Add(Core.Localization.CoreLoc.Translated.Str1234561);
                comboBoxTextFieldPercentageSeparatorStyle.Items.Add(Core.Localization.CoreLoc.Regional.Str1234563);
                comboBoxTextFieldPercentageSeparatorStyle.Items.Add(Core.Localization.CoreLoc.Regional.Str1234562);
                comboBoxTextFieldPercentageSeparatorStyle.Items.Add(Core.Localization.CoreLoc.Translated.Str1234564);

                comboBoxRadioButtonStyle.Items.Clear();
                // These are the same six styles in the same order as comboBoxCheckBoxStyle below,
                // so an index means the same style in both.
                comboBoxRadioButtonStyle.Items.Add(Core.Localization.CoreLoc.Translated.StrCheck);
                comboBoxRadioButtonStyle.Items.Add(Core.Localization.CoreLoc.Translated.StrCircle);
                comboBoxRadioButtonStyle.Items.Add(Core.Localization.CoreLoc.Translated.StrCross);
                comboBoxRadioButtonStyle.Items.Add(Core.Localization.CoreLoc.Translated.StrDiamond);
                comboBoxRadioButtonStyle.Items.Add(Core.Localization.CoreLoc.Translated.StrSquare);
                comboBoxRadioButtonStyle.Items.Add(Core.Localization.CoreLoc.Translated.StrStar);

                comboBoxField.Items.Clear();
                comboBoxField.Items.Add(Core.Localization.CoreLoc.Translated.StrVisible);
                comboBoxField.Items.Add(Core.Localization.CoreLoc.Translated.StrHidden);
                comboBoxField.Items.Add(Core.Localization.CoreLoc.Translated.StrVisibleButDoesntPrint);
                comboBoxField.Items.Add(Core.Localization.CoreLoc.Translated.StrHiddenButPrintable);

                comboBoxCalculationOperations.Items.Clear();
                comboBoxCalculationOperations.Items.Add(Core.Localization.CoreLoc.Translated.StrSum);
                comboBoxCalculationOperations.Items.Add(Core.Localization.CoreLoc.Translated.StrProductx);
                comboBoxCalculationOperations.Items.Add(Core.Localization.CoreLoc.Translated.StrAverage);
                comboBoxCalculationOperations.Items.Add(Core.Localization.CoreLoc.Translated.StrMinimum1);
                comboBoxCalculationOperations.Items.Add(Core.Localization.CoreLoc.Translated.StrMaximum1);

                comboBoxTextFieldSeparatorStyle.Items.Clear();
                comboBoxTextFieldSeparatorStyle.Items.Add(Core.Localization.CoreLoc.Translated.Str123456);
                comboBoxTextFieldSeparatorStyle.Items.Add(Core.Localization.CoreLoc.Translated.Str1234561);
                comboBoxTextFieldSeparatorStyle.Items.Add(Core.Localization.CoreLoc.Regional.Str1234563);
                comboBoxTextFieldSeparatorStyle.Items.Add(Core.Localization.CoreLoc.Regional.Str1234562);
                comboBoxTextFieldSeparatorStyle.Items.Add(Core.Localization.CoreLoc.Translated.Str1234564);

                comboBoxFieldCalculate.Items.Clear();
                comboBoxFieldCalculate.Items.Add(Core.Localization.CoreLoc.Translated.StrValueIsNotCalculated);
                comboBoxFieldCalculate.Items.Add(Core.Localization.CoreLoc.Translated.StrCalculationField);
                comboBoxFieldCalculate.Items.Add(Core.Localization.CoreLoc.Translated.StrSimplifiedFieldNotation);
                comboBoxFieldCalculate.Items.Add(Core.Localization.CoreLoc.Translated.StrCustomCalculationField);

                comboBoxWidgetStyle.Items.Clear();
                comboBoxWidgetStyle.Items.Add(Core.Localization.CoreLoc.Translated.StrLineStyleSolid);
                comboBoxWidgetStyle.Items.Add(Core.Localization.CoreLoc.Translated.StrDashed);
                comboBoxWidgetStyle.Items.Add(Core.Localization.CoreLoc.Translated.StrBeveled);
                comboBoxWidgetStyle.Items.Add(Core.Localization.CoreLoc.Translated.StrInset);
                comboBoxWidgetStyle.Items.Add(Core.Localization.CoreLoc.Translated.StrUnderline);

                comboBoxCheckBoxStyle.Items.Clear();
                comboBoxCheckBoxStyle.Items.Add(Core.Localization.CoreLoc.Translated.StrCheck);
                comboBoxCheckBoxStyle.Items.Add(Core.Localization.CoreLoc.Translated.StrCircle);
                comboBoxCheckBoxStyle.Items.Add(Core.Localization.CoreLoc.Translated.StrCross);
                comboBoxCheckBoxStyle.Items.Add(Core.Localization.CoreLoc.Translated.StrDiamond);
                comboBoxCheckBoxStyle.Items.Add(Core.Localization.CoreLoc.Translated.StrSquare);
                comboBoxCheckBoxStyle.Items.Add(Core.Localization.CoreLoc.Translated.StrStar);

                this.PanelCaption = Core.Localization.CoreLoc.Translated.StrFormFieldProperties;

                // The general table is hidden, so the lock checkbox and the modified label and
                // date are moved out of it into bbTableLayout2 to stay visible. The lock goes to
                // column 1 row 6, and the label and date sit side by side in row 7.
                bbTableLayout_General.Visible = false;

                // Removing first detaches the control from the hidden table before it is added to
                // the new cell, given as column, row.
                bbTableLayout_General.Controls.Remove(this.checkBoxLock);
                this.bbTableLayout2.Controls.Add(this.checkBoxLock, 1, 6);
                this.checkBoxLock.Anchor = AnchorStyles.Left;

                bbTableLayout_General.Controls.Remove(this.labelModified);
                this.bbTableLayout2.Controls.Add(this.labelModified, 0, 7);
                // The label is anchored right against the date anchored left, so the label text
                // and the date meet at the column boundary.
                this.labelModified.Anchor = AnchorStyles.Right;

                bbTableLayout_General.Controls.Remove(this.labelDate);
                this.bbTableLayout2.Controls.Add(this.labelDate, 1, 7);
                this.labelDate.Anchor = AnchorStyles.Left;

                annotationColorButton1.BorderThickness = annotationBorderThicknessNumericUpDown1;
                annotationColorButton1.ShowMessage = _messageManager;

                annotationFillColorButton1.ShowMessage = _messageManager;

                // Border width changes reach UpdateAnnotation only when the control commits a
                // value.
                annotationBorderThicknessNumericUpDown1.ValueChangeCommitted += UpdateAnnotation;
                this.buttonTextColor.SelectedColorChanged += this.OnTextColorSelection;

                // Enter key handling for the text boxes
                this.textBoxName.Enter += this.textBoxCache_Enter;
                // The name box has its own Leave handler, while the tooltip box uses the shared
                // cache handler.
                textBoxName.Leave += this.textBoxName_Leave;
                this.textBoxName.KeyDown += this.textBoxCache_KeyDown;
                this.textBoxTooltip.Enter += this.textBoxCache_Enter;
                textBoxTooltip.Leave += textBoxCache_Leave;
                this.textBoxTooltip.KeyDown += this.textBoxCache_KeyDown;

                this.buttonTextColor.ShowEyeDropper = true;

                SetupFontComboBox();

                // The action buttons are stacked down the left of treeViewActions, with right
                // edges 6 px short of its left edge and 6 px apart vertically. The first one is
                // level with its top. Example: a tree at X 100 puts every right edge at 94.
                int iPadding = 6;
                int x = this.treeViewActions.Location.X - iPadding;
                int y = this.treeViewActions.Top;
                this.buttonActionUp.ToolTipText = Core.Localization.CoreLoc.Translated.StrMoveUp;
                this.buttonActionUp.Location = new Point(x - this.buttonActionUp.Width, y);
                y += this.buttonActionUp.Height + iPadding;

                this.buttonActionDown.ToolTipText = Core.Localization.CoreLoc.Translated.StrMoveDown;
                this.buttonActionDown.Location = new Point(x - this.buttonActionDown.Width, y);
                y += this.buttonActionDown.Height + iPadding;

                this.buttonActionEdit.ToolTipText = Core.Localization.CoreLoc.Translated.StrEditAction;
                this.buttonActionEdit.Location = new Point(x - this.buttonActionEdit.Width, y);
                y += this.buttonActionEdit.Height + iPadding;

                this.buttonActionDelete.ToolTipText = Core.Localization.CoreLoc.Translated.StrDeleteAction;
                this.buttonActionDelete.Location = new Point(x - this.buttonActionDelete.Width, y);
                y += this.buttonActionDelete.Height + iPadding;

                // buttonActionUp.Right equals the x computed above, so x2 comes back to the tree's
                // own X and the tree keeps a 6 px gap to the buttons. Example: tree X 100 gives x
                // 94 and x2 100.
                int x2 = this.buttonActionUp.Right + iPadding;
                this.treeViewActions.Location = new Point(x2, this.treeViewActions.Location.Y);
                // The tree spans from the top of the first button to the bottom of the last.
                // Example: four 24 px buttons with 6 px gaps give 4 × 24 + 3 × 6 = 114.
                this.treeViewActions.Height = this.buttonActionDelete.Location.Y + this.buttonActionDelete.Height - this.buttonActionUp.Location.Y;

                // This is the tree bottom plus one button height of margin. The panel only grows
                // here, never shrinks.
                int iPanelHeight = this.treeViewActions.Location.Y + this.treeViewActions.Height + this.buttonActionDelete.Height;
                if (this.collapsePanelWidgetActions.Height < iPanelHeight)
                {
                    this.collapsePanelWidgetActions.Height = iPanelHeight;
                }

                // The button widens to fit its text and is never narrowed; the trigger combo is
                // widened to match only when the button grew. The SizeChanged handler below resets
                // both widths, so these values hold only until panelMain is first resized.
                int iWidth = this.buttonAddWidgetAction.PreferredSize.Width;
                if (iWidth > this.buttonAddWidgetAction.Width)
                {
                    this.buttonAddWidgetAction.Width = iWidth;
                    if (iWidth > this.comboBoxTrigger.Width)
                    {
                        this.comboBoxTrigger.Width = iWidth;
                    }
                }

                // CHOICE FIELD LIST ITEM BUTTONS
                x = this.listBoxComboBoxItemList.Location.X - iPadding;
                // This uses the same stacking as the action buttons: right edges 6 px left of the
                // item list and 6 px apart, with the top one level with the list's top. The list
                // itself is not moved.
                y = this.listBoxComboBoxItemList.Top;
                this.buttonComboBoxMoveItemUp.Location = new Point(x - this.buttonComboBoxMoveItemUp.Width, y);
                y += this.buttonComboBoxMoveItemUp.Height + iPadding;
                this.buttonComboBoxMoveItemDown.Location = new Point(x - this.buttonComboBoxMoveItemDown.Width, y);
                y += this.buttonComboBoxMoveItemDown.Height + iPadding;
                this.buttonComboBoxDeleteItem.Location = new Point(x - this.buttonComboBoxDeleteItem.Width, y);

                iWidth = this.buttonComboBoxAddItem.PreferredSize.Width;
                if (iWidth > this.buttonComboBoxAddItem.Width)
                {
                    this.buttonComboBoxAddItem.Width = iWidth;
                }

                iWidth = this.labelComboBoxItem.PreferredSize.Width;
                if (iWidth > this.labelComboBoxItem.Width)
                {
                    this.labelComboBoxItem.Width = iWidth;
                }

                // This is only a starting height. The SizeChanged handler trims it to end 10
                // scaled units below the commit-immediately checkbox when larger.
                this.collapsePanelComboBox.Height = FormsUtil.ScaleUIHiRes(440);

                iWidth = this.buttonCustomFormatEdit.PreferredSize.Width;
                if (iWidth > this.buttonCustomFormatEdit.Width)
                {
                    this.buttonCustomFormatEdit.Width = iWidth;
                    // The keystroke edit button copies the format edit button's width so the two
                    // stay equal.
                    this.buttonKeyStrokeFormatEdit.Width = iWidth;
                    // This keeps a 10 px margin right of the button inside the group box. Example:
                    // button Right 180 gives a group width of 190. The SizeChanged handler later
                    // sets this width again.
                    if (buttonCustomFormatEdit.Right + 10 > this.groupBoxFormatCustom.Width)
                    {
                        this.groupBoxFormatCustom.Width = buttonCustomFormatEdit.Right + 10;
                    }
                }

                // The preferred width is read before AutoSize is turned off, so it reflects the
                // text. Afterwards only the explicit Width and Height set here apply.
                iWidth = this.buttonCalculationPickFields.PreferredSize.Width;
                this.buttonCalculationPickFields.AutoSize = false;
                if (iWidth > this.buttonCalculationPickFields.Width)
                {
                    this.buttonCalculationPickFields.Width = iWidth;

                    if (buttonCalculationPickFields.Right + 10 > this.groupBoxCalculateCalculation.Width)
                    {
                        this.groupBoxCalculateCalculation.Width = buttonCalculationPickFields.Right + 10;
                    }
                }
                // The table follows the group box width, including any widening just above.
                this.bbTableLayout13.Width = this.groupBoxCalculateCalculation.Width;
                // This matches the field-names box height so the button and the text box line up.
                this.buttonCalculationPickFields.Height = this.textBoxCalculationFieldNames.Height;

                iWidth = this.buttonEditSimplifiedFieldNotation.PreferredSize.Width;
                if (iWidth > this.buttonEditSimplifiedFieldNotation.Width)
                {
                    // Both buttons grow to the left by the same amount, so their right edges stay
                    // put. Example: preferred 90 against a width of 75 gives iDiff 15, Left moves
                    // 15 to the left and Right is unchanged.
                    int iDiff = iWidth - this.buttonEditSimplifiedFieldNotation.Width;
                    this.buttonEditSimplifiedFieldNotation.Left -= iDiff;
                    this.buttonEditSimplifiedFieldNotation.Width = iWidth;
                    this.buttonCustomCalculationField.Left -= iDiff;
                    // This takes the width measured on buttonEditSimplifiedFieldNotation. Both
                    // buttons carry the same StrEdit text, so one measurement fits both.
                    this.buttonCustomCalculationField.Width = iWidth;
                }

                iWidth = this.buttonValidationEditCustomScript.PreferredSize.Width;
                if (iWidth > this.buttonValidationEditCustomScript.Width)
                {
                    this.buttonValidationEditCustomScript.Width = iWidth;
                }

                // LIST BOX BUTTONS
                x = this.listBoxItemList.Location.X - iPadding;
                // This is the same stacking for the list-box item buttons, beside listBoxItemList.
                y = this.listBoxItemList.Top;
                this.buttonListBoxMoveItemUp.Location = new Point(x - this.buttonListBoxMoveItemUp.Width, y);
                y += this.buttonListBoxMoveItemUp.Height + iPadding;
                this.buttonListBoxMoveItemDown.Location = new Point(x - this.buttonListBoxMoveItemDown.Width, y);
                y += this.buttonListBoxMoveItemDown.Height + iPadding;
                this.buttonListBoxDeleteItem.Location = new Point(x - this.buttonListBoxDeleteItem.Width, y);

                // DATE FORMATS
                listBoxDateFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrActionFormatCustom);

                // TIME FORMATS
                listBoxTimeFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrActionFormatCustom);

                // SPECIAL FORMATS
                listBoxSpecialFormats.Items.Add(Core.Localization.CoreLoc.Translated.StrActionFormatCustom);

                // LIST BOX ITEM LIST
                iWidth = this.buttonListBoxAddItem.PreferredSize.Width;
                if (iWidth > this.buttonListBoxAddItem.Width)
                {
                    this.buttonListBoxAddItem.Width = iWidth;
                }

                iWidth = this.labelListBoxItem.PreferredSize.Width;
                if (iWidth > this.labelListBoxItem.Width)
                {
                    this.labelListBoxItem.Width = iWidth;
                }

                // As with the combo panel, this starting height is trimmed by the SizeChanged
                // handler.
                this.collapsePanelListBox.Height = FormsUtil.ScaleUIHiRes(400);

                iWidth = buttonListBoxEditScript.PreferredSize.Width;
                if (iWidth > this.buttonListBoxEditScript.Width)
                {
                    this.buttonListBoxEditScript.Width = iWidth;
                }

                //Calculation Warning
                lblCalculationWarning.AutoSize = true;
                // A maximum height of 0 leaves the height unbounded, so with AutoSize the label
                // wraps at the group width less 10 px and grows downward. This must stay after the
                // group box is widened above, since it reads the final width.
                lblCalculationWarning.MaximumSize = new Size(this.groupBoxCalculateCalculation.Width - 10, 0);
                // The two messages are joined with one space.
                lblCalculationWarning.Text = $"{Core.Localization.CoreLoc.Translated.StrFormCalculationWarning} {Core.Localization.CoreLoc.Translated.StrCheckFormCalculationOrder}";
                lblCalculationWarning.ForeColor = BBTheme.Theme.RedColor;
                // The warning starts hidden.
                lblCalculationWarning.Visible = false;

                // With AutoSize off, the widths set on these buttons above and in the SizeChanged
                // handler are kept instead of being recomputed from the text.
                buttonAddWidgetAction.AutoSize = false;
                buttonActionUp.AutoSize = false;
                // The four action buttons take the size of the list-box move-up button. Setting
                // Size keeps each Location, so the stack laid out above is not recomputed for the
                // new size.
                this.buttonActionUp.Size = this.buttonListBoxMoveItemUp.Size;
                buttonActionDown.AutoSize = false;
                this.buttonActionDown.Size = this.buttonListBoxMoveItemUp.Size;
                buttonActionDelete.AutoSize = false;
                this.buttonActionDelete.Size = this.buttonListBoxMoveItemUp.Size;
                buttonActionEdit.AutoSize = false;
                this.buttonActionEdit.Size = this.buttonListBoxMoveItemUp.Size;

                // Size.Empty asks for the size with no constraint. Both edit buttons end at
                // exactly this size, which may be narrower than the width set earlier.
                Size buttonSize = this.buttonCustomFormatEdit.GetPreferredSize(Size.Empty);
                buttonCustomFormatEdit.AutoSize = false;
                this.buttonCustomFormatEdit.Size = buttonSize;
                buttonKeyStrokeFormatEdit.AutoSize = false;
                this.buttonKeyStrokeFormatEdit.Size = buttonSize;

                // The handler is registered after all the sizing above, so it runs on later size
                // changes of panelMain and resets several widths set in this constructor.
                panelMain.SizeChanged += delegate (System.Object sender, System.EventArgs args)
                {
                    // Each width is capped at 250 scaled units and otherwise ends 5 scaled units
                    // short of the client area's right edge. Example at scale 1: client width 300
                    // and Left 120 give Math.Min(250, 175) = 175.
                    this.comboBoxFontSize.Width = Math.Min(FormsUtil.ScaleUIHiRes(250), this.panelMain.ClientRectangle.Width - this.comboBoxFontSize.Left - FormsUtil.ScaleUIHiRes(5));
                    this.comboBoxFont.Width = Math.Min(FormsUtil.ScaleUIHiRes(250), this.panelMain.ClientRectangle.Width - this.comboBoxFont.Left - FormsUtil.ScaleUIHiRes(5));
                    this.comboBoxField.Width = Math.Min(FormsUtil.ScaleUIHiRes(250), this.panelMain.ClientRectangle.Width - this.comboBoxField.Left - FormsUtil.ScaleUIHiRes(5));
                    this.textBoxName.Width = Math.Min(FormsUtil.ScaleUIHiRes(250), this.panelMain.ClientRectangle.Width - this.textBoxName.Left - FormsUtil.ScaleUIHiRes(5));
                    this.textBoxTooltip.Width = Math.Min(FormsUtil.ScaleUIHiRes(250), this.panelMain.ClientRectangle.Width - this.textBoxTooltip.Left - FormsUtil.ScaleUIHiRes(5));
                    // The trigger combo and Add Action button cap at 150 instead, replacing the
                    // text-based widths set earlier in the constructor.
                    this.comboBoxTrigger.Width = Math.Min(FormsUtil.ScaleUIHiRes(150), this.panelMain.ClientRectangle.Width - this.comboBoxTrigger.Left - FormsUtil.ScaleUIHiRes(5));
                    this.buttonAddWidgetAction.Width = Math.Min(FormsUtil.ScaleUIHiRes(150), this.panelMain.ClientRectangle.Width - this.buttonAddWidgetAction.Left - FormsUtil.ScaleUIHiRes(5));

                    // Height is only cut, never raised. It stops 10 scaled units below the
                    // commit-immediately checkbox, counted from the top of bbTableLayout5.
                    if (this.collapsePanelComboBox.Height > (this.bbTableLayout5.Top + this.checkBoxComboBoxCommitImediatelly.Bottom + FormsUtil.ScaleUIHiRes(10)))
                    {
                        this.collapsePanelComboBox.Height = (this.bbTableLayout5.Top + this.checkBoxComboBoxCommitImediatelly.Bottom + FormsUtil.ScaleUIHiRes(10));
                    }

                    // This is the same trim for the list-box panel, using bbTableLayout8 and its
                    // commit-immediately checkbox.
                    if (this.collapsePanelListBox.Height > (this.bbTableLayout8.Top + this.checkBoxListBoxCommitImediatelly.Bottom + FormsUtil.ScaleUIHiRes(10)))
                    {
                        this.collapsePanelListBox.Height = (this.bbTableLayout8.Top + this.checkBoxListBoxCommitImediatelly.Bottom + FormsUtil.ScaleUIHiRes(10));
                    }

                    // The format group boxes cap at 400 and otherwise take the rest of
                    // panelMain.Width. Unlike the fields above, this is measured on Width rather
                    // than the client rectangle and has no right margin.
                    this.groupBoxFormatNone.Width = Math.Min(FormsUtil.ScaleUIHiRes(400), this.panelMain.Width - this.groupBoxFormatNone.Left);
                    this.groupBoxFormatCustom.Width = Math.Min(FormsUtil.ScaleUIHiRes(400), this.panelMain.Width - this.groupBoxFormatCustom.Left);
                    this.groupBoxFormatPercentage.Width = Math.Min(FormsUtil.ScaleUIHiRes(400), this.panelMain.Width - this.groupBoxFormatPercentage.Left);
                    this.groupBoxFormatTime.Width = Math.Min(FormsUtil.ScaleUIHiRes(400), this.panelMain.Width - this.groupBoxFormatTime.Left);
                    this.groupBoxFormatDate.Width = Math.Min(FormsUtil.ScaleUIHiRes(400), this.panelMain.Width - this.groupBoxFormatDate.Left);
                    this.groupBoxFormatSpecial.Width = Math.Min(FormsUtil.ScaleUIHiRes(400), this.panelMain.Width - this.groupBoxFormatSpecial.Left);
                    this.groupBoxFormatNumber.Width = Math.Min(FormsUtil.ScaleUIHiRes(400), this.panelMain.Width - this.groupBoxFormatNumber.Left);
                };
            }
            finally
            {
                // This runs on both normal exit and exception, so m_bLoading never stays true
                // after construction.
                m_bLoading = false;
            }
        }

        readonly List<string> stateList = new List<string>();
        readonly List<string> buttonLayoutList = new List<string>();

        readonly BBColor m_oNotSet = BBColor.FromArgb(1, 1, 1, 1);
        readonly string m_sFractionBottom = "0.0";
        readonly string m_sFractionLeft = "0.0";
        readonly int m_iDefaultMaxLen = 4;
        /// <summary>
        /// -1 is the value ComboBox.SelectedIndex uses for no selection.
        /// </summary>
        int m_iPreviousIndexFieldCalculate = -1;

        private readonly IShowMessage _messageManager;
        private InputManager _inputManager => Redline.Core.InputManager;

        /// <summary>
        /// The action the tree selects again after it is rebuilt.
        /// </summary>
        private AAction callbackAction;

        /// <summary>
        /// The push button's icons, kept while the label-only layout clears them so another layout
        /// can put them back.
        /// </summary>
        private FormObject m_oIconNormal;
        private FormObject m_oIconDown;
        private FormObject m_oIconRollover;

        /// <summary>
        /// The trigger chosen in the trigger list (0 mouse up to 5 blur, the IDs of the action
        /// tree).
        /// </summary>
        protected int TriggerIndex
        {
            get { return comboBoxTrigger.SelectedIndex; }
            set { comboBoxTrigger.SelectedIndex = value; }
        }

        /// <summary>
        /// Fills the font list with the fonts the markup properties offer and the size list with
        /// its automatic entry; other sizes are typed in.
        /// </summary>
        private void SetupFontComboBox()
        {
            comboBoxFont.Items.Clear();
            comboBoxFont.MaxDropDownItems = 16;
            comboBoxFont.DrawMode = DrawMode.OwnerDrawFixed;
            comboBoxFont.DrawItem += comboBoxFont_DrawItem;

            foreach (FontFamilyItem fontFamilyItem in Revu.Application.AnnotationPropertyManager.FontDisplayList)
            {
                comboBoxFont.Items.Add(fontFamilyItem);
            }

            comboBoxFontSize.Items.Clear();
            comboBoxFontSize.Items.Add(Core.Localization.CoreLoc.Translated.StrAuto);
        }

        private void comboBoxFont_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index > -1)
            {
                FontFamilyItem item = comboBoxFont.Items[e.Index] as FontFamilyItem;
                if (item != null)
                {
                    item.DrawItem(e);
                }
            }
            else
            {
                Brush brush = (e.State & DrawItemState.Disabled) == DrawItemState.Disabled ? SystemBrushes.Control : SystemBrushes.Window;
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
        }

        private void OnTextColorSelection(Color pColor)
        {
            AnnotationWidget wgt = this.ActiveAnnotation as AnnotationWidget;
            if (this.m_bLoading || wgt == null)
            {
                return;
            }

            wgt.SetTextColor(new BBColor(pColor), true);
            UpdateAnnotation();
        }

        /// <summary>
        /// A new field name is first carried into the calculation scripts that name the field, then
        /// written like the other cached text boxes.
        /// </summary>
        private void textBoxName_Leave(object sender, EventArgs e)
        {
            AnnotationWidget wgt = this.ActiveAnnotation as AnnotationWidget;
            if (!this.m_bLoading && wgt != null && wgt.FormField != null && wgt.FormField.NameFull != textBoxName.Text)
            {
                RenameFieldInScripts(wgt.FormField, textBoxName.Text);
            }

            textBoxCache_Leave(sender, e);
        }

        private void EnableButtonIconControls(bool pEnable)
        {
            labelIcon.Enabled = pEnable;
            buttonSelectIcon.Enabled = pEnable;
            buttonClearIcon.Enabled = pEnable;
            labelWhenToScale.Enabled = pEnable;
            comboBoxWhenToScale.Enabled = pEnable;
            labelScale.Enabled = pEnable;
            comboBoxScale.Enabled = pEnable;
            checkBoxDisregardBorders.Enabled = pEnable;
        }

        private void EnableButtonLabelControls(bool pEnable)
        {
            labelButton.Enabled = pEnable;
            textBoxLabelButton.Enabled = pEnable;
        }

        /// <summary>
        /// Writes the layout chosen in comboBoxLayout to the push button; the list holds the
        /// layouts in the order of PushbuttonLayoutModeEnu.
        /// </summary>
        private void UpdateButtonWidget()
        {
            AnnotationWidget widget = ActiveAnnotation as AnnotationWidget;
            if (this.m_bLoading || widget == null || comboBoxLayout.SelectedIndex < 0)
            {
                return;
            }

            widget.PushbuttonLayoutMode = (AnnotationWidget.PushbuttonLayoutModeEnu)comboBoxLayout.SelectedIndex;
            UpdateAnnotation();
        }
    }
}
