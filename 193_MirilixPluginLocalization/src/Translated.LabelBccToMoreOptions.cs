/*
 * Exposes localized interface text as read-only instance properties of the partial class
 * Translated. Each getter forwards to the static member of the same name on
 * Properties.Translated.Resources. Nothing is cached, combined or reformatted here: every read
 * goes straight to that member and hands back its string as is. This part holds no state and needs
 * no call order, and any instance of Translated returns the same text as any other, because only
 * static members are read.
 */
namespace Mirilix.Plugin.Localization
{
    /// <summary>
    /// This is a pointer to the Internalized resource strings.
    /// </summary>
    public sealed partial class Translated
    {
        /// <summary>
        /// Has only a getter, so callers can read this text but never replace it through the
        /// property. No backing field stores the value; each read asks the resource member again.
        /// </summary>
        public string LabelBcc
        {
            // The property name and the resource member name are identical, and the access is
            // bound at compile time. Renaming either side without the other stops the build, which
            // keeps the two lists in step.
            get { return Properties.Translated.Resources.LabelBcc; }
        }

        /// <summary>
        /// Follows the same pass-through pattern as the getters before it. The returned string is
        /// whatever the resource member yields at the moment of the call, not a copy taken when the
        /// instance was created.
        /// </summary>
        public string LabelBlendAlpha
        {
            get { return Properties.Translated.Resources.LabelBlendAlpha; }
        }

        /// <summary>
        /// The underscore suffix is part of the resource member's name. This property therefore
        /// reads its own entry and shares no text with any other member whose name begins the same
        /// way.
        /// </summary>
        public string LabelBlendMode_SubConfigurationForm
        {
            get
            {
                // The braced getter body behaves exactly like the one-line getters. The layout
                // differs only because the member name is long, and nothing else is done before
                // returning.
                return Properties.Translated.Resources.LabelBlendMode_SubConfigurationForm;
            }
        }

        /// <summary>
        /// LabelBottom, LabelLeft, LabelRight and LabelTop each read a separate resource entry.
        /// Changing the text of one leaves the other three as they were.
        /// </summary>
        public string LabelBottom
        {
            get { return Properties.Translated.Resources.LabelBottom; }
        }

        public string LabelBrowseTemplate
        {
            get
            {
                return Properties.Translated.Resources.LabelBrowseTemplate;
            }
        }

        /// <summary>
        /// LabelCaption_PromptForPassword and LabelCaption_SelectionForm read two distinct entries.
        /// Their suffixes keep the keys apart, so each caption can be translated on its own.
        /// </summary>
        public string LabelCaption_PromptForPassword
        {
            get
            {
                return Properties.Translated.Resources.LabelCaption_PromptForPassword;
            }
        }

        public string LabelCaption_SelectionForm
        {
            get
            {
                return Properties.Translated.Resources.LabelCaption_SelectionForm;
            }
        }

        /// <summary>
        /// LabelBcc, LabelCc and LabelTo are three independent properties over three independent
        /// entries. No text is derived from another, so each must be present on the resource side.
        /// </summary>
        public string LabelCc
        {
            get { return Properties.Translated.Resources.LabelCc; }
        }

        public string LabelCellErrorsAs
        {
            get
            {
                return Properties.Translated.Resources.LabelCellErrorsAs;
            }
        }

        /// <summary>
        /// LabelCenterThePlotX and LabelCenterThePlotY read separate entries. Callers needing both
        /// texts must read both properties, since neither one includes the other.
        /// </summary>
        public string LabelCenterThePlotX
        {
            get { return Properties.Translated.Resources.LabelCenterThePlotX; }
        }

        public string LabelCenterThePlotY
        {
            get { return Properties.Translated.Resources.LabelCenterThePlotY; }
        }

        public string LabelColor
        {
            get { return Properties.Translated.Resources.LabelColor; }
        }

        public string LabelComments
        {
            get { return Properties.Translated.Resources.LabelComments; }
        }

        /// <summary>
        /// The name is used exactly as the resource member spells it. Any change to its spelling
        /// must be made on both sides at once for the access to compile.
        /// </summary>
        public string LabelCompver
        {
            get { return Properties.Translated.Resources.LabelCompver; }
        }

        public string LabelConfiguration
        {
            get { return Properties.Translated.Resources.LabelConfiguration; }
        }

        public string LabelConfirmOpen
        {
            get
            {
                return Properties.Translated.Resources.LabelConfirmOpen;
            }
        }

