/*
 * Exposes localized strings as read-only instance properties, each of which returns the member of
 * the same name on the Resources class imported from Properties.Translated. Nothing is stored or
 * cached here, so every get reads Resources again and returns whatever text Resources supplies at
 * that moment. None of the getters touches instance state, so every Translated object returns the
 * same strings, and properties can be read in any order without setup. Adding a string means
 * adding an entry to Resources and a getter here that names it exactly.
 */
using Mirilix.Plugin.Localization.Properties.Translated;

namespace Mirilix.Plugin.Localization
{
    public sealed partial class Translated
    {
        /// <summary>
        /// The link to Resources is by member name and is checked at compile time, so renaming or
        /// removing the entry there stops this getter from building until the names match again. A
        /// null from Resources would be passed straight through, since no fallback text is
        /// supplied.
        /// </summary>
        public string ComboBoxBlendAlphaItems9
        {
            get { return Resources.ComboBoxBlendAlphaItems9; }
        }

        /// <summary>
        /// The un-numbered ComboBoxBlendModeItems and the numbered entries that follow are separate
        /// resource members, not positions in one list. The suffix is only part of the name, and
        /// nothing in this class splits, counts or indexes these entries.
        /// </summary>
        public string ComboBoxBlendModeItems
        {
            get { return Resources.ComboBoxBlendModeItems; }
        }

        public string ComboBoxBlendModeItems6
        {
            get { return Resources.ComboBoxBlendModeItems6; }
        }

        public string ComboBoxBlendModeItems7
        {
            get { return Resources.ComboBoxBlendModeItems7; }
        }

        public string ComboBoxBlendModeItems8
        {
            get { return Resources.ComboBoxBlendModeItems8; }
        }

        public string ComboBoxBlendModeItems9
        {
            get { return Resources.ComboBoxBlendModeItems9; }
        }

        /// <summary>
        /// The BookmarksHeadings entries run from 1 to 8 with no un-numbered base. A ninth would
        /// need its own Resources entry and its own getter here, because nothing enumerates the set
        /// or derives one name from another.
        /// </summary>
        public string ComboBoxBookmarksHeadingsItems1
        {
            get { return Resources.ComboBoxBookmarksHeadingsItems1; }
        }

        public string ComboBoxBookmarksHeadingsItems2
        {
            get { return Resources.ComboBoxBookmarksHeadingsItems2; }
        }

        public string ComboBoxBookmarksHeadingsItems3
        {
            get { return Resources.ComboBoxBookmarksHeadingsItems3; }
        }

        public string ComboBoxBookmarksHeadingsItems4
        {
            get { return Resources.ComboBoxBookmarksHeadingsItems4; }
        }

        public string ComboBoxBookmarksHeadingsItems5
        {
            get { return Resources.ComboBoxBookmarksHeadingsItems5; }
        }

        public string ComboBoxBookmarksHeadingsItems6
        {
            get { return Resources.ComboBoxBookmarksHeadingsItems6; }
        }

        public string ComboBoxBookmarksHeadingsItems7
        {
            get { return Resources.ComboBoxBookmarksHeadingsItems7; }
        }

        public string ComboBoxBookmarksHeadingsItems8
        {
            get { return Resources.ComboBoxBookmarksHeadingsItems8; }
        }

        /// <summary>
        /// There are four CellErrorsAs entries, the base name plus 1 to 3, and each getter reads
        /// only its own entry. Changing the text of one leaves the others as they are.
        /// </summary>
        public string ComboBoxCellErrorsAsItems
        {
            get { return Resources.ComboBoxCellErrorsAsItems; }
        }

        public string ComboBoxCellErrorsAsItems1
        {
            get { return Resources.ComboBoxCellErrorsAsItems1; }
        }

        public string ComboBoxCellErrorsAsItems2
        {
            get { return Resources.ComboBoxCellErrorsAsItems2; }
        }

        public string ComboBoxCellErrorsAsItems3
        {
            get { return Resources.ComboBoxCellErrorsAsItems3; }
        }

