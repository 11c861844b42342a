using Mirilix.Core.Entitlement;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.View.Input;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using BBPoint = Mirilix.Core.Graphics.BBPoint;

namespace Mirilix.Windows.Tabs
{
    public partial class DockTabToolChest
    {
        /// <summary>
        /// The slider runs from 0 to ITEM_SIZE_RANGE and the item size is the slider value plus
        /// ITEM_SIZE_RANGE, so sizes run from ITEM_SIZE_MIN to ITEM_SIZE_MAX; the designer's
        /// slider value of 16 gives DEFAULT_ITEM_SIZE.
        /// </summary>
        private const int ITEM_SIZE_RANGE = 16;
        private const int ITEM_SIZE_MIN = ITEM_SIZE_RANGE;
        private const int ITEM_SIZE_MAX = 2 * ITEM_SIZE_RANGE;
        private const int DEFAULT_ITEM_SIZE = 2 * ITEM_SIZE_RANGE;

        /// <summary>
        /// The height of the band at the top and bottom edge in which a drag scrolls the palette.
        /// </summary>
        private const int SCROLL_DMZ = 25;

        /// <summary>
        /// The refresh timer's interval, and the factor by which a typed number is shifted when a
        /// second digit follows (1 then 2 gives 12).
        /// </summary>
        private const int TOOLCHEST_REFRESH_INTERVAL = 10;

        public const string CATEGORY_TOOLSETS = "ToolSets";

        /// <summary>
        /// The theme the tab's own fonts and title box follow (the application's).
        /// </summary>
        protected ITheme Theme
        {
            get { return BBTheme.Theme; }
        }

        /// <summary>
        /// The theme the tool chest's items are drawn in, the light theme whatever the application's
        /// (as the view model's ToolSetItemTheme).
        /// </summary>
        public ITheme ChestItemTheme
        {
            get { return BBTheme.LightTheme; }
        }

        /// <summary>
        /// The item states' fills: the items' focus colour over their background at the theme's
        /// opacity for the state.
        /// </summary>
        public Color ItemHoveringColor
        {
            get { return ChestItemTheme.UIBackgroundColor.CalculateColorBlend(ChestItemTheme.ItemFocusedColor, ChestItemTheme.HoverOpacity); }
        }

        public Color ItemSelectedColor
        {
            get { return ChestItemTheme.UIBackgroundColor.CalculateColorBlend(ChestItemTheme.ItemFocusedColor, ChestItemTheme.SelectedOpacity); }
        }

        public Color ItemPressedColor
        {
            get { return ChestItemTheme.UIBackgroundColor.CalculateColorBlend(ChestItemTheme.ItemFocusedColor, ChestItemTheme.PressedOpacity); }
        }

        public Color ItemSelectedHoverColor
        {
            get { return ChestItemTheme.UIBackgroundColor.CalculateColorBlend(ChestItemTheme.ItemFocusedColor, ChestItemTheme.SelectedHoverOpacity); }
        }

        public Color ItemSelectedPressedColor
        {
            get { return ChestItemTheme.UIBackgroundColor.CalculateColorBlend(ChestItemTheme.ItemFocusedColor, ChestItemTheme.SelectedPressedOpacity); }
        }

        internal static Font DETAIL_FONT;
        internal static Font DETAIL_HEADER_FONT;
        internal static Font TITLE_FONT;
        internal static Brush TITLE_BOX_BRUSH;

        private System.ComponentModel.IContainer components;