        /// <summary>
        /// Returns the stored string unchanged. Any trimming, formatting or placeholder filling is
        /// left to the caller, because the getter does nothing but return the member's value.
        /// </summary>
        public string LabelCurrentDefault
        {
            get { return Properties.Translated.Resources.LabelCurrentDefault; }
        }

        public string LabelCustom
        {
            get { return Properties.Translated.Resources.LabelCustom; }
        }

        /// <summary>
        /// The Acad suffix belongs to the resource member name. LabelDefaultRenderingModeAcad,
        /// LabelHeightAcad, LabelPageSizeAcad and LabelWidthAcad carry the same suffix, and each
        /// reads a different entry.
        /// </summary>
        public string LabelDefaultBackgroundColorsAcad
        {
            get
            {
                return Properties.Translated.Resources.LabelDefaultBackgroundColorsAcad;
            }
        }

        public string LabelDefaultColorDepth
        {
            get
            {
                return Properties.Translated.Resources.LabelDefaultColorDepth;
            }
        }

        public string LabelDefaultForAll
        {
            get { return Properties.Translated.Resources.LabelDefaultForAll; }
        }

        /// <summary>
        /// Like every getter in this part, it takes no arguments and has no side effects here. It
        /// can be read repeatedly or from several places without any order between calls.
        /// </summary>
        public string LabelDefaultLighting
        {
            get
            {
                return Properties.Translated.Resources.LabelDefaultLighting;
            }
        }

        public string LabelDefaultPage
        {
            get { return Properties.Translated.Resources.LabelDefaultPage; }
        }

        public string LabelDefaultRenderingModeAcad
        {
            get
            {
                return Properties.Translated.Resources.LabelDefaultRenderingModeAcad;
            }
        }

        public string LabelDefaultSaveAsType
        {
            get
            {
                return Properties.Translated.Resources.LabelDefaultSaveAsType;
            }
        }

        public string LabelDelimiter
        {
            get { return Properties.Translated.Resources.LabelDelimiter; }
        }

        public string LabelDesc
        {
            get { return Properties.Translated.Resources.LabelDesc; }
        }

        /// <summary>
        /// The identifier must match the resource member character for character, exactly as
        /// written here. A spelling that matches only one side stops the build rather than
        /// returning empty text.
        /// </summary>
        public string LabelDiplayPageSizeFilter
        {
            get
            {
                return Properties.Translated.Resources.LabelDiplayPageSizeFilter;
            }
        }

        public string LabelDPI
        {
            get { return Properties.Translated.Resources.LabelDPI; }
        }

        public string LabelDragMessage
        {
            get { return Properties.Translated.Resources.LabelDragMessage; }
        }

        public string LabelDrawingUnits
        {
            get { return Properties.Translated.Resources.LabelDrawingUnits; }
        }

        public string LabelEmail
        {
            get { return Properties.Translated.Resources.LabelEmail; }
        }

        /// <summary>
        /// Returns the entry's text as stored. The name says nothing of the string's content, and
        /// nothing here checks or alters what comes back.
        /// </summary>
        public string LabelEquals
        {
            get { return Properties.Translated.Resources.LabelEquals; }
        }

        public string LabelFileName
        {
            get { return Properties.Translated.Resources.LabelFileName; }
        }

        public string LabelFooter
        {
            get { return Properties.Translated.Resources.LabelFooter; }
        }

        public string LabelFormName
        {
            get { return Properties.Translated.Resources.LabelFormName; }
        }

        /// <summary>
        /// LabelGutter and LabelGutterPosition are separate entries, not one string split in two.
        /// Each property reads only its own member.
        /// </summary>
        public string LabelGutter
        {
            get { return Properties.Translated.Resources.LabelGutter; }
        }

        public string LabelGutterPosition
        {
            get { return Properties.Translated.Resources.LabelGutterPosition; }
        }

        public string LabelHeader
        {
            get { return Properties.Translated.Resources.LabelHeader; }
        }

        public string LabelHeightAcad
        {
            get { return Properties.Translated.Resources.LabelHeightAcad; }
        }

        public string LabelHyperlink
        {
            get { return Properties.Translated.Resources.LabelHyperlink; }
        }

        public string LabelImage
        {
            get { return Properties.Translated.Resources.LabelImage; }
        }