        /// <summary>
        /// ColorDepth has a single entry here with no numbered siblings, so any further items for
        /// it would be new Resources members with new getters.
        /// </summary>
        public string ComboBoxColorDepthItems
        {
            get { return Resources.ComboBoxColorDepthItems; }
        }

        public string ComboBoxCommentsItems1
        {
            get { return Resources.ComboBoxCommentsItems1; }
        }

        public string ComboBoxCommentsItems2
        {
            get { return Resources.ComboBoxCommentsItems2; }
        }

        public string ComboBoxDefaultPageItems
        {
            get { return Resources.ComboBoxDefaultPageItems; }
        }

        public string ComboBoxDefaultPageItems1
        {
            get { return Resources.ComboBoxDefaultPageItems1; }
        }

        /// <summary>
        /// The FieldType getters cover the base name and the numbers 2 to 5, five entries in all.
        /// Each is a direct pass-through, so the numbers shown are exactly the names that must
        /// exist in Resources.
        /// </summary>
        public string ComboBoxFieldTypeItems
        {
            get { return Resources.ComboBoxFieldTypeItems; }
        }

        public string ComboBoxFieldTypeItems2
        {
            get { return Resources.ComboBoxFieldTypeItems2; }
        }

        public string ComboBoxFieldTypeItems3
        {
            get { return Resources.ComboBoxFieldTypeItems3; }
        }

        public string ComboBoxFieldTypeItems4
        {
            get { return Resources.ComboBoxFieldTypeItems4; }
        }

        public string ComboBoxFieldTypeItems5
        {
            get { return Resources.ComboBoxFieldTypeItems5; }
        }

        public string ComboBoxGutterItems
        {
            get { return Resources.ComboBoxGutterItems; }
        }

        public string ComboBoxGutterItems1
        {
            get { return Resources.ComboBoxGutterItems1; }
        }

        public string ComboBoxGutterItems2
        {
            get { return Resources.ComboBoxGutterItems2; }
        }

        /// <summary>
        /// Declaration order follows the text of the names, not their numeric value. For example,
        /// Items10 and Items11 sit between Items1 and Items2. Order has no effect on behaviour, so
        /// a new getter can go anywhere in the class.
        /// </summary>
        public string ComboBoxLightingItems
        {
            get { return Resources.ComboBoxLightingItems; }
        }

        public string ComboBoxLightingItems1
        {
            get { return Resources.ComboBoxLightingItems1; }
        }

        public string ComboBoxLightingItems10
        {
            get { return Resources.ComboBoxLightingItems10; }
        }

        public string ComboBoxLightingItems11
        {
            get { return Resources.ComboBoxLightingItems11; }
        }

        public string ComboBoxLightingItems2
        {
            get { return Resources.ComboBoxLightingItems2; }
        }

        public string ComboBoxLightingItems4
        {
            get { return Resources.ComboBoxLightingItems4; }
        }

        public string ComboBoxLightingItems5
        {
            get { return Resources.ComboBoxLightingItems5; }
        }

        public string ComboBoxLightingItems6
        {
            get { return Resources.ComboBoxLightingItems6; }
        }

        public string ComboBoxLightingItems7
        {
            get { return Resources.ComboBoxLightingItems7; }
        }

        public string ComboBoxLightingItems8
        {
            get { return Resources.ComboBoxLightingItems8; }
        }

        public string ComboBoxLightingItems9
        {
            get { return Resources.ComboBoxLightingItems9; }
        }

        /// <summary>
        /// The _ConfigureEmail suffix is part of the resource name. ComboBoxModeItems2 further down
        /// has no suffix and reads a different member, so no link between these entries is enforced
        /// here.
        /// </summary>
        public string ComboBoxModeItems_ConfigureEmail
        {
            get { return Resources.ComboBoxModeItems_ConfigureEmail; }
        }

        public string ComboBoxModeItems1_ConfigureEmail
        {
            get { return Resources.ComboBoxModeItems1_ConfigureEmail; }
        }

