/*
 * Builds and manages toolbars. The constructor stores its dependencies, subscribes to document
 * security policy updates, derives a smaller toolbar font, prepares a short right mouse-up timer,
 * maps category keys to localized names, allocates the empty item and toolbar collections and then
 * runs one initialization call per category. Lookup methods turn toolbar keys into localized
 * display names or alternate menu names. The loading methods build the hover bar and the three
 * navigation bars from Items by fixed keys, so each key must already be in Items when they run, or
 * the indexer throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Menu;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.UI.WinForms.Controls;
using Localization = Mirilix.Core.Localization;

namespace Mirilix.Windows.Tools
{
    /// <summary>
    /// Toolbar manager.
    /// </summary>
    public partial class ToolbarManager
    {
        #region Constants

        // category constants
        /// <summary>
        /// Category for "None" category.
        /// </summary>
        public const string CATEGORY_NONE = "None";

        /// <summary>
        /// Category for "Alignment" toolbars.
        /// </summary>
        public const string CATEGORY_ALIGNMENT = "Alignment";

        /// <summary>
        /// Category for "Appearance" toolbars.
        /// </summary>
        public const string CATEGORY_APPEARANCE = "Appearance";

        /// <summary>
        /// Category for "Document" toolbars.
        /// </summary>
        public const string CATEGORY_DOCUMENT = "Document";

        /// <summary>
        /// Category for "Document Management" toolbars.
        /// </summary>
        public const string CATEGORY_DOCUMENTMANAGEMENT = "DocumentManagement";

        /// <summary>
        /// Category for "Edit" toolbars.
        /// </summary>
        public const string CATEGORY_EDIT = "Edit";

        /// <summary>
        /// Category for "File" toolbars.
        /// </summary>
        public const string CATEGORY_FILE = "File";

        /// <summary>
        /// Category for "Font" toolbars.
        /// </summary>
        public const string CATEGORY_FONT = "Font";

        /// <summary>
        /// Category for "Markup" toolbars.
        /// </summary>
        public const string CATEGORY_MARKUP = "Markup";

        /// <summary>
        /// Category for "Measure" toolbars.
        /// </summary>
        public const string CATEGORY_MEASURE = "Measure";

        /// <summary>
        /// Category for "Navigation" toolbars.
        /// </summary>
        public const string CATEGORY_NAVIGATION = "Navigation";

        /// <summary>
        /// Category for "Order" toolbars.
        /// </summary>
        public const string CATEGORY_ORDER = "Order";

        /// <summary>
        /// Category for "Select" toolbars.
        /// </summary>
        public const string CATEGORY_SELECT = "Select";

        /// <summary>
        /// Category for "Sets" toolbars.
        /// </summary>
        public const string CATEGORY_SETS = "Sets";

        /// <summary>
        /// Category for "View" toolbars.
        /// </summary>
        public const string CATEGORY_VIEW = "View";

        /// <summary>
        /// Category for "Spaces" toolbars.
        /// </summary>
        public const string CATEGORY_SPACES = "Spaces";

        /// <summary>
        /// Category for "Destinations" toolbars.
        /// </summary>
        public const string CATEGORY_DESTINATIONS = "Destinations";

        /// <summary>
        /// LookupAlternateName returns this value for the redaction toolbar key in place of a
        /// category constant.
        /// </summary>
        private const string EXTREME_FEATURE_REDACTION = "Redaction";
        private const string EXTREME_FEATURE_ACROFORMS = "Acroforms";


        private const double TOOLBAR_VERSION = 1.6;

        private const string NEW_TAG = "New";

        private const string TOP_TAG = "Top";
        private const string BOTTOM_TAG = "Bottom";
        private const string LEFT_TAG = "Left";
        private const string RIGHT_TAG = "Right";

        private const int MINIMUM_TOOLBAR_HEIGHT = 26;
        private const int MINIUM_TOOLBAR_WIDTH_H = 51;
        private const int MINIUM_TOOLBAR_WIDTH_V = 53;

        // keys for toolbars
        private const string KEY_TOOLBAR_FILE = "toolStripFile";
        private const string KEY_TOOLBAR_EDIT = "toolStripEdit";
        private const string KEY_TOOLBAR_ROTATION = "toolStripRotateDocument";
        private const string KEY_TOOLBAR_ZOOM = "toolStripPanZoom";
        private const string KEY_TOOLBAR_TEXT = "toolStripText";
        private const string KEY_TOOLBAR_ADVANCED_TEXT = "toolStripAdvancedText";
        private const string KEY_TOOLBAR_SHAPES = "toolStripLine";
        private const string KEY_TOOLBAR_ADVANCED = "toolStripAnnotation";
        private const string KEY_TOOLBAR_LINE_STYLES = "toolStripStyles";
        private const string KEY_TOOLBAR_APPEARANCE = "toolStripAppearance";
        private const string KEY_TOOLBAR_FONT = "toolStripFont";
        private const string KEY_TOOLBAR_ALIGNMENT = "toolStripAlignment";
        private const string KEY_TOOLBAR_DOCUMENT = "toolStripDocument";
        private const string KEY_TOOLBAR_DIGITAL_SIGNATURE = "toolStripDigitalSignature";
        private const string KEY_TOOLBAR_CONTROL_POINT = "toolStripControlPoint";
        private const string KEY_TOOLBAR_DMS = "toolStripDMS";
        private const string KEY_TOOLBAR_MEASURE = "toolStripMeasure";
        private const string KEY_TOOLBAR_NAVIGATION = "toolStripNavigation";
        private const string KEY_TOOLBAR_ORDER = "toolStripOrder";
        private const string KEY_TOOLBAR_SKETCH = "toolStripSketch";
        /// <summary>
        /// The three navigation bar keys name the toolbars built in LoadDefaultNavBar and
        /// LoadDefaultNavBarMiddle. LookupLocalizedName has no case for them, so it returns them
        /// unchanged.
        /// </summary>
        private const string KEY_NAV_BAR_LEFT = "NavBarLeft";
        private const string KEY_NAV_BAR_MIDDLE = "NavBarMiddle";
        private const string KEY_NAV_BAR_RIGHT = "NavBarRight";
        /// <summary>
        /// The hover bar built in LoadDefaultHoverBar uses this key as its toolbar name. Unlike the
        /// other toolbar keys, it is public.
        /// </summary>
        public const string KEY_HOVER_BAR = "HoverBar";

        // keys for buttons
        private const string KEY_BUTTON_BOLD = "Button.Bold";
        private const string KEY_BUTTON_ITALIC = "Button.Italic";
        private const string KEY_BUTTON_UNDERLINE = "Button.Underline";
        private const string KEY_BUTTON_STAMP = "Button.Stamp";
        private const string KEY_BUTTON_STRIKETHROUGH = "Button.Strikethrough";
        private const string KEY_BUTTON_SUBSCRIPT = "Button.Subscript";
        private const string KEY_BUTTON_SUPERSCRIPT = "Button.Superscript";
        private const string KEY_BUTTON_TEXT_ALIGN_LEFT = "Button.TextAlignLeft";
        private const string KEY_BUTTON_TEXT_ALIGN_CENTER = "Button.TextAlignCenter";
        private const string KEY_BUTTON_TEXT_ALIGN_RIGHT = "Button.TextAlignRight";
        private const string KEY_BUTTON_TEXT_VALIGN_TOP = "Button.TextVAlignTop";
        private const string KEY_BUTTON_TEXT_VALIGN_MIDDLE = "Button.TextVAlignMiddle";
        private const string KEY_BUTTON_TEXT_VALIGN_BOTTOM = "Button.TextVAlignBottom";
        private const string KEY_COMBO_DMS = "Combo.DMS";
        private const string KEY_COMBO_FONT = "Combo.Font";
        private const string KEY_COMBO_FONT_SIZE = "Combo.FontSize";
        /// <summary>
        /// Keys in this group also index Items when toolbars are assembled. For example, this one
        /// selects the scale combo placed last on the middle navigation bar, and the line width and
        /// line colour drop-down keys select entries on the hover bar.
        /// </summary>
        private const string KEY_COMBO_SCALE = "Combo.Scale";
        private const string KEY_DROP_DOWN_COLOR_FILL = "DropDown.ColorFill";
        private const string KEY_DROP_DOWN_COLOR_LINE = "DropDown.ColorLine";
        private const string KEY_DROP_DOWN_COLOR_TEXT = "DropDown.ColorText";
        private const string KEY_DROP_DOWN_HATCH_PATTERN = "DropDown.HatchPattern";
        private const string KEY_DROP_DOWN_LINE_END = "DropDown.LineEnd";
        private const string KEY_DROP_DOWN_LINE_START = "DropDown.LineStart";
        private const string KEY_DROP_DOWN_LINE_STYLE = "DropDown.LineStyle";
        private const string KEY_DROP_DOWN_LINE_WIDTH = "DropDown.LineWidth";
        private const string KEY_DROP_DOWN_OPACITY = "DropDown.Opacity";
        private const string KEY_DROP_DOWN_STATUS = "DropDown.Status";
        private const string KEY_BUTTON_HIGHLIGHT = "Button.Highlight";
        private const string KEY_LABEL_LINE_STYLE_PREVIEW = "Label.LinePreview";
        /// <summary>
        /// Selects the page text box, which the right navigation bar places between the
        /// previous-page and next-page buttons.
        /// </summary>
        private const string KEY_TEXT_BOX_PAGE = "TextBox.Page";
        private const string KEY_SPLIT_BUTTON_PROFILES = "Split.Profiles";
        private const string KEY_SPLIT_BUTTON_DIMMER = "Split.Dimmer";
        private const string KEY_SPLIT_BUTTON_SECURITY = "Split.Security";
        private const string KEY_SPLIT_BUTTON_EMAIL = "Split.Email";
        /// <summary>
        /// Selects the full-screen toggle that closes the hover bar's item list.
        /// </summary>
        private const string KEY_TOGGLE_FULLSCREEN = "Toggle.FullScreen";

        private const string KEY_LABEL_CURSORCOORDINATES = "Navigation.CursorCoordinates";
        private const string KEY_LABEL_PAGESIZE = "Navigation.PageSize";
        private const string KEY_LABEL_PAGESCALE = "Navigation.PageScale";

        /// <summary>
        /// When the matching feature manager on Revu.Application is null, LookupLocalizedName
        /// returns these two keys as raw strings instead of a translated name.
        /// </summary>
        private const string KEY_TOOLBAR_REDACTION = "toolStripRedaction";
        private const string KEY_TOOLBAR_FORM = "toolStripForm";

        #endregion

        #region Members

        /// <summary>
        /// These three lookups by ToolbarButtonEnu start empty in the constructor, and the
        /// constructor itself adds nothing to them.
        /// </summary>
        private Dictionary<ToolbarButtonEnu, ToolStripButton> m_oToolStripButtons;
        private Dictionary<ToolbarButtonEnu, ToolStripDropDownButton> m_oToolStripDropDownButtons;
        private Dictionary<ToolbarButtonEnu, NorraReltripComboBox> m_oToolStripComboBoxes;
       
        /// <summary>
        /// Set once in the constructor to 80% of the main control's font size in the same family.
        /// For example, a 10 pt control font gives an 8 pt toolbar font.
        /// </summary>
        private Font m_oToolbarFont;

        private NorraReltripLabel _pageSizeLabel;
        private NorraReltripButton _pageScaleButton;
        private NorraReltripLabel _mouseCoordinatesLabel;

        private NorraReltripComboBox m_oComboBoxScale;
        private NorraReltripDropDownButton _buttonStamp;
        private NorraReltripComboBox m_oComboBoxDMS;
        private NorraReltripLabel m_oLabelLineStylePreview;
        private NorraReltripTextBox m_oTextBoxPage;
        private int m_iPageBoxState;
        private NorraReltripDropDownButton m_oProfilesDropDownButton;
        private NorraReltripDropDownButton _emailDocDropDownButton;
        private NorraReltripSplitButton m_oSplitButtonDimmer;
        private NorraReltripSplitButton m_oSplitButtonSecurity;
        private NorraReltripSplitButton m_oSplitButtonHeadersAndFooters;
        private NorraReltripSplitToggleButton _ToggleSyncSplitButton;

        /// <summary>
        /// Allocated empty in the constructor, before any initialization call runs.
        /// </summary>
        private Dictionary<ToolStripItem, string> m_oStickyMap;

        /// <summary>
        /// Allocated empty in the constructor. The navigation and hover bars are kept in their own
        /// fields rather than in this map.
        /// </summary>
        private Dictionary<string, Toolbar> m_oToolbarMap;

        private List<ToolStripMenuItem> m_oMenuItems;
        private List<ToolStripItemCollection> m_oMenuCollections;
        private List<ToolStripMenuItem> m_oLockMenuItems;
        /// <summary>
        /// The constructor assigns this same dictionary instance to Items. An entry added through
        /// either name is therefore visible through the other.
        /// </summary>
        private Dictionary<string, AToolbarItem> _itemsMarkupMode;
        private Toolbar m_oToolbarNavBarLeft;
        private Toolbar m_oToolbarNavBarMiddle;
        private Toolbar m_oToolbarNavBarRight;
        private Toolbar m_oHoverBar;

        private bool m_bPrivateLocked;


        // context menu for toolbar visibility change
        private ContextMenuStrip m_oContextMenuStripToolbars;

        // timer and form values needed to do mouse up right events
        private Timer m_oMouseUpRightTimer;
        /// <summary>
        /// The constructor sets this point to Point.Empty and the tool strip to null. These are the
        /// values they hold before any right mouse-up is recorded.
        /// </summary>
        private Point m_oMouseUpPoint;
        private NorraReltrip m_oMouseUpToolstrip;
        private bool m_bRefreshingScaleCombo;

       /// <summary>
       /// Maps a category constant to its localized display text. The constructor adds fifteen
       /// categories. CATEGORY_NONE and CATEGORY_DESTINATIONS are not among them, so a lookup of
       /// those keys fails unless AddCategory adds them.
       /// </summary>
       private Dictionary<string, string> m_oCategories;

        // email menu builder
        private EmailMenuBuilder _emailMenuBuilder;

        /// <summary>
        /// Readonly, so it is fixed by the constructor. The DMS manager below is readonly in the
        /// same way, while the input manager field can be reassigned.
        /// </summary>
        private readonly IShowMessage _messageManager;
        private InputManager _inputManager;
        private readonly IWinDMSManager _dmsManager;
        private bool _pageBoxMeasured;
        /// <summary>
        /// Asks UtilitiesFactory.Worker for the analytics object on every read instead of caching
        /// it. Callers therefore always get whatever the factory currently returns.
        /// </summary>
        private IAnalytics _analytics { get { return UtilitiesFactory.Worker.GetAnalytics(); } }
        #endregion

        #region Events

        /// <summary>
        /// Occurs when all toolbars are loaded.
        /// </summary>
        public event Handler OnLoaded;
        public event Handler OnHoverBarRebuild;

        #endregion Events


        #region Public Properties

        /// <summary>
        /// Created in the constructor, but the public setter lets callers replace it later.
        /// </summary>
        public Popover.PopoverViewModel Popover { get; set; }

        // Dictionary of all the items that show/hide when entering markup mode
        private Dictionary<string, AToolbarItem> Items { get; set; }

        

        #endregion Public Properties

        #region Constructors

        /// <summary>
        ///     Constructor.
        /// </summary>
        public ToolbarManager(EmailMenuBuilder emailMenuBuilder, InputManager inputManager, IShowMessage messageManager, IWinDMSManager dmsManager)
        {
            // Only the email builder and the input manager are stored in fields that can be
            // reassigned. The message and DMS managers go into readonly fields.
            _dmsManager = dmsManager;
            _emailMenuBuilder = emailMenuBuilder;
            _messageManager = messageManager;

            // The policy manager's event now holds a reference to this instance. The manager stays
            // reachable from it, and keeps receiving updates, until the handler is removed.
            Revu.Application.DocSecurityPolicyManager.OnUpdated += DocSecurityPolicyManager_OnUpdated;

            // Get scaled font for toolbar
            Font oFont = Revu.Application.RevuControl.Font;
            // Takes 0.8 of the control font's size and keeps its family, so the toolbar text
            // tracks the main font at a reduced size.
            m_oToolbarFont = new Font(oFont.FontFamily, oFont.Size * 0.8f);

            // Context menu
            m_oContextMenuStripToolbars = null;

            // mouse timer (get around chrome issue of showing context menu on mouse up
            m_oMouseUpRightTimer = new Timer();
            // A WinForms Timer is created stopped and raises Tick only after it is started. The 10
            // ms interval gives only a short delay between a right mouse-up and the tick handler.
            m_oMouseUpRightTimer.Tick += new EventHandler(m_oMouseUpRightTimer_Tick);
            m_oMouseUpRightTimer.Interval = 10;
            m_oMouseUpPoint = Point.Empty;
            m_oMouseUpToolstrip = null;

            // used to keep from recursion in the validate and valid changed event of the scale combo.
            m_bRefreshingScaleCombo = false;

            _inputManager = inputManager;

            // Dictionary.Add throws on a duplicate key, so each category constant must appear once
            // here. AddCategory checks for the key first, so later additions do not throw.
            m_oCategories = new Dictionary<string, string>();
            m_oCategories.Add(CATEGORY_ALIGNMENT, Localization.CoreLoc.Translated.StrAlignment);
            m_oCategories.Add(CATEGORY_APPEARANCE, Localization.CoreLoc.Translated.StrAppearance);
            m_oCategories.Add(CATEGORY_DOCUMENT, Localization.CoreLoc.Translated.StrDocument);
            m_oCategories.Add(CATEGORY_DOCUMENTMANAGEMENT, Localization.CoreLoc.Translated.StrDocumentManagement);
            m_oCategories.Add(CATEGORY_EDIT, Localization.CoreLoc.Translated.StrEdit);
            m_oCategories.Add(CATEGORY_FILE, Localization.CoreLoc.Translated.StrFile);
            m_oCategories.Add(CATEGORY_FONT, Localization.CoreLoc.Translated.StrFont);
            m_oCategories.Add(CATEGORY_MARKUP, Localization.CoreLoc.Translated.StrMarkup);
            m_oCategories.Add(CATEGORY_MEASURE, Localization.CoreLoc.Translated.StrMeasure);
            m_oCategories.Add(CATEGORY_NAVIGATION, Localization.CoreLoc.Translated.StrFeatureNavigation);
            m_oCategories.Add(CATEGORY_ORDER, Localization.CoreLoc.Translated.StrFeatureOrder);
            m_oCategories.Add(CATEGORY_SELECT, Localization.CoreLoc.Translated.StrFeatureSelect);
            // This label comes from the Regional string set, while every other category in this
            // block uses the Translated set.
            m_oCategories.Add(CATEGORY_SETS, Localization.CoreLoc.Regional.StrPageSets);
            m_oCategories.Add(CATEGORY_VIEW, Localization.CoreLoc.Translated.StrView);
            m_oCategories.Add(CATEGORY_SPACES, Localization.CoreLoc.Translated.StrSpaces);

            // sticky menu map
            m_oStickyMap = new Dictionary<ToolStripItem, string>();


            // Tool Strip button dictionaries
            m_oToolStripButtons = new Dictionary<ToolbarButtonEnu, ToolStripButton>();
            m_oToolStripDropDownButtons = new Dictionary<ToolbarButtonEnu, ToolStripDropDownButton>();
            m_oToolStripComboBoxes = new Dictionary<ToolbarButtonEnu, NorraReltripComboBox>();

            // These menu lists start empty. Nothing in the constructor fills them.
            m_oMenuItems = new List<ToolStripMenuItem>();
            m_oMenuCollections = new List<ToolStripItemCollection>();
            m_oLockMenuItems = new List<ToolStripMenuItem>();

            _itemsMarkupMode = new Dictionary<string, AToolbarItem>();
            // Items is an alias for the markup-mode dictionary, not a copy. Both names refer to
            // one collection from here on.
            Items = _itemsMarkupMode;

            // dictionary of fixed toolbars to track
            m_oToolbarMap = new Dictionary<string, Toolbar>();

            Popover = new Popover.PopoverViewModel();

            SetupToggleSyncButton();

            // The initialization calls run only after every dictionary, list and Popover above
            // exists. Moving them above those assignments would leave fields null while they run.
            InitializeAlignment();
            InitializeAppearance();
            InitializeDocument();
            InitializeDMS();
            InitializeEdit();
            InitializeFile();
            InitializeFont();
            InitializeMarkup();
            InitializeMeasure();
            InitializeNavigation();
            InitializeOrder();
            InitializeSets();
            InitializeSelect();
            InitializeView();
            InitializeSpaces();
            InitializeDestinations();
            
        }

        /// <summary>
        /// Forwards the flag to UpdateSplitButtonsForViewMode and does nothing else.
        /// </summary>
        public void SetViewMode(bool isViewMode)
        {
            UpdateSplitButtonsForViewMode(isViewMode);
        }

        #endregion Constructors

        #region Private Methods

        /// <summary>
        /// Maps a toolbar key to its localized display name. For example, "toolStripFile" gives the
        /// translated File string. Any key without a case, such as the navigation bar keys, is
        /// returned unchanged. A null argument matches no case and is returned as null.
        /// </summary>
        internal string LookupLocalizedName(string pName)
        {
            switch (pName)
            {
                case KEY_TOOLBAR_FILE: return Localization.CoreLoc.Translated.StrFile;
                case KEY_TOOLBAR_EDIT: return Localization.CoreLoc.Translated.StrEdit;
                case KEY_TOOLBAR_ROTATION: return Localization.CoreLoc.Translated.StrRotation;
                case KEY_TOOLBAR_ZOOM: return Localization.CoreLoc.Translated.StrToolStripZoom;
                case KEY_TOOLBAR_TEXT: return Localization.CoreLoc.Translated.StrAcroformTextBoxName;
                case KEY_TOOLBAR_SHAPES: return Localization.CoreLoc.Translated.StrShapes;
                case KEY_TOOLBAR_ADVANCED: return Localization.CoreLoc.Translated.StrAdvanced;
                case KEY_TOOLBAR_LINE_STYLES: return Localization.CoreLoc.Translated.StrLineStyle;
                case KEY_TOOLBAR_FONT: return Localization.CoreLoc.Translated.StrFont;
                case KEY_TOOLBAR_APPEARANCE: return Localization.CoreLoc.Translated.StrAppearance;
                case KEY_TOOLBAR_ALIGNMENT: return Localization.CoreLoc.Translated.StrAlignment;
                case KEY_TOOLBAR_DOCUMENT: return Localization.CoreLoc.Translated.StrDocument;
                case KEY_TOOLBAR_ADVANCED_TEXT: return Localization.CoreLoc.Translated.StrToolStripAdvancedText;
                case KEY_TOOLBAR_DIGITAL_SIGNATURE: return Localization.CoreLoc.Translated.StrAddDigitalSignature;
                case KEY_TOOLBAR_CONTROL_POINT: return Localization.CoreLoc.Translated.StrFeatureControlPoint;
                case KEY_TOOLBAR_DMS: return Localization.CoreLoc.Translated.StrDocumentManagement;
                case KEY_TOOLBAR_MEASURE: return Localization.CoreLoc.Translated.StrMeasure;
                case KEY_TOOLBAR_NAVIGATION: return Localization.CoreLoc.Translated.StrFeatureNavigation;
                case KEY_TOOLBAR_ORDER: return Localization.CoreLoc.Translated.StrFeatureOrder;
                case KEY_TOOLBAR_SKETCH: return Localization.CoreLoc.Translated.StrToolStripSketch;
                // The form and redaction names depend on whether the feature's manager exists. If
                // AcroformsManager is null, "toolStripForm" comes back as "toolStripForm" rather
                // than a translated name.
                case KEY_TOOLBAR_FORM:
                    return Revu.Application.AcroformsManager == null
                        ? pName
                        : Localization.CoreLoc.Translated.StrForm;
                case KEY_TOOLBAR_REDACTION: 
                    return Revu.Application.RedactionManager == null 
                        ? pName 
                        : Localization.CoreLoc.Translated.StrFeatureRedaction;
                default: return pName;
            }
        }

        /// <summary>
        /// Categories in the toolbars.
        /// </summary>
        public Dictionary<string, string> Categories
        {
            // Returns the live dictionary, not a copy. Changes callers make to it change the
            // manager's categories directly.
            get { return m_oCategories; }
        }

        /// <summary>
        /// Adds the given category to the manager.
        /// </summary>
        public void AddCategory(string pCategory, string pLocalization)
        {
            // The first localization registered for a key wins. AddCategory("Edit", x) leaves the
            // constructor's translated Edit string in place and silently ignores x.
            if (!m_oCategories.ContainsKey(pCategory))
            {
                m_oCategories.Add(pCategory, pLocalization);

            }
        }

        /// <summary>
        /// Removes the given category from the manager.
        /// </summary>
        public void RemoveCategory(string pCategory)
        {
            // Dictionary.Remove returns false for a key that is not present, so removing an
            // unknown category does nothing. A null key throws ArgumentNullException.
            m_oCategories.Remove(pCategory);
        }

        /// <summary>
        /// Returns the equalivant custom menu item name
        /// </summary>
        private string LookupAlternateName(string pName)
        {
            // Unlike LookupLocalizedName, unmatched keys give null rather than the key itself.
            // "toolStripForm" has no case here, so it gives null even though it has a localized
            // name. Some keys map to category constants and others to literal names; for example,
            // "toolStripLine" gives "Shapes".
            switch (pName)
            {
                case KEY_TOOLBAR_FILE: return CATEGORY_FILE;
                case KEY_TOOLBAR_EDIT: return CATEGORY_EDIT;
                case KEY_TOOLBAR_ROTATION: return "Rotation";
                case KEY_TOOLBAR_ZOOM: return "Zoom";
                case KEY_TOOLBAR_TEXT: return "Text";
                case KEY_TOOLBAR_SHAPES: return "Shapes";
                case KEY_TOOLBAR_ADVANCED: return "Annotation";
                case KEY_TOOLBAR_LINE_STYLES: return "Styles";
                case KEY_TOOLBAR_FONT: return CATEGORY_FONT;
                case KEY_TOOLBAR_APPEARANCE: return CATEGORY_APPEARANCE;
                case KEY_TOOLBAR_ALIGNMENT: return CATEGORY_ALIGNMENT;
                case KEY_TOOLBAR_REDACTION: return EXTREME_FEATURE_REDACTION;
                case KEY_TOOLBAR_DOCUMENT: return CATEGORY_DOCUMENT;
                case KEY_TOOLBAR_ADVANCED_TEXT: return "AdvancedText";
                case KEY_TOOLBAR_DIGITAL_SIGNATURE: return "DigitalSignature";
                case KEY_TOOLBAR_CONTROL_POINT: return "ControlPoint";
                case KEY_TOOLBAR_DMS: return "DMS";
                case KEY_TOOLBAR_MEASURE: return CATEGORY_MEASURE;
                case KEY_TOOLBAR_NAVIGATION: return CATEGORY_NAVIGATION;
                case KEY_TOOLBAR_ORDER: return CATEGORY_ORDER;
                case KEY_TOOLBAR_SKETCH: return "Sketch";
                default: return null;
            }
        }

        #endregion Private Methods
        #region Loading

        /// <summary>
        /// Loads the defualt hover bar.
        /// </summary>
        private void LoadDefaultHoverBar()
        {
            // Each call builds a new Toolbar and replaces the field. Items are looked up by key,
            // and each separator is a fresh instance. The (string)null cast gives the third
            // argument the type string for overload resolution. Select comes from CATEGORY_SELECT,
            // so Items must hold an entry under "Select".
            m_oHoverBar = new Toolbar(KEY_HOVER_BAR, Localization.CoreLoc.Translated.StrFeatureFullScreen, (string)null, true, false,
              new AToolbarItem[]
                        {
                            Items[CATEGORY_SELECT],
                            Items["Pan"],
                            Items["Press.EscapeKey"],
                            new ToolbarItemSeparator(),
                            Items["Markup.Pen"],
                            Items["Markup.Highlight"],
                            Items["Eraser"],
                            new ToolbarItemSeparator(),
                            Items[KEY_DROP_DOWN_LINE_WIDTH],
                            Items[KEY_DROP_DOWN_COLOR_LINE],
                            new ToolbarItemSeparator(),
                            Items["Markup.ImageFromCamera"],
                            new ToolbarItemSeparator(),
                            Items["Edit.Cut"],
                            Items["Edit.Copy"],
                            Items["Edit.Paste"],
                            Items["Delete"],
                            new ToolbarItemSeparator(),
                            Items[KEY_TOGGLE_FULLSCREEN],
                        });
        }

        /// <summary>
        /// Loads the default left and right navigation bars.
        /// </summary>
        private void LoadDefaultNavBar()
        {
            // The flag array is the same length as the item array, 14 entries each, with true at
            // the first four positions and the last two. Edit the two arrays together so they stay
            // the same length. The blank items split the bar into groups of split, page layout and
            // fit buttons.
            m_oToolbarNavBarLeft = new Toolbar(KEY_NAV_BAR_LEFT, Localization.CoreLoc.Translated.StrNavigationBarLeft,
              true,
              new AToolbarItem[]
                        {
                            Items["View.UnSplit"],
                            Items["View.Split"],
                            Items["View.SplitHorizontal"],
                            new ToolbarItemBlank(),
                            Items["View.Single"],
                            Items["View.Continuous"],
                            Items["View.SideBySide"],
                            Items["View.SideBySideContinuous"],
                            new ToolbarItemBlank(),
                            Items["View.ActualSize"],
                            Items["View.FitPage"],
                            Items["View.FitWidth"],
                            Items["View.OneFullPage"],
                            Items["View.ScrollingPages"],
                        }, new bool[] { true, true, true, true, false, false, false, false, false, false, false, false, true, true});

            // The right-click handler is attached to the new toolbar's strip. The middle and right
            // bars are wired to the same handler, while the hover bar gets no such subscription in
            // its loading method.
            m_oToolbarNavBarLeft.ToolStrip.MouseUpRight += new MouseEventHandler(ts_MouseUpRight);

            // This bar uses the overload without a flag array. Its page text box sits between the
            // previous and next page buttons, and a separator and a blank split off the history
            // buttons and the profile, dimmer and security group.
            m_oToolbarNavBarRight = new Toolbar(KEY_NAV_BAR_RIGHT, Localization.CoreLoc.Translated.StrNavigationBarRight, true,
                new AToolbarItem[]
                        {
                            Items["View.PageFirst"],
                            Items["View.PagePrevious"],
                            Items[KEY_TEXT_BOX_PAGE],
                            Items["View.PageNext"],
                            Items["View.PageLast"],
                            new ToolbarItemSeparator(),
                            Items["View.PreviousView"],
                            Items["View.NextView"],
                            new ToolbarItemBlank(),
                            Items[KEY_SPLIT_BUTTON_PROFILES],
                            Items[KEY_SPLIT_BUTTON_DIMMER],
                            Items["View.InvertColors"],
                            Items["Document.Properties"],
                            Items[KEY_SPLIT_BUTTON_SECURITY],
                        });

            m_oToolbarNavBarRight.ToolStrip.MouseUpRight += new MouseEventHandler(ts_MouseUpRight);
        }

        /// <summary>
        /// Loads the default middle navigation bar.
        /// </summary>
        private void LoadDefaultNavBarMiddle()
        {
            // Holds Pan before Select, the reverse of the hover bar's order, with the scale combo
            // last. The whole bar fails with KeyNotFoundException if any of these five keys is
            // absent from Items.
            m_oToolbarNavBarMiddle = new Toolbar(KEY_NAV_BAR_MIDDLE, Localization.CoreLoc.Translated.StrNavigationBarMiddle, true,
              new AToolbarItem[]
                        {
                            Items["Pan"],
                            Items[CATEGORY_SELECT],
                            Items["Zoom"],
                            Items["Edit.SelectText"],
                            Items[KEY_COMBO_SCALE],
                        });

            // Like the other navigation bars, this strip routes right mouse-up to ts_MouseUpRight.
            // Because each load creates a new Toolbar, the handler goes onto the new strip, not a
            // reused one.
            m_oToolbarNavBarMiddle.ToolStrip.MouseUpRight += new MouseEventHandler(ts_MouseUpRight);
        }
        #endregion Loading
    }
}