        /// <summary>
        /// LabelImage, LabelImageResolution and LabelJpegQuality read separate resource members. A
        /// caller that shows them together must read each one.
        /// </summary>
        public string LabelImageResolution
        {
            get
            {
                return Properties.Translated.Resources.LabelImageResolution;
            }
        }

        public string LabelInfo
        {
            get { return Properties.Translated.Resources.LabelInfo; }
        }

        public string LabelInsert
        {
            get { return Properties.Translated.Resources.LabelInsert; }
        }

        public string LabelJpegQuality
        {
            get { return Properties.Translated.Resources.LabelJpegQuality; }
        }

        public string LabelJumpToPage
        {
            get { return Properties.Translated.Resources.LabelJumpToPage; }
        }

        public string LabelLayout
        {
            get { return Properties.Translated.Resources.LabelLayout; }
        }

        public string LabelLayoutTab
        {
            get { return Properties.Translated.Resources.LabelLayoutTab; }
        }

        public string LabelLeft
        {
            get { return Properties.Translated.Resources.LabelLeft; }
        }

        /// <summary>
        /// LabelMasterPassword, LabelOpenPassword and LabelPermissionsPassword each forward to
        /// their own entry. None is built from another or from shared text.
        /// </summary>
        public string LabelMasterPassword
        {
            get { return Properties.Translated.Resources.LabelMasterPassword; }
        }

        public string LabelMayOverwrite
        {
            get { return Properties.Translated.Resources.LabelMayOverwrite; }
        }

        /// <summary>
        /// The _DialogFileOpenProgress suffix is part of the key. It separates this entry from
        /// LabelMessage_EmailControl below, so the two messages are looked up independently.
        /// </summary>
        public string LabelMessage_DialogFileOpenProgress
        {
            get
            {
                return Properties.Translated.Resources.LabelMessage_DialogFileOpenProgress;
            }
        }

        public string LabelMessage_EmailControl
        {
            get
            {
                return Properties.Translated.Resources.LabelMessage_EmailControl;
            }
        }

        /// <summary>
        /// Uses the Str prefix rather than Label, on this side and on the resource side alike. A
        /// search for Label members will miss it, even though it sits among them.
        /// </summary>
        public string StrMethodColon
        {
            get { return Properties.Translated.Resources.StrMethodColon; }
        }

        public string LabelName
        {
            get { return Properties.Translated.Resources.LabelName; }
        }

        /// <summary>
        /// The LabelNet members from here through LabelNetPrinterSetup each read their own resource
        /// member, even where their names differ only in the last word.
        /// </summary>
        public string LabelNetEmailTemplates
        {
            get
            {
                return Properties.Translated.Resources.LabelNetEmailTemplates;
            }
        }

        public string LabelNetGlobalPageSetup
        {
            get
            {
                return Properties.Translated.Resources.LabelNetGlobalPageSetup;
            }
        }

        /// <summary>
        /// The name is kept exactly as the resource member declares it. Changing the spelling on
        /// one side alone would make this access fail to compile.
        /// </summary>
        public string LabelNetHeidiPriver
        {
            get
            {
                return Properties.Translated.Resources.LabelNetHeidiPriver;
            }
        }

        public string LabelNetManagedLocation
        {
            get
            {
                return Properties.Translated.Resources.LabelNetManagedLocation;
            }
        }

        public string LabelNetPrinterDriver
        {
            get
            {
                return Properties.Translated.Resources.LabelNetPrinterDriver;
            }
        }

        public string LabelNetPrinterSetup
        {
            get
            {
                return Properties.Translated.Resources.LabelNetPrinterSetup;
            }
        }

        /// <summary>
        /// LabelNoOverwrite, LabelMayOverwrite and LabelOverwriteToolTip read three separate
        /// entries. The tooltip text is not assembled from the two labels.
        /// </summary>
        public string LabelNoOverwrite
        {
            get { return Properties.Translated.Resources.LabelNoOverwrite; }
        }

        public string LabelNormal
        {
            get { return Properties.Translated.Resources.LabelNormal; }
        }

        public string LabelNotice
        {
            get { return Properties.Translated.Resources.LabelNotice; }
        }

        public string LabelOpacity
        {
            get { return Properties.Translated.Resources.LabelOpacity; }
        }

        public string LabelOpenFile
        {
            get { return Properties.Translated.Resources.LabelOpenFile; }
        }

        public string LabelOpenPassword
        {
            get { return Properties.Translated.Resources.LabelOpenPassword; }
        }