        public string ComboBoxModeItems2
        {
            get { return Resources.ComboBoxModeItems2; }
        }

        public string ComboBoxOffsetFromCornerItems
        {
            get { return Resources.ComboBoxOffsetFromCornerItems; }
        }

        public string ComboBoxOffsetFromCornerItems1
        {
            get { return Resources.ComboBoxOffsetFromCornerItems1; }
        }

        public string ComboBoxOffsetFromCornerItems2
        {
            get { return Resources.ComboBoxOffsetFromCornerItems2; }
        }

        /// <summary>
        /// The four page-setup variants differ only in their tab suffix, and each reads its own
        /// string. Choosing which variant to show is left to the code that reads them, since these
        /// getters take no arguments.
        /// </summary>
        public string ComboBoxPageSetupItems_ExcelPageSetupTab
        {
            get { return Resources.ComboBoxPageSetupItems_ExcelPageSetupTab; }
        }

        public string ComboBoxPageSetupItems_PPTPageSetupTab
        {
            get { return Resources.ComboBoxPageSetupItems_PPTPageSetupTab; }
        }

        public string ComboBoxPageSetupItems_RevitPageSetupTab
        {
            get { return Resources.ComboBoxPageSetupItems_RevitPageSetupTab; }
        }

        public string ComboBoxPageSetupItems_WordPageSetupTab
        {
            get { return Resources.ComboBoxPageSetupItems_WordPageSetupTab; }
        }

        public string ComboBoxPageSetupSelectItems
        {
            get { return Resources.ComboBoxPageSetupSelectItems; }
        }

        /// <summary>
        /// The PlotScale set is numbered 1 to 32 with each number present once, 32 getters in all.
        /// They appear in text order: 1, 10 to 19, 2, 20 to 29, 3, 30 to 32, then 4 to 9. Finding
        /// one by eye means following that order rather than counting down the list.
        /// </summary>
        public string ComboBoxPlotScaleItems1
        {
            get { return Resources.ComboBoxPlotScaleItems1; }
        }

        public string ComboBoxPlotScaleItems10
        {
            get { return Resources.ComboBoxPlotScaleItems10; }
        }

        public string ComboBoxPlotScaleItems11
        {
            get { return Resources.ComboBoxPlotScaleItems11; }
        }

        public string ComboBoxPlotScaleItems12
        {
            get { return Resources.ComboBoxPlotScaleItems12; }
        }

        public string ComboBoxPlotScaleItems13
        {
            get { return Resources.ComboBoxPlotScaleItems13; }
        }

        public string ComboBoxPlotScaleItems14
        {
            get { return Resources.ComboBoxPlotScaleItems14; }
        }

        public string ComboBoxPlotScaleItems15
        {
            get { return Resources.ComboBoxPlotScaleItems15; }
        }

        public string ComboBoxPlotScaleItems16
        {
            get { return Resources.ComboBoxPlotScaleItems16; }
        }

        public string ComboBoxPlotScaleItems17
        {
            get { return Resources.ComboBoxPlotScaleItems17; }
        }

        public string ComboBoxPlotScaleItems18
        {
            get { return Resources.ComboBoxPlotScaleItems18; }
        }

        public string ComboBoxPlotScaleItems19
        {
            get { return Resources.ComboBoxPlotScaleItems19; }
        }

        public string ComboBoxPlotScaleItems2
        {
            get { return Resources.ComboBoxPlotScaleItems2; }
        }

        public string ComboBoxPlotScaleItems20
        {
            get { return Resources.ComboBoxPlotScaleItems20; }
        }

        public string ComboBoxPlotScaleItems21
        {
            get { return Resources.ComboBoxPlotScaleItems21; }
        }

        public string ComboBoxPlotScaleItems22
        {
            get { return Resources.ComboBoxPlotScaleItems22; }
        }

        public string ComboBoxPlotScaleItems23
        {
            get { return Resources.ComboBoxPlotScaleItems23; }
        }