        private BBContextMenuStrip _contextMenuStrip;
        private NorraReltripMenuItem _duplicateNorraReltripMenuItem;
        private NorraReltripMenuItem _changeColorsNorraReltripMenuItem;
        private NorraReltripMenuItem _paintFormatNorraReltripMenuItem;
        private NorraReltripSeparator _toolStripMenuItemSeparator3;
        private NorraReltripMenuItem _sequenceNorraReltripMenuItem;
        private NorraReltripMenuItem _defineSequenceNorraReltripMenuItem;
        private NorraReltripMenuItem _resetSequenceNorraReltripMenuItem;
        private NorraReltripMenuItem _enabledSequenceNorraReltripMenuItem;
        private NorraReltripSeparator _toolStripMenuItemSeparator2;
        private NorraReltripMenuItem _rebuildSequencesInDocumentNorraReltripMenuItem;
        private NorraReltripMenuItem _actionNorraReltripMenuItem;
        private NorraReltripMenuItem _defineActionNorraReltripMenuItem;
        private NorraReltripMenuItem _enabledActionNorraReltripMenuItem;
        private NorraReltripMenuItem _setLayerNorraReltripMenuItem;
        private NorraReltripSeparator _toolStripMenuItemSeparator4;
        private NorraReltripMenuItem _deleteNorraReltripMenuItem;
        private NorraReltripSeparator _toolStripMenuItemSeparator;
        private NorraReltripMenuItem _propertiesOnlyNorraReltripMenuItem;
        private NorraReltripMenuItem _drawingModeNorraReltripMenuItem;
        private NorraReltripSeparator _toolStripSeparator1;
        private NorraReltripMenuItem _addToNorraReltripMenuItem;
        private NorraReltripMenuItem _createCountStripMenuItem;
        private NorraReltripWithSpring _toolStripMyTools;
        private NorraReltripDropDownButton _mainToolChestDropDownButton;
        private VScrollBar vScrollBar;
        private BBContextMenuStrip _contextMenuStripHeader;
        private NorraReltripMenuItem _toolStripMenuItemLockToolSet;
        private NorraReltripMenuItem _toolStripMenuItemSaveToolSet;
        private NorraReltripMenuItem _toolStripMenuItemCancelToolSetChanges;
        private BBPanel _bbPanelSlider;
        private BBSlider _bbSliderSize;
        private BBPictureBox _pictureBoxIncrSize;
        private BBPictureBox _pictureBoxDecrSize;

        private NorraReltripTextBox _searchBox;
        private NorraReltripButton _clearSearch;
        private NorraReltripSeparator m_oViewMenuSeparator;
        private NorraReltripMenuItem m_oViewMenuManage;
        private NorraReltripMenuItem m_oViewMenuShowCloudToolsetOptIn;
        private TextBox m_oTextBoxEditLabel;
        private ToolTip m_oToolTip;
        private System.Windows.Forms.Timer m_oToolChestScrollTimer;
        private System.Timers.Timer m_oMyToolsLoadTimer;

        private readonly InputManager _inputManager;
        private readonly IWinDMSManager _dmsManager;
        private readonly IShowMessage _messageManager;
        private readonly IAnalytics _analytics;
        private readonly IEntitlementService _entitlementService;

        private List<ToolChestView> m_oToolChestViews = new List<ToolChestView>();
        private readonly List<ToolChestColumn> m_oColumns = new List<ToolChestColumn>();
        private readonly ToolChestLookupTable _lookupTbl = new ToolChestLookupTable();
        private readonly object m_oLookupSyncRoot = new object();
        private readonly Stopwatch _mousePressedStopwatch = new Stopwatch();
        private ToolChestModelSource _modelSource;
        private ToolChestViewRecent m_oViewRecentTools;
        private XmlNode m_oMyToolsNode;
        private XElement m_oMyToolsXel;

        private ToolChestItem m_oToolChestItemEdit;
        private ToolChestItem _toolChestItemHover;
        private ToolChestItem m_oToolTipTCI;
        private ItemButton m_oToolTipItemButton;
        private ToolChestView _lastRadialView;
        private int _lastRadialNum = -1;
        private bool _lastTcvCollapsed;

        private BBPoint m_oDownPosition = BBPoint.Empty;
        private BBPoint m_oMovePosition = BBPoint.Empty;
        private BBPoint m_oDragIconTo = BBPoint.Empty;
        private bool m_bDragInside;
        private int m_iAutoScollBy;
        private int m_iScrollPosition;
        private int m_iItemSize = DEFAULT_ITEM_SIZE;
        private int m_iHeaderHeight;
        private int m_iLastNum;
        private DateTime m_dLastTime = DateTime.MinValue;
        private bool m_bCachedScrollVisable;
        private bool m_bUpdating;
        private bool m_bToolTipResetButton;
        private bool m_bContextMenuActive;
        private bool m_bContextSubMenuOpened;
        private bool m_bPropertiesJustSelected;
        private bool m_bInitializedCategory;