        public string LabelOrder
        {
            get { return Properties.Translated.Resources.LabelOrder; }
        }

        public string LabelOverwriteToolTip
        {
            get
            {
                return Properties.Translated.Resources.LabelOverwriteToolTip;
            }
        }

        public string LabelPage
        {
            get { return Properties.Translated.Resources.LabelPage; }
        }

        /// <summary>
        /// Passes the resource member's value straight through. No fallback text is supplied in
        /// this getter, so the result depends entirely on the resource member.
        /// </summary>
        public string LabelPageSetupSelect
        {
            get
            {
                return Properties.Translated.Resources.LabelPageSetupSelect;
            }
        }

        public string LabelPageSizeAcad
        {
            get { return Properties.Translated.Resources.LabelPageSizeAcad; }
        }

        /// <summary>
        /// The _RevitPageSetupTab suffix is part of the resource key. It keeps this paper-size
        /// label apart from LabelPageSizeAcad, which reads a different entry.
        /// </summary>
        public string LabelPaperSize_RevitPageSetupTab
        {
            get
            {
                return Properties.Translated.Resources.LabelPaperSize_RevitPageSetupTab;
            }
        }

        /// <summary>
        /// The returned string is not altered here. Any formatting applied to it later works on the
        /// raw stored text.
        /// </summary>
        public string LabelPartsAssembliesPercentSign
        {
            get
            {
                return Properties.Translated.Resources.LabelPartsAssembliesPercentSign;
            }
        }

        public string LabelPath
        {
            get { return Properties.Translated.Resources.LabelPath; }
        }

        /// <summary>
        /// LabelPC3Folder and LabelPC3FolderToolTip are paired in name but read two independent
        /// entries. Editing one has no effect on the other.
        /// </summary>
        public string LabelPC3Folder
        {
            get { return Properties.Translated.Resources.LabelPC3Folder; }
        }

        public string LabelPC3FolderToolTip
        {
            get
            {
                return Properties.Translated.Resources.LabelPC3FolderToolTip;
            }
        }

        public string LabelPDFType
        {
            get { return Properties.Translated.Resources.LabelPDFType; }
        }

        public string LabelPDFVersion
        {
            get { return Properties.Translated.Resources.LabelPDFVersion; }
        }

        public string LabelPermissionsPassword
        {
            get
            {
                return Properties.Translated.Resources.LabelPermissionsPassword;
            }
        }

        public string LabelPlotScaleScale
        {
            get { return Properties.Translated.Resources.LabelPlotScaleScale; }
        }

        public string LabelPort
        {
            get { return Properties.Translated.Resources.LabelPort; }
        }

        /// <summary>
        /// LabelPrefix_OnePDFPerPageDialog and LabelPrefix_BatchOverwriteForm share a base name but
        /// read different entries. Each form's prefix label can therefore be worded on its own.
        /// </summary>
        public string LabelPrefix_OnePDFPerPageDialog
        {
            get
            {
                return Properties.Translated.Resources.LabelPrefix_OnePDFPerPageDialog;
            }
        }

        public string LabelPrefix_BatchOverwriteForm
        {
            get
            {
                return Properties.Translated.Resources.LabelPrefix_BatchOverwriteForm;
            }
        }

        /// <summary>
        /// LabelPrinterDriver and LabelNetPrinterDriver are distinct properties over distinct
        /// resource members. Their text can differ even though their names overlap.
        /// </summary>
        public string LabelPrinterDriver
        {
            get
            {
                return Properties.Translated.Resources.LabelPrinterDriver;
            }
        }

        public string LabelPrinterMonitor
        {
            get
            {
                return Properties.Translated.Resources.LabelPrinterMonitor;
            }
        }

        public string LabelProgress
        {
            get { return Properties.Translated.Resources.LabelProgress; }
        }

        public string LabelQuality
        {
            get { return Properties.Translated.Resources.LabelQuality; }
        }

        public string LabelRight
        {
            get { return Properties.Translated.Resources.LabelRight; }
        }

        public string LabelSelectCreateTemplate
        {
            get
            {
                return Properties.Translated.Resources.LabelSelectCreateTemplate;
            }
        }

        public string LabelSelectTemplate
        {
            get
            {
                return Properties.Translated.Resources.LabelSelectTemplate;
            }
        }

