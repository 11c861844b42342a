/*
 * Exposes localized text as read-only instance properties of the partial Translated class. Each
 * getter forwards to the member of the same name on Properties.Translated.Resources and keeps no
 * field of its own, so every read asks that class again. Nothing here formats or combines strings;
 * callers get the resource text exactly as stored. Several of these names are also read through
 * CoreLoc.Translated by Utilities when keywords are translated.
 */
using System.Resources;
namespace Mirilix.Plugin.Localization
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public sealed partial class Translated
    {
        /// <summary>
        /// Like every property in this file, this has only a getter and no backing field, so it
        /// reflects whatever Properties.Translated.Resources returns at the moment of the read, not
        /// a value captured when the Translated instance was created.
        /// </summary>
        public string QuestionPrinterConfigFileChanged
        {
            get => Properties.Translated.Resources.QuestionPrinterConfigFileChanged;
        }

        public string StrCleanTemp
        {
            get => Properties.Translated.Resources.StrCleanTemp;
        }

        public string StrFailed
        {
            get => Properties.Translated.Resources.StrFailed;
        }

        public string StrFailedCommWithRevit
        {
            get => Properties.Translated.Resources.StrFailedCommWithRevit;
        }

        public string StrSignIn
        {
            get => Properties.Translated.Resources.StrSignIn;
        }

        public string StrSignOut
        {
            get => Properties.Translated.Resources.StrSignOut;
        }

        /// <summary>
        /// The getter names the resource member directly, so a property name and its resource
        /// member must be renamed together or the build fails; the spelling stands as the resource
        /// key has it.
        /// </summary>
        public string StrTechnicalSupportInquirty
        {
            get => Properties.Translated.Resources.StrTechnicalSupportInquirty;
        }

        public string StrTermsEllipses
        {
            get => Properties.Translated.Resources.StrTermsEllipses;
        }

        public string SubProductExcel
        {
            get => Properties.Translated.Resources.SubProductExcel;
        }

        public string SubProductOutlook
        {
            get => Properties.Translated.Resources.SubProductOutlook;
        }

        public string SubProductPlugin
        {
            get => Properties.Translated.Resources.SubProductPlugin;
        }

        public string SubProductPowerPoint
        {
            get => Properties.Translated.Resources.SubProductPowerPoint;
        }

        public string SubProductPSEngine
        {
            get => Properties.Translated.Resources.SubProductPSEngine;
        }

        public string SubProductRevitPlugin
        {
            get => Properties.Translated.Resources.SubProductRevitPlugin;
        }

        public string SubProductWord
        {
            get => Properties.Translated.Resources.SubProductWord;
        }

        /// <summary>
        /// Contact and link text comes from the resource set like any other string, so changing it
        /// means editing the resources, not this class.
        /// </summary>
        public string SupportEmail
        {
            get => Properties.Translated.Resources.SupportEmail;
        }

        public string CompanyURL
        {
            get => Properties.Translated.Resources.CompanyURL;
        }

        public string ErrorSyncPageSizePerm
        {
            get => Properties.Translated.Resources.ErrorSyncPageSizePerm;
        }

        /// <summary>
        /// Each property maps to exactly one resource member; there is no fallback text here if a
        /// resource entry is empty.
        /// </summary>
        public string EULAShortStapler
        {
            get => Properties.Translated.Resources.EULAShortStapler;
        }

        public string MsgInstallPrinterFailed
        {
            get => Properties.Translated.Resources.MsgInstallPrinterFailed;
        }

        public string MsgInstallPrinterSucceeded
        {
            get => Properties.Translated.Resources.MsgInstallPrinterSucceeded;
        }

        public string MsgReinstallPrinterFailed
        {
            get => Properties.Translated.Resources.MsgReinstallPrinterFailed;
        }

        public string MsgUninstallPrinterFailed
        {
            get => Properties.Translated.Resources.MsgUninstallPrinterFailed;
        }

        public string MsgUninstallPrinterSucceeded
        {
            get => Properties.Translated.Resources.MsgUninstallPrinterSucceeded;
        }

        public string MsgValAlreadyExists
        {
            get => Properties.Translated.Resources.MsgValAlreadyExists;
        }

        public string StrRevu
        {
            get => Properties.Translated.Resources.StrRevu;
        }

        public string StrTermsUrl
        {
            get => Properties.Translated.Resources.StrTermsUrl;
        }

        public string BatchMsgLayoutPlotAll
        {
            get => Properties.Translated.Resources.BatchMsgLayoutPlotAll;
        }

        public string BatchMsgLayoutPlotSelected
        {
            get => Properties.Translated.Resources.BatchMsgLayoutPlotSelected;
        }

        public string BatchMsgLayoutShowAll
        {
            get => Properties.Translated.Resources.BatchMsgLayoutShowAll;
        }

        /// <summary>
        /// Utilities reads a member of this name through CoreLoc.Translated both as the exact
        /// translation of "Native" and as the replacement for a leading "Native" prefix, so its
        /// text is matched in both directions.
        /// </summary>
        public string StrNative
        {
            get => Properties.Translated.Resources.StrNative;
        }

        /// <summary>
        /// Used the same way for "Slide": an exact match, plus prefix replacement in
        /// GetLocalizedKeyword and the reverse prefix check in GetUnlocalizedKeyword.
        /// </summary>
        public string StrSlide
        {
            get => Properties.Translated.Resources.StrSlide;
        }

        public string StrPages
        {
            get => Properties.Translated.Resources.StrPages;
        }

        public string StrSheets
        {
            get => Properties.Translated.Resources.StrSheets;
        }

        public string StrViews
        {
            get => Properties.Translated.Resources.StrViews;
        }

        /// <summary>
        /// Counterpart of the "*Current*" keyword in Utilities; the reverse lookup compares by
        /// exact equality, so the translated text must be unique among the keyword strings.
        /// </summary>
        public string StrCurrentAsterisks
        {
            get => Properties.Translated.Resources.StrCurrentAsterisks;
        }

        /// <summary>
        /// The All… strings below pair one-to-one with the ALL_* keyword constants in Utilities,
        /// which maps them in both directions.
        /// </summary>
        public string StrAllPages
        {
            get => Properties.Translated.Resources.StrAllPages;
        }

        public string StrAllLayouts
        {
            get => Properties.Translated.Resources.StrAllLayouts;
        }

        public string StrAllViews
        {
            get => Properties.Translated.Resources.StrAllViews;
        }

        public string StrAllPagesByName
        {
            get => Properties.Translated.Resources.StrAllPagesByName;
        }

        public string StrAllViewsByName
        {
            get => Properties.Translated.Resources.StrAllViewsByName;
        }

        public string StrAllLayoutsByName
        {
            get => Properties.Translated.Resources.StrAllLayoutsByName;
        }

        public string StrAllSheetsByName
        {
            get => Properties.Translated.Resources.StrAllSheetsByName;
        }

        public string StrAllSlidesByName
        {
            get => Properties.Translated.Resources.StrAllSlidesByName;
        }

        /// <summary>
        /// The five tab labels are what GetDescriptorWithTabLabel returns for Layout, Page, Sheet,
        /// Slide and View; any other descriptor gets the untranslated "Tab:" instead.
        /// </summary>
        public string StrLayoutTab
        {
            get => Properties.Translated.Resources.StrLayoutTab;
        }

        public string StrViewTab
        {
            get => Properties.Translated.Resources.StrViewTab;
        }

        public string StrPageTab
        {
            get => Properties.Translated.Resources.StrPageTab;
        }

        public string StrSheetTab
        {
            get => Properties.Translated.Resources.StrSheetTab;
        }

        public string StrSlideTab
        {
            get => Properties.Translated.Resources.StrSlideTab;
        }

        /// <summary>
        /// Replaces the "Sec" part of page keywords after the page word has been replaced, and is
        /// swapped back to "Sec" when a localized page keyword is turned back into its English
        /// form.
        /// </summary>
        public string StrWordSec
        {
            get => Properties.Translated.Resources.StrWordSec;
        }

        public string StrMODEL
        {
            get => Properties.Translated.Resources.StrMODEL;
        }

        public string StrPLAN
        {
            get => Properties.Translated.Resources.StrPLAN;
        }

        public string StrCurrent
        {
            get => Properties.Translated.Resources.StrCurrent;
        }

        public string StrTXTEXP
        {
            get => Properties.Translated.Resources.StrTXTEXP;
        }

        public string StrSETVAR
        {
            get => Properties.Translated.Resources.StrSETVAR;
        }

        public string StrZOOM
        {
            get => Properties.Translated.Resources.StrZOOM;
        }

        public string StrZOOM_PREV
        {
            get => Properties.Translated.Resources.StrZOOM_PREV;
        }

        /// <summary>
        /// Adding another string follows the same pattern: a get-only property forwarding to a
        /// same-named member that must exist on Properties.Translated.Resources.
        /// </summary>
        public string StrUNDO
        {
            get => Properties.Translated.Resources.StrUNDO;
        }
    }
}
