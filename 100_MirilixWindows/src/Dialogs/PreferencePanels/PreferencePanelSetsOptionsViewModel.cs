using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core;
using static Mirilix.Framework.Dependencies.WinPreferences;
using Mirilix.Windows.Tabs.PageSet;
using Mirilix.Framework.Tabs.PageSet;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    /// <summary>
    ///     Provides logic for the PreferencePanelSetsOptions.xaml file.
    /// </summary>
    /// <seealso cref="Mirilix.Revu.ViewModel.Core.WindowViewModel" />
    public class PreferencePanelSetsOptionsViewModel : WindowViewModel
    {
        #region Public Attributes

        #region GeneralTab

        /// <summary>
        /// This list is static, so every instance of the panel shares it. Each call to
        /// AddTemplatesToComboBox clears and refills it.
        /// </summary>
        private static List<DropDownItem<string>> _defaultTemplate = new List<DropDownItem<string>>();

        /// <summary>
        /// These lists are built once, in this order, and shared by all instances. The dropdowns
        /// show the items in this order.
        /// </summary>
        private static readonly IEnumerable<DropDownItem<OpenDocumentsEnum>> _оpenDocuments =
            new List<DropDownItem<OpenDocumentsEnum>>
            {
                new DropDownItem<OpenDocumentsEnum>(OpenDocumentsEnum.OpenInPlace, CoreLoc.Translated.StrOpenInPlace),
                new DropDownItem<OpenDocumentsEnum>(OpenDocumentsEnum.NewTab, CoreLoc.Translated.StrNewTab),
                new DropDownItem<OpenDocumentsEnum>(OpenDocumentsEnum.NewTabInFront,
                    CoreLoc.Translated.StrNewTabInFront)
            };

        private static readonly IEnumerable<DropDownItem<OpenEditedDocumentsEnum>> _openEditedDocuments =
            new List<DropDownItem<OpenEditedDocumentsEnum>>
            {
                new DropDownItem<OpenEditedDocumentsEnum>(OpenEditedDocumentsEnum.NewTab, CoreLoc.Translated.StrNewTab),
                new DropDownItem<OpenEditedDocumentsEnum>(OpenEditedDocumentsEnum.NewTabInFront,
                    CoreLoc.Translated.StrNewTabInFront)
            };

        private static readonly IEnumerable<DropDownItem<ShowEnum>> _show = new List<DropDownItem<ShowEnum>>
        {
            new DropDownItem<ShowEnum>(ShowEnum.FileNameAndPageLabel, CoreLoc.Translated.StrFileNameAndPageLabel),
            new DropDownItem<ShowEnum>(ShowEnum.FileNameOnly, CoreLoc.Translated.StrFileNameOnly),
            new DropDownItem<ShowEnum>(ShowEnum.PageLabelOnly, CoreLoc.Translated.StrPageLabelOnly),
            new DropDownItem<ShowEnum>(ShowEnum.SheetNameAndSheetNumber, CoreLoc.Translated.StrSheetNameAndSheetNumber),
            new DropDownItem<ShowEnum>(ShowEnum.SheetNameOnly, CoreLoc.Translated.StrSheetNameOnly),
            new DropDownItem<ShowEnum>(ShowEnum.SheetNumberOnly, CoreLoc.Translated.StrSheetNumberOnly)
        };

        private static readonly IEnumerable<DropDownItem<CategoriesEnum>> _categories =
            new List<DropDownItem<CategoriesEnum>>
            {
                new DropDownItem<CategoriesEnum>(CategoriesEnum.Auto, CoreLoc.Translated.StrAuto),
                new DropDownItem<CategoriesEnum>(CategoriesEnum.Manual, CoreLoc.Translated.StrManual),
                new DropDownItem<CategoriesEnum>(CategoriesEnum.Off, CoreLoc.Translated.StrOff)
            };

        #endregion

        #endregion

        /// <summary>
        ///     The key for the PreferencePanelSetsOptions MvvmDialog.
        /// </summary>
        public const string KEY = "SetOptions";

        /// <summary>
        ///     Gets or sets a value indicating whether to [use relative paths].
        /// </summary>
        /// <value>
        ///     <c>true</c> if [use relative paths]; otherwise, <c>false</c>.
        /// </value>
        public bool UseRelativePaths { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether [show path and name].
        /// </summary>
        /// <value>
        ///     <c>true</c> if [show path and name]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowPaths { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether [prompt when page set opens].
        /// </summary>
        /// <value>
        ///     <c>true</c> if [prompt when page set opens]; otherwise, <c>false</c>.
        /// </value>
        public bool DisplayTemplatesPrompt { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether a preview of PDF should be shown
        /// </summary>
        /// <value>
        ///     <c>true</c> if [preview of page is shown]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowPreviewOfPDF { get; set; }

        /// <summary>
        /// Gets the open documents items.
        /// </summary>
        /// <value>
        /// The open documents items.
        /// </value>
        public IEnumerable<DropDownItem<OpenDocumentsEnum>> OpenDocuments => _оpenDocuments;

        /// <summary>
        /// Gets or sets the selected open documents item.
        /// </summary>
        /// <value>
        /// The selected open documents item.
        /// </value>
        public DropDownItem<OpenDocumentsEnum> SelectedOpenDocuments { get; set; }

        /// <summary>
        /// Gets the open edited documents items.
        /// </summary>
        /// <value>
        /// The open edited documents items.
        /// </value>
        public IEnumerable<DropDownItem<OpenEditedDocumentsEnum>> OpenEditedDocuments => _openEditedDocuments;

        /// <summary>
        /// Gets or sets the selected open edited documents item.
        /// </summary>
        /// <value>
        /// The selected open edited documents item.
        /// </value>
        public DropDownItem<OpenEditedDocumentsEnum> SelectedOpenEditedDocuments { get; set; }

        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <value>
        /// The items.
        /// </value>
        public IEnumerable<DropDownItem<ShowEnum>> Show => _show;

        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        /// <value>
        /// The selected item.
        /// </value>
        public DropDownItem<ShowEnum> SelectedShow { get; set; }

        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <value>
        /// The items.
        /// </value>
        public IEnumerable<DropDownItem<CategoriesEnum>> Categories => _categories;

        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        /// <value>
        /// The selected item.
        /// </value>
        public DropDownItem<CategoriesEnum> SelectedCategories { get; set; }

        /// <summary>
        /// Gets the default templates.
        /// </summary>
        /// <value>
        /// The default templates.
        /// </value>
        public static IEnumerable<DropDownItem<string>> DefaultTemplate => _defaultTemplate;

        /// <summary>
        /// Gets or sets the selected default template.
        /// </summary>
        /// <value>
        /// The selected default template.
        /// </value>
        public static DropDownItem<string> SelectedDefaultTemplate { get; set; }

        #region Constructor & Loading

        /// <summary>
        ///     Initializes a new instance of the <see cref="PreferencePanelSetsOptionsViewModel" /> class.
        /// </summary>
        public PreferencePanelSetsOptionsViewModel()
        {
            // Settings are loaded in the constructor, so the bound properties are set before the
            // view reads them.
            LoadSettings();
        }

        /// <summary>
        ///     Loads the currently stored settings.
        /// </summary>
        public void LoadSettings()
        {
            UseRelativePaths = Keg.PageSetDefaultUseRelativePaths;
            ShowPaths = Keg.PageSetDefaultShowPaths;

            // Single throws unless exactly one item matches, so the stored option must be one of
            // the values listed in the matching static list.
            SelectedOpenDocuments =
                OpenDocuments.Single(re => re.Value == Keg.PageSetOpenDocumentOption);
            // This list has no OpenInPlace entry, so a stored OpenInPlace value here would make
            // Single throw.
            SelectedOpenEditedDocuments =
                OpenEditedDocuments.Single(re =>
                    re.Value == Keg.PageSetOpenDocumentEditOption);
            // Label flags win over sheet flags. If the document or page label flag is stored, the
            // sheet flags are ignored. When no flag is set at all, the chain falls through to
            // SheetNameOnly.
            if (Keg.PageSetShowDocumentLabel && Keg.PageSetShowPageLabel)
            {
                SelectedShow =
                    Show.Single(re => re.Value == ShowEnum.FileNameAndPageLabel);
            }
            else if (Keg.PageSetShowPageLabel)
            {
                SelectedShow =
                    Show.Single(re =>
                        re.Value == ShowEnum.PageLabelOnly);
            }
            else if (Keg.PageSetShowDocumentLabel)
            {
                SelectedShow =
                    Show.Single(re =>
                            re.Value == ShowEnum.FileNameOnly);
            }
            else if (Keg.PageSetShowSheetName && Keg.PageSetShowSheetNumber)
            {
                SelectedShow =
                    Show.Single(re =>
                        re.Value == ShowEnum.SheetNameAndSheetNumber);
            }
            else if (Keg.PageSetShowSheetNumber)
            {
                SelectedShow =
                    Show.Single(re =>
                        re.Value == ShowEnum.SheetNumberOnly);
            }
            else
            {
                SelectedShow =
                    Show.Single(re =>
                        re.Value == ShowEnum.SheetNameOnly);
            }

            // The stored mode must be Auto, Manual or Off, or Single throws.
            SelectedCategories = Categories.Single(re => re.Value == Keg.PageSetCategoriesDefaultMode);

            // The list is rebuilt before the lookup below, because that lookup needs the current
            // template names to be present.
            AddTemplatesToComboBox();
            // The stored template is turned into its display name first, because the list items
            // hold display names, not stored names.
            var displayName = PageSetUtilities.GetDisplayTemplateName(Keg.PageSetCategoriesDefaultTemplate);
            // This replaces the default selection made inside AddTemplatesToComboBox. Exactly one
            // item must match, or Single throws.
            SelectedDefaultTemplate =
                DefaultTemplate.Single(re => re.Value.ToString() == displayName);

            DisplayTemplatesPrompt = Keg.PageSetCategoriesDefaultDisplayTemplatesPrompt;
            ShowPreviewOfPDF = Keg.PageSetShowPreviewOfPDF;
        }

        /// <summary>
        /// Adds the templates to combo box.
        /// </summary>
        public static void AddTemplatesToComboBox()
        {
            // The list is cleared first so that repeated loads do not add duplicate entries.
            _defaultTemplate.Clear();
            var templates = PageSetUtilities.GetTemplates();
            // On null the list stays empty and SelectedDefaultTemplate keeps its old value. A
            // later Single over the empty list then throws.
            if (templates == null) return;
            foreach (var item in templates)
            {
                _defaultTemplate.Add(new DropDownItem<string>(item));
            }
            // This selects the localized default template name. The templates returned must
            // contain exactly one entry with that name, or Single throws.
            SelectedDefaultTemplate =
                DefaultTemplate.Single(re => re.Value.ToString() == CoreLoc.Translated.StrDefaultCategoryTemplate);
        }

        #endregion

        /// <summary>
        ///     Updates the settings.
        /// </summary>
        internal void UpdateSettings()
        {
            Keg.PageSetDefaultUseRelativePaths = UseRelativePaths;
            Keg.PageSetDefaultShowPaths = ShowPaths;

            Keg.PageSetOpenDocumentOption = SelectedOpenDocuments.Value;
            Keg.PageSetOpenDocumentEditOption = SelectedOpenEditedDocuments.Value;
            // All four flags are reset before the switch sets only the chosen ones. Without this,
            // flags left over from an earlier choice would stay true. LoadSettings would then
            // decode the wrong option, because label flags take precedence there.
            Keg.PageSetShowDocumentLabel = false;
            Keg.PageSetShowPageLabel = false;
            Keg.PageSetShowSheetName = false;
            Keg.PageSetShowSheetNumber = false;

            // Each case sets the same flag combination that LoadSettings checks for, so saving and
            // then loading gives back the same choice. A ShowEnum value with no case leaves all
            // four flags false, which LoadSettings reads as SheetNameOnly.
            switch (SelectedShow.Value)
            {
                case ShowEnum.FileNameAndPageLabel:
                    Keg.PageSetShowDocumentLabel = true;
                    Keg.PageSetShowPageLabel = true;
                    break;
                case ShowEnum.PageLabelOnly:
                    Keg.PageSetShowPageLabel = true;
                    break;
                case ShowEnum.FileNameOnly:
                    Keg.PageSetShowDocumentLabel = true;
                    break;
                case ShowEnum.SheetNameAndSheetNumber:
                    Keg.PageSetShowSheetName = true;
                    Keg.PageSetShowSheetNumber = true;
                    break;
                case ShowEnum.SheetNumberOnly:
                    Keg.PageSetShowSheetNumber = true;
                    break;
                case ShowEnum.SheetNameOnly:
                    Keg.PageSetShowSheetName = true;
                    break;
            }
            Keg.PageSetCategoriesDefaultMode = SelectedCategories.Value;
            // The display name is mapped back to the stored template name, which is the reverse of
            // the step in LoadSettings.
            Keg.PageSetCategoriesDefaultTemplate = GetDefaultTemplate();
            Keg.PageSetCategoriesDefaultDisplayTemplatesPrompt = DisplayTemplatesPrompt;
            Keg.PageSetShowPreviewOfPDF = ShowPreviewOfPDF;
        }

        private string GetDefaultTemplate()
        {
            // The selected item must be set before this is called. AddTemplatesToComboBox returns
            // early on null templates without setting it.
            return PageSetUtilities.GetTemplateName(SelectedDefaultTemplate.ToString());
        }
      
    }
}