        /// <summary>
        /// A plain forwarding getter: the text comes from the resource member on each read. No
        /// value is kept between calls.
        /// </summary>
        public string LabelSerialNumber
        {
            get
            {
                return Properties.Translated.Resources.LabelSerialNumber;
            }
        }

        public string LabelServer
        {
            get { return Properties.Translated.Resources.LabelServer; }
        }

        /// <summary>
        /// LabelShadeDPI and LabelDPI read different resource members. A change to one entry does
        /// not carry over to the other.
        /// </summary>
        public string LabelShadeDPI
        {
            get { return Properties.Translated.Resources.LabelShadeDPI; }
        }

        public string LabelShadePlot
        {
            get { return Properties.Translated.Resources.LabelShadePlot; }
        }

        public string LabelShowMarkup
        {
            get { return Properties.Translated.Resources.LabelShowMarkup; }
        }

        public string LabelSlidesPerPage
        {
            get
            {
                return Properties.Translated.Resources.LabelSlidesPerPage;
            }
        }

        public string LabelSnapshotView
        {
            get { return Properties.Translated.Resources.LabelSnapshotView; }
        }

        public string LabelSort
        {
            get { return Properties.Translated.Resources.LabelSort; }
        }

        public string LabelStep
        {
            get { return Properties.Translated.Resources.LabelStep; }
        }

        public string LabelStyle
        {
            get { return Properties.Translated.Resources.LabelStyle; }
        }

        public string LabelSubject_EmailControl
        {
            get
            {
                return Properties.Translated.Resources.LabelSubject_EmailControl;
            }
        }

        /// <summary>
        /// LabelSuffix_OnePDFPerPageDialog and LabelSuffix_BatchOverwriteForm mirror the prefix
        /// pair above. They are two more independent entries selected by suffix.
        /// </summary>
        public string LabelSuffix_OnePDFPerPageDialog
        {
            get
            {
                return Properties.Translated.Resources.LabelSuffix_OnePDFPerPageDialog;
            }
        }

        public string LabelSuffix_BatchOverwriteForm
        {
            get
            {
                return Properties.Translated.Resources.LabelSuffix_BatchOverwriteForm;
            }
        }

        /// <summary>
        /// LabelThick, LabelThick2 through LabelThick6 and LabelThin are separate properties over
        /// separate entries. This part offers no indexed accessor, so a caller choosing by number
        /// must map each number to its property itself.
        /// </summary>
        public string LabelThick
        {
            get { return Properties.Translated.Resources.LabelThick; }
        }

        public string LabelThick2
        {
            get { return Properties.Translated.Resources.LabelThick2; }
        }

        public string LabelThick3
        {
            get { return Properties.Translated.Resources.LabelThick3; }
        }

        public string LabelThick4
        {
            get { return Properties.Translated.Resources.LabelThick4; }
        }

        public string LabelThick5
        {
            get { return Properties.Translated.Resources.LabelThick5; }
        }

        public string LabelThick6
        {
            get { return Properties.Translated.Resources.LabelThick6; }
        }

        public string LabelThin
        {
            get { return Properties.Translated.Resources.LabelThin; }
        }

        /// <summary>
        /// LabelTitle_FormCopyFiles and LabelTitle_CustomBookmark read their own entries. The
        /// suffix is the only thing that tells the two keys apart.
        /// </summary>
        public string LabelTitle_FormCopyFiles
        {
            get
            {
                return Properties.Translated.Resources.LabelTitle_FormCopyFiles;
            }
        }

        public string LabelTitle_CustomBookmark
        {
            get
            {
                return Properties.Translated.Resources.LabelTitle_CustomBookmark;
            }
        }

        public string LabelTo
        {
            get { return Properties.Translated.Resources.LabelTo; }
        }

        public string LabelTop
        {
            get { return Properties.Translated.Resources.LabelTop; }
        }

        public string LabelTopLevelNode
        {
            get { return Properties.Translated.Resources.LabelTopLevelNode; }
        }

        public string LabelType
        {
            get { return Properties.Translated.Resources.LabelType; }
        }

        public string LabelUnitsWidth
        {
            get { return Properties.Translated.Resources.LabelUnitsWidth; }
        }

        /// <summary>
        /// Carries the Str prefix like StrMethodColon. The property name still matches the resource
        /// member exactly, which the compile-time binding requires.
        /// </summary>
        public string StrEnterAURLForTheLinkColon
        {
            get
            {
                return Properties.Translated.Resources.StrEnterAURLForTheLinkColon;
            }
        }

