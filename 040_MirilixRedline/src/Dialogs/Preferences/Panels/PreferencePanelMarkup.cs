/*
 * Markup preference panel that copies eight markup settings between PreferenceKeg and its
 * controls. LoadSettings fills the six check boxes and two drop-down lists, and SaveSettings
 * writes the same fields back in the same pairing, so a value that is loaded and then saved
 * unchanged comes back the same.
 */
using System.Windows.Forms;
using Mirilix.Redline.Properties;
using DradeZa;

namespace Mirilix.Redline.Dialogs.Preferences.Panels
{
    public partial class PreferencePanelMarkup : APreferencePanel
    {
        public PreferencePanelMarkup() {
            InitializeComponent();
        }

        public override string Category {
            get { return Resources.CategoryMarkup; }
        }

        /// <summary>
        /// load settings from PreferenceKeg
        /// </summary>
        internal override void LoadSettings() {
            checkBoxStickyInterractions.Checked = PreferenceKeg.Reuse;
            checkBoxAutoSetAsDefault.Checked = PreferenceKeg.DynamicDefault;
            checkBoxAutoSizeFreeText.Checked = PreferenceKeg.AutoSizeFreeText;
            checkBoxEmbedFonts.Checked = PreferenceKeg.MarkupEmbedFonts;
            checkBoxShowAuthorAndDateInPopup.Checked = PreferenceKeg.ShowAuthorAndDateInPopups;
            checkBoxCopySelectedTextIntoTextMarkups.Checked = PreferenceKeg.CopyTextIntoTextMarkups;
            // The list index stands for the enum value, so the five items must keep the enum's
            // order; for example, enum value 3 selects the fourth item, and a value above 4 makes
            // SelectedIndex throw.
            comboBoxDefaultImageEncoding.SelectedIndex = (int)PreferenceKeg.DefaultImageEncoding;
            // The stored value is used directly as an index into a two-item list, so only 0 or 1
            // can be shown.
            comboBoxDragBehaviorForShapes.SelectedIndex = PreferenceKeg.DragBehaviorForShapes;
        }

        /// <summary>
        /// save settings to PreferenceKeg
        /// </summary>
        internal override void SaveSettings() {
            PreferenceKeg.Reuse = checkBoxStickyInterractions.Checked;
            PreferenceKeg.DynamicDefault = checkBoxAutoSetAsDefault.Checked;
            PreferenceKeg.AutoSizeFreeText = checkBoxAutoSizeFreeText.Checked;
            PreferenceKeg.MarkupEmbedFonts = checkBoxEmbedFonts.Checked;
            PreferenceKeg.ShowAuthorAndDateInPopups = checkBoxShowAuthorAndDateInPopup.Checked;
            PreferenceKeg.CopyTextIntoTextMarkups = checkBoxCopySelectedTextIntoTextMarkups.Checked;
            // The reverse of the load cast: the fourth item, index 3, is saved as enum value 3.
            PreferenceKeg.DefaultImageEncoding = (PDFTypes.ImageTypeEnum)comboBoxDefaultImageEncoding.SelectedIndex;
            PreferenceKeg.DragBehaviorForShapes = comboBoxDragBehaviorForShapes.SelectedIndex;
        }
    }
}
