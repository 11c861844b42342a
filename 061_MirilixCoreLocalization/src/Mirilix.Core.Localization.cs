/*
 * Exposes localized display strings as read-only instance properties of CoreLocBind, and each
 * getter hands back the member of the same name on Properties.Resources. The class has no fields,
 * constructor or methods, so nothing is stored between reads and no call order is needed: any
 * property can be read at any time, any number of times. Text flows one way, from the resource
 * members out through these getters, and nothing here formats, trims, caches or checks it for
 * null. Adding a string means adding a resource member and a property whose getter names that same
 * member.
 */
namespace Mirilix.Core.Localization
{
    public partial class CoreLocBind
    {
        /// <summary>
        /// Each getter runs its resource access on every read. Reading this property twice performs
        /// two separate accesses to the resource member, with no copy kept in this class between
        /// them.
        /// </summary>
        public string StrBlendModeColor
        {
            get
            {
                // The fully qualified path keeps the lookup independent of using directives and of
                // any other type named Properties or Resources that could be in scope inside this
                // namespace. Because it is a plain member access, a resource member that is
                // renamed or removed breaks the build at this line rather than failing at run
                // time.
                return Mirilix.Core.Localization.Properties.Resources.StrBlendModeColor;
            }
        }
        public string StrBlendModeColorBurn
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBlendModeColorBurn;
            }
        }
        public string StrBlendModeColorDodge
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBlendModeColorDodge;
            }
        }
        public string StrBlendModeDarken
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBlendModeDarken;
            }
        }
        public string StrBlendModeDifference
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBlendModeDifference;
            }
        }
        public string StrBlendModeExclusion
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBlendModeExclusion;
            }
        }
        public string StrBlendModeHardLight
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBlendModeHardLight;
            }
        }
        public string StrBlendModeHue
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBlendModeHue;
            }
        }
        public string StrBlendModeLighten
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBlendModeLighten;
            }
        }
        public string StrBlendModeLuminosity
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBlendModeLuminosity;
            }
        }
        public string StrBlendModeMultiply
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBlendModeMultiply;
            }
        }
        /// <summary>
        /// StrBlendModeNone and StrBlendModeNormal read two separate members. Nothing in the class
        /// maps a blend mode value to its label, so code that shows a mode must choose the matching
        /// property itself.
        /// </summary>
        public string StrBlendModeNone
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBlendModeNone;
            }
        }
        public string StrBlendModeNormal
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBlendModeNormal;
            }
        }
        public string StrBlendModeOverlay
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBlendModeOverlay;
            }
        }
        /// <summary>
        /// StrBlendModes is one more single member, not a collection over the StrBlendMode entries
        /// around it. It returns one string, like every other getter here.
        /// </summary>
        public string StrBlendModes
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBlendModes;
            }
        }
        public string StrBlendModeSaturation
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBlendModeSaturation;
            }
        }
        public string StrBlendModeScreen
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBlendModeScreen;
            }
        }
        public string StrBlendModeSoftLight
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBlendModeSoftLight;
            }
        }
        /// <summary>
        /// StrBlendModesRemoved falls in this group only by name. Its getter is reached by name
        /// like the rest, so where it sits in the class has no effect on what it returns.
        /// </summary>
        public string StrBlendModesRemoved
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBlendModesRemoved;
            }
        }
        public string StrBlinds
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBlinds;
            }
        }
        public string StrBlock
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBlock;
            }
        }
        /// <summary>
        /// As with every getter in this class, the property name and the resource member name match
        /// exactly. Keeping them matched when adding entries lets a reader find the resource for a
        /// property by name alone.
        /// </summary>
        public string StrBlockAttributeData
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBlockAttributeData;
            }
        }
        public string StrBlue
        {
            get
            {
                // The value is passed through as the resource member returns it. There is no
                // fallback text and no null check here, so whatever the member yields is what the
                // caller gets.
                return Mirilix.Core.Localization.Properties.Resources.StrBlue;
            }
        }
        /// <summary>
        /// This group shares the StrMirilix prefix. The values are read from the resource file
        /// like every other entry, so the displayed text can change with the culture like any
        /// label.
        /// </summary>
        public string StrMirilix
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrMirilix;
            }
        }
        public string StrMirilixAdministrator
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrMirilixAdministrator;
            }
        }
        public string StrMirilixAutoCADPlugin
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrMirilixAutoCADPlugin;
            }
        }
        public string StrMirilixBatch
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrMirilixBatch;
            }
        }
        public string StrMirilixConversionServer
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrMirilixConversionServer;
            }
        }
        public string StrMirilixConversionSettings
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrMirilixConversionSettings;
            }
        }
        public string StrMirilixDoesNotDiscloseOrProvideAnyInformationAbout
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrMirilixDoesNotDiscloseOrProvideAnyInformationAbout;
            }
        }
        public string StrMirilixEngineLog
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrMirilixEngineLog;
            }
        }
        /// <summary>
        /// StrGalviTropress and StrZenneTraOptions sit inside the StrMirilix run without sharing
        /// its prefix. Position carries no meaning here, because each getter is reached by its own
        /// name.
        /// </summary>
        public string StrGalviTropress
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrGalviTropress;
            }
        }
        public string StrZenneTraOptions
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrZenneTraOptions;
            }
        }
        public string StrMirilixOfficePlugin
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrMirilixOfficePlugin;
            }
        }
        public string StrMirilixRevu
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrMirilixRevu;
            }
        }
        public string StrMirilixRevu64
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrMirilixRevu64;
            }
        }
        /// <summary>
        /// Long keys such as this one are still single lookups. The whole resource value comes back
        /// as one string, and nothing here splits it into lines or paragraphs.
        /// </summary>
        public string StrMirilixsGoalIsSimplifyYourWorkflowByGivingYou
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrMirilixsGoalIsSimplifyYourWorkflowByGivingYou;
            }
        }
        public string StrMirilixSolidWorksPlugin
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrMirilixSolidWorksPlugin;
            }
        }
        public string StrMirilixStapler
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrMirilixStapler;
            }
        }
        public string StrMirilixStudio
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrMirilixStudio;
            }
        }
        /// <summary>
        /// A long text block is returned by the same one-line access as a short label, so its size
        /// makes no difference to how this getter works.
        /// </summary>
        public string StrMIRILIXSTUDIOTERMSOFUSEAGREEMENTThisMirilix
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrMIRILIXSTUDIOTERMSOFUSEAGREEMENTThisMirilix;
            }
        }
        public string StrBlueprintConnectsYouANetworkOfProfessionalPrinters
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBlueprintConnectsYouANetworkOfProfessionalPrinters;
            }
        }
        /// <summary>
        /// StrBlxTitle, StrBpxTitle and StrBtxTitle are three separate members. Editing the text of
        /// one leaves the other two unchanged, because each getter reads only its own member.
        /// </summary>
        public string StrBlxTitle
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBlxTitle;
            }
        }
        public string StrBold
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBold;
            }
        }
        public string StrBoldItalics
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBoldItalics;
            }
        }
        public string StrBookmarkProperties
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBookmarkProperties;
            }
        }
        public string StrBookmarks
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBookmarks;
            }
        }
        /// <summary>
        /// StrBookmarks and StrBookmarksEllipsis read different members. Nothing in the class
        /// appends or strips characters, so any difference between the two texts must come from the
        /// resources.
        /// </summary>
        public string StrBookmarksEllipsis
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBookmarksEllipsis;
            }
        }
        public string StrBookmarksPlusPage
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBookmarksPlusPage;
            }
        }
        public string StrBookmarkStructure
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBookmarkStructure;
            }
        }
        public string StrBookmarkSummary
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBookmarkSummary;
            }
        }
        public string StrBoolOR
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBoolOR;
            }
        }
        public string StrBothDocumentsAAndB
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBothDocumentsAAndB;
            }
        }
        public string StrBothPasswordRequiredToOpenAndPermissionsSetOnPDF
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBothPasswordRequiredToOpenAndPermissionsSetOnPDF;
            }
        }
        public string StrBottom
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBottom;
            }
        }
        public string StrBottomAlignment
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBottomAlignment;
            }
        }
        /// <summary>
        /// StrBottomColon and StrBottomColon2 are distinct keys with their own getters. Changing
        /// the text behind one does not affect the other, even though their names differ only by
        /// the trailing digit.
        /// </summary>
        public string StrBottomColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBottomColon;
            }
        }
        public string StrBottomColon2
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBottomColon2;
            }
        }
        public string StrBoundaryColorColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBoundaryColorColon;
            }
        }
        public string StrBoundarySize
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBoundarySize;
            }
        }
        public string StrBoundarySizeColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBoundarySizeColon;
            }
        }
        public string StrBoundingBox
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBoundingBox;
            }
        }
        public string StrBoundingBoxColorColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBoundingBoxColorColon;
            }
        }
        public string StrBox
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBox;
            }
        }
        public string StrBoxSize
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBoxSize;
            }
        }
        public string StrBpxTitle
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBpxTitle;
            }
        }
        public string StrBrandName
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBrandName;
            }
        }
        public string StrBright
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBright;
            }
        }
        public string StrBrightnessColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBrightnessColon;
            }
        }
        public string StrBringForward
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBringForward;
            }
        }
        public string StrBringToFront
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBringToFront;
            }
        }
        public string StrBroken
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBroken;
            }
        }
        public string StrBrokenOrMissingExcelLink
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBrokenOrMissingExcelLink;
            }
        }
        public string StrBrowse
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBrowse;
            }
        }
        /// <summary>
        /// StrBrowse and StrBrowseEllipsis each return their own member as stored. No text is
        /// derived from another entry anywhere in the class.
        /// </summary>
        public string StrBrowseEllipsis
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBrowseEllipsis;
            }
        }
        public string StrBrowseForExistingDigitalIDFile
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBrowseForExistingDigitalIDFile;
            }
        }
        public string StrBtxTitle
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBtxTitle;
            }
        }
        public string StrBuild
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBuild;
            }
        }
        public string StrBuildAction
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBuildAction;
            }
        }
        /// <summary>
        /// The getter does not fill in any values. If the stored text is meant to take arguments,
        /// the caller has to supply them after reading the property, for example through
        /// string.Format.
        /// </summary>
        public string StrBuildingDocumentX
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBuildingDocumentX;
            }
        }
        public string StrBuildingXRefTree
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBuildingXRefTree;
            }
        }
        public string StrBuiltIn
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBuiltIn;
            }
        }
        public string StrBusy
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBusy;
            }
        }
        public string StrButt
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrButt;
            }
        }
        /// <summary>
        /// The StrButton entries that follow are independent lookups. Nothing here ties a layout
        /// choice to a label, so the code showing a layout picks the property directly.
        /// </summary>
        public string StrButtonClose
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrButtonClose;
            }
        }
        public string StrButtonLayoutIconLeftLabelRight
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrButtonLayoutIconLeftLabelRight;
            }
        }
        public string StrButtonLayoutIconOnly
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrButtonLayoutIconOnly;
            }
        }
        public string StrButtonLayoutIconTopLabelBottom
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrButtonLayoutIconTopLabelBottom;
            }
        }
        public string StrButtonLayoutLabelLeftIconRight
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrButtonLayoutLabelLeftIconRight;
            }
        }
        public string StrButtonLayoutLabelOnly
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrButtonLayoutLabelOnly;
            }
        }
        public string StrButtonLayoutLabelOverIcon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrButtonLayoutLabelOverIcon;
            }
        }
        public string StrButtonLayoutLabelTopIconBottom
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrButtonLayoutLabelTopIconBottom;
            }
        }
        /// <summary>
        /// StrBy and StrBy1 are separate members, and each getter reads only its own. The same
        /// holds for StrByDate and StrByDate1 and for StrByName and StrByName1 further down.
        /// </summary>
        public string StrBy
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBy;
            }
        }
        public string StrBy1
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBy1;
            }
        }
        public string StrByAlpha
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrByAlpha;
            }
        }
        public string StrByApplication
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrByApplication;
            }
        }
        public string StrByDate
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrByDate;
            }
        }
        public string StrByDate1
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrByDate1;
            }
        }
        public string StrByDirectory
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrByDirectory;
            }
        }
        public string StrByEmail
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrByEmail;
            }
        }
        public string StrByEndPage
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrByEndPage;
            }
        }
        public string StrByFile
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrByFile;
            }
        }
        public string StrByFolder
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrByFolder;
            }
        }
        public string StrByFullPath
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrByFullPath;
            }
        }
        public string StrByID
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrByID;
            }
        }
        public string StrByLayout
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrByLayout;
            }
        }
        public string StrByName
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrByName;
            }
        }
        public string StrByName1
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrByName1;
            }
        }
        public string StrByPath
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrByPath;
            }
        }
        public string StrByServer
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrByServer;
            }
        }
        public string StrBySize
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBySize;
            }
        }
        public string StrByStartPage
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrByStartPage;
            }
        }
        /// <summary>
        /// StrBytes reads one fixed member. No number is formatted or combined with it here, so any
        /// size text shown beside it is built by the caller.
        /// </summary>
        public string StrBytes
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrBytes;
            }
        }
        public string StrByType
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrByType;
            }
        }
        public string StrCacheFilesLocally
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCacheFilesLocally;
            }
        }
        public string StrCADOptimized
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCADOptimized;
            }
        }
        public string StrCalculate
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCalculate;
            }
        }
        public string StrCalculatedFields
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCalculatedFields;
            }
        }
        public string StrCalculationField
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCalculationField;
            }
        }
        public string StrCalibrate
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCalibrate;
            }
        }
        /// <summary>
        /// StrCalibrateX and StrCalibrateY read two separate members, so changing one axis label
        /// leaves the other untouched.
        /// </summary>
        public string StrCalibrateX
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCalibrateX;
            }
        }
        public string StrCalibrateY
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCalibrateY;
            }
        }
        public string StrCalibration
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCalibration;
            }
        }
        public string StrCalloutProperties
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCalloutProperties;
            }
        }
        /// <summary>
        /// The StrCamera entries below are single-member reads with no shared state. Reading one
        /// never changes what another returns.
        /// </summary>
        public string StrCamera
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCamera;
            }
        }
        public string StrCameraButtonDiscard
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCameraButtonDiscard;
            }
        }
        public string StrCameraButtonKeep
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCameraButtonKeep;
            }
        }
        public string StrCameraButtonNext
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCameraButtonNext;
            }
        }
        public string StrCameraPortraitRotationInverted
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCameraPortraitRotationInverted;
            }
        }
        public string StrCameraProperties
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCameraProperties;
            }
        }
        public string StrCameraResHigh
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCameraResHigh;
            }
        }
        public string StrCameraResLow
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCameraResLow;
            }
        }
        public string StrCameraResMedium
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCameraResMedium;
            }
        }
        public string StrCameraResOriginal
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCameraResOriginal;
            }
        }
        public string StrCancel
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCancel;
            }
        }
        /// <summary>
        /// StrCancel and StrCancelAmp are separate members. A caller that needs one of the two
        /// forms must read that property, because nothing in the class converts one form into the
        /// other.
        /// </summary>
        public string StrCancelAmp
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCancelAmp;
            }
        }
        public string StrCancelChanges
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCancelChanges;
            }
        }
        public string StrCancelCheckOut
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCancelCheckOut;
            }
        }
        public string StrCancelCopy
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCancelCopy;
            }
        }
        public string StrCancelDownload
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCancelDownload;
            }
        }
        public string StrCancelFinalization
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCancelFinalization;
            }
        }
        public string StrCanceling
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCanceling;
            }
        }
        /// <summary>
        /// Message texts like this one come from the same kind of one-line access as button labels.
        /// Whether the text is shown in a prompt, a log or a label is decided wholly by the caller.
        /// </summary>
        public string StrCancelingSaveWillLoseSessionMarkups
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCancelingSaveWillLoseSessionMarkups;
            }
        }
        public string StrCancelledByUser
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCancelledByUser;
            }
        }
        public string StrCancelMigration
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCancelMigration;
            }
        }
        public string StrCancelMove
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCancelMove;
            }
        }
        public string StrCancelSync
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCancelSync;
            }
        }
        public string StrCancelUndoCheckOut
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCancelUndoCheckOut;
            }
        }
        public string StrCancelUpload
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCancelUpload;
            }
        }
        public string StrCancelVerification
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCancelVerification;
            }
        }
        public string StrCanMarkup
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCanMarkup;
            }
        }
        /// <summary>
        /// StrCanMarkup and StrCanMarkupColon, like the CanPrint and CanSave pairs below, are two
        /// keys each. Each property in a pair returns its own resource and nothing links the pair.
        /// </summary>
        public string StrCanMarkupColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCanMarkupColon;
            }
        }
        public string StrCannotAddBatchLinkConfig
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCannotAddBatchLinkConfig;
            }
        }
        public string StrCanNotAddPackageFilesToSet
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCanNotAddPackageFilesToSet;
            }
        }
        public string StrCanNotAddPackageToSession
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCanNotAddPackageToSession;
            }
        }
        public string StrCannotAddThePDFADocumentXToASession
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCannotAddThePDFADocumentXToASession;
            }
        }
        public string StrCannotBeSaved
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCannotBeSaved;
            }
        }
        /// <summary>
        /// This getter only supplies text. It raises no exception and performs no check, so code
        /// that reports this condition must detect it on its own and then read the property.
        /// </summary>
        public string StrCannotCallMethodOnSeparator
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCannotCallMethodOnSeparator;
            }
        }
        public string StrCannotChangeSecurityOnFileOpen
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCannotChangeSecurityOnFileOpen;
            }
        }
        public string StrCannotChangeSecurityOnSingedDoc
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCannotChangeSecurityOnSingedDoc;
            }
        }
        public string StrCannotChangeSecurityOnXFADoc
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCannotChangeSecurityOnXFADoc;
            }
        }
        public string StrCannotCheckInFileToSave
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCannotCheckInFileToSave;
            }
        }
        public string StrCannotCheckOutFileForEdits
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCannotCheckOutFileForEdits;
            }
        }
        public string StrCannotCheckOutForEditing
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCannotCheckOutForEditing;
            }
        }
        public string StrCannotCreateAServerWithoutAnAddress
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCannotCreateAServerWithoutAnAddress;
            }
        }
        public string StrCanNotDeleteAllPages
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCanNotDeleteAllPages;
            }
        }
        public string StrCanNotExportToSourceLocation
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCanNotExportToSourceLocation;
            }
        }
        public string StrCannotFindSession
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCannotFindSession;
            }
        }
        public string StrCannotFindTheDocument
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCannotFindTheDocument;
            }
        }
        public string StrCannotFindTheMarkup
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCannotFindTheMarkup;
            }
        }
        public string StrCannotFinishSessionWhileUploading
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCannotFinishSessionWhileUploading;
            }
        }
        public string StrCannotFollowFollowee
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCannotFollowFollowee;
            }
        }
        public string StrCannotHyperlinkSessionDoc
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCannotHyperlinkSessionDoc;
            }
        }
        public string StrCannotImportBecauseItAlreadyIsTheActiveProfile
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCannotImportBecauseItAlreadyIsTheActiveProfile;
            }
        }
        public string StrCannotLoadDestination
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCannotLoadDestination;
            }
        }
        public string StrCannotLock
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCannotLock;
            }
        }
        public string StrCanNotMarkupFile
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCanNotMarkupFile;
            }
        }
        public string StrCannotOverlayPagesFromFileBecauseOfSecuritySettings
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCannotOverlayPagesFromFileBecauseOfSecuritySettings;
            }
        }
        public string StrCannotOverwriteAFileThatHasAPendingChange
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCannotOverwriteAFileThatHasAPendingChange;
            }
        }
        /// <summary>
        /// The property name is kept exactly as the resource member is spelled. Renaming the
        /// property alone leaves the lookup unchanged, but renaming the member alone breaks the
        /// build here.
        /// </summary>
        public string StrCannotRemoveDeffaultServer
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCannotRemoveDeffaultServer;
            }
        }
        public string StrCannotSave
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCannotSave;
            }
        }
        public string StrCannotSaveYouDoNotHaveALockOnTheToolSet
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCannotSaveYouDoNotHaveALockOnTheToolSet;
            }
        }
        public string StrCanPrint
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCanPrint;
            }
        }
        public string StrCanPrintColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCanPrintColon;
            }
        }
        public string StrCanSave
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCanSave;
            }
        }
        public string StrCanSaveColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCanSaveColon;
            }
        }
        public string StrCantUploadDocumentsPermissionDenied
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCantUploadDocumentsPermissionDenied;
            }
        }
        public string StrCapsLock
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCapsLock;
            }
        }
        /// <summary>
        /// StrCapsSensitive and StrCaseSensitive are separate keys with separate getters, so
        /// changing the text behind one leaves the other as it was.
        /// </summary>
        public string StrCapsSensitive
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCapsSensitive;
            }
        }
        public string StrCapture
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCapture;
            }
        }
        /// <summary>
        /// No index or total is inserted here. The string is returned unchanged, and any numbers
        /// must be combined with it by whoever reads it.
        /// </summary>
        public string StrCaptureIndexOfTotal
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCaptureIndexOfTotal;
            }
        }
        public string StrCaptureMediaReportMsg
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCaptureMediaReportMsg;
            }
        }
        public string StrCaptureMediaSummary
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCaptureMediaSummary;
            }
        }
        public string StrCaptureSummary
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCaptureSummary;
            }
        }
        public string StrCaseSensitive
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCaseSensitive;
            }
        }
        public string StrCategories
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCategories;
            }
        }
        /// <summary>
        /// StrCategories, StrCategoriesColon and StrCategoriesTemplate are three independent
        /// lookups. Nothing in the class builds one of these texts from another.
        /// </summary>
        public string StrCategoriesColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCategoriesColon;
            }
        }
        public string StrCategoriesTemplate
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCategoriesTemplate;
            }
        }
        public string StrCategorizeByColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCategorizeByColon;
            }
        }
        public string StrCategory
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCategory;
            }
        }
        public string StrCategoryColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCategoryColon;
            }
        }
        public string StrCcColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCcColon;
            }
        }
        public string StrCCITT
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCCITT;
            }
        }
        public string StrCCITTG4
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCCITTG4;
            }
        }
        /// <summary>
        /// StrCCITTG4, StrCCITTG41 and StrCCITTG41bit read three different members, and each
        /// returns only its own text.
        /// </summary>
        public string StrCCITTG41
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCCITTG41;
            }
        }
        public string StrCCITTG41bit
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCCITTG41bit;
            }
        }
        public string StrCDRom
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCDRom;
            }
        }
        public string StrCell
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCell;
            }
        }
        public string StrCellErrorsAsColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCellErrorsAsColon;
            }
        }
        public string StrCellName
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCellName;
            }
        }
        public string StrCellNameColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCellNameColon;
            }
        }
        public string StrCenter
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCenter;
            }
        }
        /// <summary>
        /// The last getter follows the same pattern as all the others. A new entry added after it
        /// needs only a matching resource member and a property whose getter names that member.
        /// </summary>
        public string StrCenterAlignment
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Resources.StrCenterAlignment;
            }
        }
    }
}