        public string LabelUsername
        {
            get { return Properties.Translated.Resources.LabelUsername; }
        }

        /// <summary>
        /// LabelVersion_PostProcessDialog and LabelVersion_AboutForm read separate entries. Each
        /// form's version label is looked up on its own.
        /// </summary>
        public string LabelVersion_PostProcessDialog
        {
            get
            {
                return Properties.Translated.Resources.LabelVersion_PostProcessDialog;
            }
        }

        public string LabelVersion_AboutForm
        {
            get
            {
                return Properties.Translated.Resources.LabelVersion_AboutForm;
            }
        }

        public string LabelWarning
        {
            get { return Properties.Translated.Resources.LabelWarning; }
        }

        public string LabelWhatToPlot
        {
            get { return Properties.Translated.Resources.LabelWhatToPlot; }
        }

        public string LabelWidthAcad
        {
            get { return Properties.Translated.Resources.LabelWidthAcad; }
        }

        /// <summary>
        /// LabelX1, LabelX2, LabelY1 and LabelY2 forward to four independent resource members. No
        /// coordinate label is derived from another.
        /// </summary>
        public string LabelX1
        {
            get { return Properties.Translated.Resources.LabelX1; }
        }

        public string LabelX2
        {
            get { return Properties.Translated.Resources.LabelX2; }
        }

        public string LabelY1
        {
            get { return Properties.Translated.Resources.LabelY1; }
        }

        public string LabelY2
        {
            get { return Properties.Translated.Resources.LabelY2; }
        }

        /// <summary>
        /// LblContinue and LblIssues use the Lbl prefix on both sides. The pass-through works the
        /// same as for Label members.
        /// </summary>
        public string LblContinue
        {
            get { return Properties.Translated.Resources.LblContinue; }
        }

        public string LblIssues
        {
            get { return Properties.Translated.Resources.LblIssues; }
        }

        /// <summary>
        /// The name refers to a kind of control, but the getter only returns a string. Assigning
        /// that string to a control is up to the caller.
        /// </summary>
        public string RadioButtonPrint
        {
            get { return Properties.Translated.Resources.RadioButtonPrint; }
        }

        public string LinkLabelWizard
        {
            get { return Properties.Translated.Resources.LinkLabelWizard; }
        }

        /// <summary>
        /// The M_o prefix is kept exactly as the resource member spells it. The members from here
        /// through M_oWhatToReplaceLabel all follow that spelling.
        /// </summary>
        public string M_oButtonNewBatch
        {
            get { return Properties.Translated.Resources.M_oButtonNewBatch; }
        }

        public string M_oButtonOK
        {
            get { return Properties.Translated.Resources.M_oButtonOK; }
        }

        public string M_oButtonOpenExisting
        {
            get
            {
                return Properties.Translated.Resources.M_oButtonOpenExisting;
            }
        }

        public string M_oCheckShowOnStartup
        {
            get
            {
                return Properties.Translated.Resources.M_oCheckShowOnStartup;
            }
        }

        public string M_oCollapseToolTipText
        {
            get
            {
                return Properties.Translated.Resources.M_oCollapseToolTipText;
            }
        }

        public string M_oExpandNodesToolTipText
        {
            get
            {
                return Properties.Translated.Resources.M_oExpandNodesToolTipText;
            }
        }

        public string M_oLinkClear
        {
            get { return Properties.Translated.Resources.M_oLinkClear; }
        }

        public string M_oMenuStrip
        {
            get { return Properties.Translated.Resources.M_oMenuStrip; }
        }

        public string M_oOpenFileDialogListTitle
        {
            get
            {
                return Properties.Translated.Resources.M_oOpenFileDialogListTitle;
            }
        }

        public string M_oRemappingGroupBox
        {
            get
            {
                return Properties.Translated.Resources.M_oRemappingGroupBox;
            }
        }

        public string M_oReplaceWithLabel
        {
            get
            {
                return Properties.Translated.Resources.M_oReplaceWithLabel;
            }
        }

        /// <summary>
        /// If this text is assigned to a file dialog's Filter property, each translation must keep
        /// that property's pipe-separated pairs of description and pattern. A malformed value makes
        /// the assignment throw.
        /// </summary>
        public string M_oSaveFileDialogListFilter
        {
            get
            {
                return Properties.Translated.Resources.M_oSaveFileDialogListFilter;
            }
        }