        public string ComboBoxPlotScaleItems24
        {
            get { return Resources.ComboBoxPlotScaleItems24; }
        }

        public string ComboBoxPlotScaleItems25
        {
            get { return Resources.ComboBoxPlotScaleItems25; }
        }

        public string ComboBoxPlotScaleItems26
        {
            get { return Resources.ComboBoxPlotScaleItems26; }
        }

        public string ComboBoxPlotScaleItems27
        {
            get { return Resources.ComboBoxPlotScaleItems27; }
        }

        public string ComboBoxPlotScaleItems28
        {
            get { return Resources.ComboBoxPlotScaleItems28; }
        }

        public string ComboBoxPlotScaleItems29
        {
            get { return Resources.ComboBoxPlotScaleItems29; }
        }

        public string ComboBoxPlotScaleItems3
        {
            get { return Resources.ComboBoxPlotScaleItems3; }
        }

        public string ComboBoxPlotScaleItems30
        {
            get { return Resources.ComboBoxPlotScaleItems30; }
        }

        public string ComboBoxPlotScaleItems31
        {
            get { return Resources.ComboBoxPlotScaleItems31; }
        }

        public string ComboBoxPlotScaleItems32
        {
            get { return Resources.ComboBoxPlotScaleItems32; }
        }

        public string ComboBoxPlotScaleItems4
        {
            get { return Resources.ComboBoxPlotScaleItems4; }
        }

        public string ComboBoxPlotScaleItems5
        {
            get { return Resources.ComboBoxPlotScaleItems5; }
        }

        public string ComboBoxPlotScaleItems6
        {
            get { return Resources.ComboBoxPlotScaleItems6; }
        }

        public string ComboBoxPlotScaleItems7
        {
            get { return Resources.ComboBoxPlotScaleItems7; }
        }

        public string ComboBoxPlotScaleItems8
        {
            get { return Resources.ComboBoxPlotScaleItems8; }
        }

        public string ComboBoxPlotScaleItems9
        {
            get { return Resources.ComboBoxPlotScaleItems9; }
        }

        /// <summary>
        /// PrinterTypeItems1 is the only printer-type getter in this class, and it reads just that
        /// numbered entry.
        /// </summary>
        public string ComboBoxPrinterTypeItems1
        {
            get { return Resources.ComboBoxPrinterTypeItems1; }
        }

        /// <summary>
        /// PrintQuality has a base name and a 1 entry, and PrintStyle below has a base name plus 1
        /// to 3. As elsewhere, each getter stands alone and none is built from another.
        /// </summary>
        public string ComboBoxPrintQualityItems
        {
            get { return Resources.ComboBoxPrintQualityItems; }
        }

        public string ComboBoxPrintQualityItems1
        {
            get { return Resources.ComboBoxPrintQualityItems1; }
        }

        public string ComboBoxPrintStyleItems
        {
            get { return Resources.ComboBoxPrintStyleItems; }
        }

        public string ComboBoxPrintStyleItems1
        {
            get { return Resources.ComboBoxPrintStyleItems1; }
        }

        public string ComboBoxPrintStyleItems2
        {
            get { return Resources.ComboBoxPrintStyleItems2; }
        }

        public string ComboBoxPrintStyleItems3
        {
            get { return Resources.ComboBoxPrintStyleItems3; }
        }

        /// <summary>
        /// The RasterImageQuality getters cover 1, 4, 5 and 6. Each name has to match a Resources
        /// member exactly for this class to compile.
        /// </summary>
        public string ComboBoxRasterImageQualityItems1
        {
            get { return Resources.ComboBoxRasterImageQualityItems1; }
        }

        public string ComboBoxRasterImageQualityItems4
        {
            get { return Resources.ComboBoxRasterImageQualityItems4; }
        }

        public string ComboBoxRasterImageQualityItems5
        {
            get { return Resources.ComboBoxRasterImageQualityItems5; }
        }