        /// <summary>
        /// How often the palette has offered to upload a tool set to the cloud; saved with the
        /// user settings.
        /// </summary>
        public int UploadToCloudCount { get; set; }

        public event Action<ToolChestView> ToolsetAdded;
        public event Action<ToolChestView> ToolsetRemoved;

        private void DoToolsetAdded(ToolChestView pToolChestView)
        {
            ToolsetAdded?.Invoke(pToolChestView);
        }

        private void DoToolsetRemoved(ToolChestView pToolChestView)
        {
            ToolsetRemoved?.Invoke(pToolChestView);
        }

        /// <summary>
        /// Outside initialization My Tools and Recents are not logged; during initialization every
        /// set is.
        /// </summary>
        private void LogAnalyticsToolsetLoaded(ToolChestView pToolChestView, bool pInitialization)
        {
            if (!pInitialization && pToolChestView.IsMyToolsOrRecents)
            {
                return;
            }

            _analytics?.EventTrack(AnalyticsCategory.ToolSetBeta, pToolChestView.ViewSymbol ? "SymbolsModeLoaded" : "DetailsModeLoaded");
        }

        /// <summary>
        /// Posted after a context menu's action has run, so the menu counts as active until then.
        /// </summary>
        private void ResetContextMenuActive()
        {
            m_bContextMenuActive = false;
        }

        /// <summary>
        /// True while an item's properties-mode interaction is being switched, and while a free text
        /// item is placed or edited in sticky fashion (as the view model's IsPropertiesMode).
        /// </summary>
        public bool IsPropertiesMode
        {
            get { return m_bPropertiesJustSelected || IsFreeTextSticky(); }
        }

        /// <summary>
        /// True when the current mode keeps placing the selected free text item, by the same rules
        /// as the view model's: typewriter placing and typewriter content editing count without
        /// sticky mode, the other free text modes only in it, and an item in addInstance mode never.
        /// </summary>
        private bool IsFreeTextSticky()
        {
            string currentKey = _inputManager.CurrentInteraction.Key;
            bool isFreeText = currentKey == "AddTypewriter"
                || (currentKey == "EditFreeTextContent" && (_inputManager.CurrentInputAnnotation as DradeZa.Annotations.AnnotationFreeText)?.FreeTextType == DradeZa.Annotations.AnnotationFreeText.FreeTextTypeEnu.FreeTextTypewriter);
            if (!isFreeText && !_inputManager.StickyInterractionMode)
            {
                return false;
            }

            ToolChestItem item = SelectedItem;
            if (item == null || item.DisplayMode == ToolChestItemDisplayMode.addInstance)
            {
                return false;
            }
            if (!(item.PrimaryAnnotation is DradeZa.Annotations.AnnotationFreeText itemFreeText))
            {
                return false;
            }
            if (currentKey == "EditFreeTextContent")
            {
                return true;
            }

            switch (itemFreeText.FreeTextType)
            {
                case DradeZa.Annotations.AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout:
                    return currentKey == "AddCallout";
                case DradeZa.Annotations.AnnotationFreeText.FreeTextTypeEnu.FreeTextTypewriter:
                    return currentKey == "AddTypewriter";
                case DradeZa.Annotations.AnnotationFreeText.FreeTextTypeEnu.FreeTextFlag:
                    return currentKey == "AddFlag";
                default:
                    return currentKey == "AddFreeText";
            }
        }

        /// <summary>
        /// Brings the tool chest item of an updated markup in line with it (its copy, offsets and
        /// drawing) and makes a sequence's display copy again; nothing is done while an add or a
        /// batch is being handled.
        /// </summary>
        private void SyncToolChestItemWithAnnotation(DradeZa.Annotations.Annotation pAnnotation)
        {
            if (pAnnotation == null || m_bUpdating)
            {
                return;
            }
            try
            {
                m_bUpdating = true;
                ToolChestItem item = UpdateItem(pAnnotation);
                if (item?.Sequence != null)
                {
                    item.Sequence.ClearDisplayCopyItem();
                    item.Sequence.UpdateTempAnnotation();
                }
            }
            finally
            {
                m_bUpdating = false;
            }
        }
    }
}