        public string M_oStatusStrip
        {
            get { return Properties.Translated.Resources.M_oStatusStrip; }
        }

        public string M_oToolStripOrganizer
        {
            get
            {
                return Properties.Translated.Resources.M_oToolStripOrganizer;
            }
        }

        public string M_oWhatToReplaceLabel
        {
            get
            {
                return Properties.Translated.Resources.M_oWhatToReplaceLabel;
            }
        }

        /// <summary>
        /// MenuAbout_Library, MenuChangeSettings_Library and MenuCreatePDF_Library take the
        /// _Library suffix from their resource members. Each reads its own entry.
        /// </summary>
        public string MenuAbout_Library
        {
            get { return Properties.Translated.Resources.MenuAbout_Library; }
        }

        public string MenuBatch
        {
            get { return Properties.Translated.Resources.MenuBatch; }
        }

        public string MenuChangeSettings_Library
        {
            get
            {
                return Properties.Translated.Resources.MenuChangeSettings_Library;
            }
        }

        public string MenuCreatePDF_Library
        {
            get
            {
                return Properties.Translated.Resources.MenuCreatePDF_Library;
            }
        }

        public string MenuItemAbout
        {
            get { return Properties.Translated.Resources.MenuItemAbout; }
        }

        public string MenuItemAddDrawing
        {
            get
            {
                return Properties.Translated.Resources.MenuItemAddDrawing;
            }
        }

        public string MenuItemAdminHelp
        {
            get
            {
                return Properties.Translated.Resources.MenuItemAdminHelp;
            }
        }

        public string MenuItemAppendList
        {
            get
            {
                return Properties.Translated.Resources.MenuItemAppendList;
            }
        }

        public string MenuItemAppendNew
        {
            get { return Properties.Translated.Resources.MenuItemAppendNew; }
        }

        public string MenuItemBatchConvertToPDF
        {
            get
            {
                return Properties.Translated.Resources.MenuItemBatchConvertToPDF;
            }
        }

        public string MenuItemBBStapler
        {
            get { return Properties.Translated.Resources.MenuItemBBStapler; }
        }

        public string MenuItemBookmarks
        {
            get { return Properties.Translated.Resources.MenuItemBookmarks; }
        }

        public string MenuItemCommandLineOptions
        {
            get
            {
                return Properties.Translated.Resources.MenuItemCommandLineOptions;
            }
        }

        /// <summary>
        /// MenuItemDelete_EmailControl and MenuItemPUDelete are separate properties over separate
        /// entries. Their delete labels can therefore differ between menus.
        /// </summary>
        public string MenuItemDelete_EmailControl
        {
            get
            {
                return Properties.Translated.Resources.MenuItemDelete_EmailControl;
            }
        }

        /// <summary>
        /// The _FormPbMngr suffix is part of the resource key, as it is for
        /// MenuItemResetRevuSettings_FormPbMngr below. The getter returns the entry as is.
        /// </summary>
        public string MenuItemEmailLogsToSupport_FormPbMngr
        {
            get
            {
                return Properties.Translated.Resources.MenuItemEmailLogsToSupport_FormPbMngr;
            }
        }

        public string MenuItemResetRevuSettings_FormPbMngr
        {
            get
            {
                return Properties.Translated.Resources.MenuItemResetRevuSettings_FormPbMngr;
            }
        }

        public string MenuItemExploreLogFolder
        {
            get
            {
                return Properties.Translated.Resources.MenuItemExploreLogFolder;
            }
        }

        public string MenuItemFiles
        {
            get { return Properties.Translated.Resources.MenuItemFiles; }
        }

        /// <summary>
        /// The MenuItemHelp members read one resource member each. Adding another help entry means
        /// declaring a new property with the matching name.
        /// </summary>
        public string MenuItemHelpAutoCAD
        {
            get { return Properties.Translated.Resources.MenuItemHelpAutoCAD; }
        }

        public string MenuItemHelpFENRATRA
        {
            get { return Properties.Translated.Resources.MenuItemHelpFENRATRA; }
        }

        public string MenuItemHelpOffice
        {
            get { return Properties.Translated.Resources.MenuItemHelpOffice; }
        }

        public string MenuItemHelpSolidWorks
        {
            get
            {
                return Properties.Translated.Resources.MenuItemHelpSolidWorks;
            }
        }

        public string MenuItemInstallPrinter
        {
            get
            {
                return Properties.Translated.Resources.MenuItemInstallPrinter;
            }
        }