        public string ComboBoxRasterImageQualityItems6
        {
            get { return Resources.ComboBoxRasterImageQualityItems6; }
        }

        public string ComboBoxRasterQualityItems3
        {
            get { return Resources.ComboBoxRasterQualityItems3; }
        }

        /// <summary>
        /// Reduce3DContentDPI has four entries, the base name plus 1 to 3. The getters return only
        /// text, so any number a caller needs has to be parsed by that caller.
        /// </summary>
        public string ComboBoxReduce3DContentDPIItems
        {
            get { return Resources.ComboBoxReduce3DContentDPIItems; }
        }

        public string ComboBoxReduce3DContentDPIItems1
        {
            get { return Resources.ComboBoxReduce3DContentDPIItems1; }
        }

        public string ComboBoxReduce3DContentDPIItems2
        {
            get { return Resources.ComboBoxReduce3DContentDPIItems2; }
        }

        public string ComboBoxReduce3DContentDPIItems3
        {
            get { return Resources.ComboBoxReduce3DContentDPIItems3; }
        }

        /// <summary>
        /// RenderingMode has fifteen entries, the base name plus 1 to 14. They are listed in text
        /// order, so 10 to 14 come right after 1 and 2 follows them.
        /// </summary>
        public string ComboBoxRenderingModeItems
        {
            get { return Resources.ComboBoxRenderingModeItems; }
        }

        public string ComboBoxRenderingModeItems1
        {
            get { return Resources.ComboBoxRenderingModeItems1; }
        }

        public string ComboBoxRenderingModeItems10
        {
            get { return Resources.ComboBoxRenderingModeItems10; }
        }

        public string ComboBoxRenderingModeItems11
        {
            get { return Resources.ComboBoxRenderingModeItems11; }
        }

        public string ComboBoxRenderingModeItems12
        {
            get { return Resources.ComboBoxRenderingModeItems12; }
        }

        public string ComboBoxRenderingModeItems13
        {
            get { return Resources.ComboBoxRenderingModeItems13; }
        }

        public string ComboBoxRenderingModeItems14
        {
            get { return Resources.ComboBoxRenderingModeItems14; }
        }

        public string ComboBoxRenderingModeItems2
        {
            get { return Resources.ComboBoxRenderingModeItems2; }
        }

        public string ComboBoxRenderingModeItems3
        {
            get { return Resources.ComboBoxRenderingModeItems3; }
        }

        public string ComboBoxRenderingModeItems4
        {
            get { return Resources.ComboBoxRenderingModeItems4; }
        }

        public string ComboBoxRenderingModeItems5
        {
            get { return Resources.ComboBoxRenderingModeItems5; }
        }

        public string ComboBoxRenderingModeItems6
        {
            get { return Resources.ComboBoxRenderingModeItems6; }
        }

        public string ComboBoxRenderingModeItems7
        {
            get { return Resources.ComboBoxRenderingModeItems7; }
        }

        public string ComboBoxRenderingModeItems8
        {
            get { return Resources.ComboBoxRenderingModeItems8; }
        }

        public string ComboBoxRenderingModeItems9
        {
            get { return Resources.ComboBoxRenderingModeItems9; }
        }

        /// <summary>
        /// SelectType has the base name plus 1 to 3, and ShowRevisions below has the base name plus
        /// 1 and 2. Every getter is a single read with no side effects.
        /// </summary>
        public string ComboBoxSelectTypeItems
        {
            get { return Resources.ComboBoxSelectTypeItems; }
        }

        public string ComboBoxSelectTypeItems1
        {
            get { return Resources.ComboBoxSelectTypeItems1; }
        }

        public string ComboBoxSelectTypeItems2
        {
            get { return Resources.ComboBoxSelectTypeItems2; }
        }

        public string ComboBoxSelectTypeItems3
        {
            get { return Resources.ComboBoxSelectTypeItems3; }
        }

        public string ComboBoxShowRevisionsItems
        {
            get { return Resources.ComboBoxShowRevisionsItems; }
        }