        public string MenuItemLayouts
        {
            get { return Properties.Translated.Resources.MenuItemLayouts; }
        }

        public string MenuItemNewList
        {
            get { return Properties.Translated.Resources.MenuItemNewList; }
        }

        public string MenuItemNewPDF
        {
            get { return Properties.Translated.Resources.MenuItemNewPDF; }
        }

        public string MenuItemOpenList
        {
            get { return Properties.Translated.Resources.MenuItemOpenList; }
        }

        public string MenuItemPageSetup
        {
            get { return Properties.Translated.Resources.MenuItemPageSetup; }
        }

        public string MenuItemPDFFileName
        {
            get { return Properties.Translated.Resources.MenuItemPDFFileName; }
        }

        /// <summary>
        /// The MenuItemPU members from here through MenuItemPUSingleConvertToPDF form a group by
        /// name only. Each still reads its own resource member.
        /// </summary>
        public string MenuItemPUDelete
        {
            get { return Properties.Translated.Resources.MenuItemPUDelete; }
        }

        public string MenuItemPUOpenDrawing
        {
            get
            {
                return Properties.Translated.Resources.MenuItemPUOpenDrawing;
            }
        }

        public string MenuItemPUPlotFileName
        {
            get
            {
                return Properties.Translated.Resources.MenuItemPUPlotFileName;
            }
        }

        public string MenuItemPURename
        {
            get { return Properties.Translated.Resources.MenuItemPURename; }
        }

        public string MenuItemPUSelectPageSetup
        {
            get
            {
                return Properties.Translated.Resources.MenuItemPUSelectPageSetup;
            }
        }

        /// <summary>
        /// Returns the entry's text like every other getter here. Nothing in this part gives this
        /// entry any special handling.
        /// </summary>
        public string MenuItemPUSep2
        {
            get { return Properties.Translated.Resources.MenuItemPUSep2; }
        }

        public string MenuItemPUSingleConvertToPDF
        {
            get
            {
                return Properties.Translated.Resources.MenuItemPUSingleConvertToPDF;
            }
        }

        public string MenuItemRecent
        {
            get { return Properties.Translated.Resources.MenuItemRecent; }
        }

        public string MenuItemSave
        {
            get { return Properties.Translated.Resources.MenuItemSave; }
        }

        public string MenuItemSaveAndExit
        {
            get { return Properties.Translated.Resources.MenuItemSaveAndExit; }
        }

        public string MenuItemSaveListAs
        {
            get { return Properties.Translated.Resources.MenuItemSaveListAs; }
        }

        public string MenuItemShowLog
        {
            get { return Properties.Translated.Resources.MenuItemShowLog; }
        }

        /// <summary>
        /// MenuItemSingleConvertToPDF and MenuItemPUSingleConvertToPDF read two different resource
        /// members. Their text can be changed independently.
        /// </summary>
        public string MenuItemSingleConvertToPDF
        {
            get
            {
                return Properties.Translated.Resources.MenuItemSingleConvertToPDF;
            }
        }

        /// <summary>
        /// The trailing 2 in MenuItemSortByDate2, MenuItemSortByFullPath2 and MenuItemSortByName2
        /// belongs to the resource member names. It must be kept for the access to compile.
        /// </summary>
        public string MenuItemSortByDate2
        {
            get { return Properties.Translated.Resources.MenuItemSortByDate2; }
        }

        public string MenuItemSortByFullPath2
        {
            get
            {
                return Properties.Translated.Resources.MenuItemSortByFullPath2;
            }
        }

        public string MenuItemSortByName2
        {
            get { return Properties.Translated.Resources.MenuItemSortByName2; }
        }

        public string MenuItemUninstallPrinter
        {
            get
            {
                return Properties.Translated.Resources.MenuItemUninstallPrinter;
            }
        }

        public string MenuItemViewOnly
        {
            get { return Properties.Translated.Resources.MenuItemViewOnly; }
        }

        public string MenuLookupWindow
        {
            get { return Properties.Translated.Resources.MenuLookupWindow; }
        }

        /// <summary>
        /// Any new string is exposed the same way: a getter-only property whose name matches a
        /// member that exists on Properties.Translated.Resources.
        /// </summary>
        public string MenuMoreOptions
        {
            get { return Properties.Translated.Resources.MenuMoreOptions; }
        }
    }
}