        public string ComboBoxShowRevisionsItems1
        {
            get { return Resources.ComboBoxShowRevisionsItems1; }
        }

        public string ComboBoxShowRevisionsItems2
        {
            get { return Resources.ComboBoxShowRevisionsItems2; }
        }

        /// <summary>
        /// SlidesPerPage has six entries, the base name plus 1 to 5. Each returns a string rather
        /// than a count, and this class does no conversion.
        /// </summary>
        public string ComboBoxSlidesPerPageItems
        {
            get { return Resources.ComboBoxSlidesPerPageItems; }
        }

        public string ComboBoxSlidesPerPageItems1
        {
            get { return Resources.ComboBoxSlidesPerPageItems1; }
        }

        public string ComboBoxSlidesPerPageItems2
        {
            get { return Resources.ComboBoxSlidesPerPageItems2; }
        }

        public string ComboBoxSlidesPerPageItems3
        {
            get { return Resources.ComboBoxSlidesPerPageItems3; }
        }

        public string ComboBoxSlidesPerPageItems4
        {
            get { return Resources.ComboBoxSlidesPerPageItems4; }
        }

        public string ComboBoxSlidesPerPageItems5
        {
            get { return Resources.ComboBoxSlidesPerPageItems5; }
        }

        /// <summary>
        /// The Style and Units getters start at 1 and have no un-numbered base in this class. Like
        /// all the others, each one reads only its own entry.
        /// </summary>
        public string ComboBoxStyleItems1
        {
            get { return Resources.ComboBoxStyleItems1; }
        }

        public string ComboBoxStyleItems2
        {
            get { return Resources.ComboBoxStyleItems2; }
        }

        public string ComboBoxStyleItems3
        {
            get { return Resources.ComboBoxStyleItems3; }
        }

        public string ComboBoxUnitsItems1
        {
            get { return Resources.ComboBoxUnitsItems1; }
        }

        /// <summary>
        /// Version has five entries, the base name plus 1 to 4. They are plain text, and nothing
        /// here compares or orders them as versions.
        /// </summary>
        public string ComboBoxVersionItems
        {
            get { return Resources.ComboBoxVersionItems; }
        }

        public string ComboBoxVersionItems1
        {
            get { return Resources.ComboBoxVersionItems1; }
        }

        public string ComboBoxVersionItems2
        {
            get { return Resources.ComboBoxVersionItems2; }
        }

        public string ComboBoxVersionItems3
        {
            get { return Resources.ComboBoxVersionItems3; }
        }

        public string ComboBoxVersionItems4
        {
            get { return Resources.ComboBoxVersionItems4; }
        }

        /// <summary>
        /// From here on the getters are no longer ComboBox entries. They work the same way, as a
        /// single pass-through read of the matching Resources member.
        /// </summary>
        public string CommandGroupTitle
        {
            get { return Resources.CommandGroupTitle; }
        }

        public string ConfigureToolStripMenuItem
        {
            get { return Resources.ConfigureToolStripMenuItem; }
        }

        public string ContentsToolStripMenuItem
        {
            get { return Resources.ContentsToolStripMenuItem; }
        }

        public string ConvertFolder
        {
            get { return Resources.ConvertFolder; }
        }

        /// <summary>
        /// Default compiles as a property name because the C# keyword is the lowercase default.
        /// Code reading it must use this exact casing.
        /// </summary>
        public string Default
        {
            get { return Resources.Default; }
        }

        /// <summary>
        /// Only the text is returned. No date is read or formatted here, so any current date the
        /// wording refers to has to be produced by the code using it.
        /// </summary>
        public string DefaultCurrentDate
        {
            get { return Resources.DefaultCurrentDate; }
        }

        /// <summary>
        /// As with DefaultCurrentDate, no user name is looked up. The getter returns only the
        /// stored text.
        /// </summary>
        public string DefaultCurrentUser
        {
            get { return Resources.DefaultCurrentUser; }
        }

        public string DefaultNo
        {
            get { return Resources.DefaultNo; }
        }

        public string DefaultNone
        {
            get { return Resources.DefaultNone; }
        }

        /// <summary>
        /// DefaultPrinterPageSize is text only and does not query any printer. DefaultYes and
        /// DefaultNo below are likewise strings, not booleans.
        /// </summary>
        public string DefaultPrinterPageSize
        {
            get { return Resources.DefaultPrinterPageSize; }
        }

        public string DefaultYes
        {
            get { return Resources.DefaultYes; }
        }

        public string DeleteToolStripMenuItem
        {
            get { return Resources.DeleteToolStripMenuItem; }
        }

        public string DirectoryToolStripMenuItem
        {
            get { return Resources.DirectoryToolStripMenuItem; }
        }

        public string EditToolStripMenuItem
        {
            get { return Resources.EditToolStripMenuItem; }
        }

        /// <summary>
        /// The Email strings are returned as stored, with no formatting. If a message contains
        /// placeholders, for example for a file name, the caller must fill them in.
        /// </summary>
        public string EmailErrMsgFileNotFound
        {
            get { return Resources.EmailErrMsgFileNotFound; }
        }

        public string EmailMsgAddingAttachments
        {
            get { return Resources.EmailMsgAddingAttachments; }
        }

        public string EmailMsgEnterZipFileName
        {
            get { return Resources.EmailMsgEnterZipFileName; }
        }

        public string EmailMsgFinishing
        {
            get { return Resources.EmailMsgFinishing; }
        }

        public string EmailMsgLaunchingDefaultClient
        {
            get { return Resources.EmailMsgLaunchingDefaultClient; }
        }

        public string EmailMsgLaunchingOutlook
        {
            get { return Resources.EmailMsgLaunchingOutlook; }
        }

        public string EmailMsgSendingViaSMTP
        {
            get { return Resources.EmailMsgSendingViaSMTP; }
        }

        public string EmailMsgTitleEmailing
        {
            get { return Resources.EmailMsgTitleEmailing; }
        }

        public string EmailMsgZippingAttachments
        {
            get { return Resources.EmailMsgZippingAttachments; }
        }

        /// <summary>
        /// Only the question text is returned. No dialog is shown and no deletion takes place in
        /// this getter.
        /// </summary>
        public string EmailQuestionAreYouSureYouWantToDelete
        {
            get { return Resources.EmailQuestionAreYouSureYouWantToDelete; }
        }

        public string Enable
        {
            get { return Resources.Enable; }
        }

        /// <summary>
        /// Each ERR_STR entry is paired with an _EXP entry, and the two are independent lookups. A
        /// change to one of the pair does not affect the other.
        /// </summary>
        public string ERR_STR_MIRILIX_EXPRESS
        {
            get { return Resources.ERR_STR_MIRILIX_EXPRESS; }
        }

        public string ERR_STR_MIRILIX_EXPRESS_EXP
        {
            get { return Resources.ERR_STR_MIRILIX_EXPRESS_EXP; }
        }

        public string ERR_STR_CREATING_FILE
        {
            get { return Resources.ERR_STR_CREATING_FILE; }
        }

        public string ERR_STR_CREATING_FILE_EXP
        {
            get { return Resources.ERR_STR_CREATING_FILE_EXP; }
        }

        public string ERR_STR_DISPLAY_SETTINGS
        {
            get { return Resources.ERR_STR_DISPLAY_SETTINGS; }
        }

        public string ERR_STR_DISPLAY_SETTINGS_EXP
        {
            get { return Resources.ERR_STR_DISPLAY_SETTINGS_EXP; }
        }

        /// <summary>
        /// This getter needs no setup on the Translated instance, since it reads no fields.
        /// </summary>
        public string ERR_STR_DISPLAYING_ABOUT_SCREEN
        {
            get { return Resources.ERR_STR_DISPLAYING_ABOUT_SCREEN; }
        }
    }
}
