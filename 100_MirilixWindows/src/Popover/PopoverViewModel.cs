/*
 * Backs a popover window. It holds the popover's title, body text, link and anchor rectangle, and
 * works out which quadrant of its monitor the rectangle sits in. From that quadrant and the
 * requested triangle type it shows one of eight pointer triangles and picks a matching pair of
 * placement offsets. Callers invoke UpdatePopover first, then UpdatePopoverPosition when the
 * anchor moves; a rectangle at (0,0) closes the popover instead. Per-type "shown" flags live in a
 * dictionary that is loaded and saved as XML through the preference manager, and every close path
 * also sends an analytics event.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Mirilix.Windows.Popover
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Window view model that also acts as an IUserSettings provider, so the preference manager can
    /// hand it the stored "shown" flags and ask for them back.
    /// </summary>
    public class PopoverViewModel : Mirilix.Revu.ViewModel.Core.WindowViewModel, IUserSettings
    {
        /// <summary>
        /// Maps a PopoverType name (from ToString, e.g. "DarkMode") to whether that popover should
        /// stay hidden; it is filled by LoadUserSettings and by UpdateUserPreferencesPopover.
        /// </summary>
        private Dictionary<string, bool> m_oShownHash;


        /// <summary>
        /// Chooses which pair of edges carries the pointer triangle; the screen quadrant then picks
        /// the specific edge and end.
        /// </summary>
        public enum PopoverTriangleType
        {
            TopOrBottom,
            LeftOrRight,
        }


        /// <summary>
        /// Popover kinds; their names double as the XML element names and dictionary keys under
        /// which the shown state is stored.
        /// </summary>
        public enum PopoverType
        {
            All,
            DarkMode,
            MarkupList,
        }

        /// <summary>
        /// Quadrant of the anchor rectangle on its own monitor; GetScreenQuadrant always yields one
        /// of the four corners, so None only serves as the initial value.
        /// </summary>
        public enum ScreenQuadrant
        {
            None,
            TopLeft,
            TopRight,
            BottomLeft,
            BottomRight,
        }

        /// <summary>
        /// Both commands pass a null second argument to RelayCommand and route straight to OpenUrl
        /// and ClosePopoverClicked.
        /// </summary>
        public RelayCommand<object> OpenUrlCommand { get; }
        public RelayCommand<object> CloseCommand { get; }

        /// <summary>
        /// Each height/width constant pair belongs to one triangle position and is copied into the
        /// popover offsets by SetTriangleAndOffset when that triangle is shown; left and right
        /// pairs are unused if the triangle type is TopOrBottom, and the reverse.
        /// </summary>
        private const int _topSideTriangleRightHeightOffset = -35;
        private const int _topSideTriangleRightWidthOffset = 283;


        private const int _topSideTriangleLeftHeightOffset = -35;
        private const int _topSideTriangleLeftWidthOffset = 13;

        private const int _bottomSideTriangleRightHeightOffset = 106;
        private const int _bottomSideTriangleRightWidthOffset = 282;


        private const int _bottomSideTriangleLeftHeightOffset = 106;
        private const int _bottomSideTriangleLeftWidthOffset = 12;

        private const int _leftSideTriangleDownHeightOffset = 60;
        private const int _leftSideTriangleDownWidthOffset = -35;

        private const int _leftSideTriangleUpHeightOffset = 12;
        private const int _leftSideTriangleUpWidthOffset = -35;

        private const int _rightSideTriangleDownHeightOffset = 60;
        private const int _rightSideTriangleDownWidthOffset = 330;

        private const int _rightSideTriangleUpHeightOffset = 10;
        private const int _rightSideTriangleUpWidthOffset = 330;

        /// <summary>
        /// Analytics sink used by every close path to record how the popover went away.
        /// </summary>
        protected readonly Mirilix.Core.Utilities.Interfaces.IAnalytics _analytics;
        /// <summary>
        /// Registers for the "PopoversShown" preferences before the dictionary is created, so
        /// LoadUserSettings writes into the field that this constructor assigns next only if the
        /// load happens after construction ends.
        /// </summary>
        public PopoverViewModel()
        {
            Redline.Core.PreferenceManager.Register("PopoversShown", this, true);
            m_oShownHash = new Dictionary<string, bool>();


            OpenUrlCommand = new RelayCommand<object>(
                e => { OpenUrl(); },
                null);

            CloseCommand = new RelayCommand<object>(
                e => { ClosePopoverClicked(); },
                null);

            // Resolved once here from the utilities factory; OpenUrl and the close methods call it
            // without a null check.
            _analytics = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetAnalytics();


        }

        
        /// <summary>
        /// State written directly by UpdatePopover and SetTriangleAndOffset; those writes bypass
        /// the property setters and therefore raise no PropertyChanged for these values.
        /// </summary>
        ScreenQuadrant _screenQuadrant;
        PopoverTriangleType _popoverTriangleType;
        PopoverType _popoverFeatureType;

        bool _isVisible;
        bool _isLeftSideTriangleDownVisible;
        bool _isLeftSideTriangleUpVisible;
        bool _isBottomSideTriangleRightVisible;
        bool _isBottomSideTriangleLeftVisible;
        bool _isTopSideTriangleRightVisible;
        bool _isTopSideTriangleLeftVisible;
        bool _isRightSideTriangleDownVisible;
        bool _isRightSideTriangleUpVisible;

        string _popoverTitle;
        string _bodyText;
        string _urlLink;
        int _xPos;
        int _yPos;
        int _popoverWidthOffset;
        int _popoverHeightOffset;

        /// <summary>
        /// Anchor rectangle in virtual-screen coordinates; its top-left corner also feeds _xPos and
        /// _yPos.
        /// </summary>
        Rectangle _rectangle;
        /// <summary>
        /// Sets content and anchor in one step, then derives the quadrant and triangle. Title,
        /// body, link, position and visibility go to the backing fields, so bindings are not
        /// notified of them; only the triangle flags raised in SetTriangleAndOffset notify.
        /// </summary>
        public void UpdatePopover(bool isVisible, string popoverTitle, string bodyText, string urlLink, Rectangle rectangle, PopoverType popoverType, PopoverTriangleType popoverTriangleType)
        {
            _isVisible = isVisible;
            _popoverTitle = popoverTitle;
            _bodyText = bodyText;
            _urlLink = urlLink; 
            _rectangle = rectangle;
            _yPos = rectangle.Y;
            _xPos = rectangle.X;
            _popoverFeatureType = popoverType;
            _popoverTriangleType = popoverTriangleType;

            // Must follow the rectangle and position assignments, because GetScreenQuadrant reads
            // _rectangle, _xPos and _yPos; SetTriangleAndOffset in turn reads the quadrant it
            // stores.
            _screenQuadrant = GetScreenQuadrant();

            SetTriangleAndOffset();

            // Plain assignment rather than +=, so after this call the event holds only
            // UpdateWindowLocation, whatever other handlers it had before.
            UpdateWindowLocationEvent = new EventHandler(UpdateWindowLocation);

        }

        /// <summary>
        /// Re-anchors an open popover. The quadrant is recomputed before the close check, so it is
        /// updated on both branches.
        /// </summary>
        public void UpdatePopoverPosition(Rectangle rectangle)
        {
            _rectangle = rectangle;
            _yPos = rectangle.Y;
            _xPos = rectangle.X;
            _screenQuadrant = GetScreenQuadrant();

            // A rectangle at the exact origin (0,0) is treated as a close signal; it goes through
            // ClosePopoverByRevu, which logs "closedByRevu" but leaves the shown flag untouched.
            if (_xPos == 0  && _yPos == 0) // Close Popover by Revu not by user
            {
                ClosePopoverByRevu();
            }
            else
            {
                SetTriangleAndOffset();
                // Raised only after the new triangle and offsets are in place, so handlers read a
                // consistent position; if the event has no handlers the null-conditional call does
                // nothing.
                UpdateWindowLocationEvent?.Invoke(this, EventArgs.Empty);
            }
                
        }

        public event EventHandler UpdateWindowLocationEvent;
        private void UpdateWindowLocation(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Classifies the anchor against the centre lines of the monitor that contains it, using
        /// coordinates relative to that monitor so a second screen at a non-zero origin works the
        /// same way.
        /// </summary>
        public ScreenQuadrant GetScreenQuadrant()
        {
            System.Windows.Forms.Screen popoverWindowScreen = GetScreenFrom(_xPos, _yPos);
            // Subtracting the screen's Left and Top turns virtual-desktop coordinates into
            // per-monitor ones; with a 1920x1080 screen at Left 1920, an anchor at X 2900 becomes
            // 980.
            Rectangle relativeRectangle = new Rectangle(_rectangle.Left - popoverWindowScreen.Bounds.Left, _rectangle.Top - popoverWindowScreen.Bounds.Top, _rectangle.Width, _rectangle.Height);

            int height = popoverWindowScreen.Bounds.Height;
            int width = popoverWindowScreen.Bounds.Width;

            // Integer halves of the monitor size; for 1920x1080 these are 960 and 540.
            int rightLeftThreshold = width / 2;
            int bottomTopThreshold = height / 2;

            int xPos = relativeRectangle.X;
            int yPos = relativeRectangle.Y;

            bool isInRightHalf = false;
            // Strictly greater, so an anchor exactly on the centre line counts as left; continuing
            // the example, 980 > 960 puts it in the right half.
            if (xPos > rightLeftThreshold)
            {
                isInRightHalf = true;
            }


            // Same strict test vertically: a relative Y of 400 is not above 540, so that anchor is
            // in the top half and the result is TopRight.
            bool isInBottomHalf = false;
            if (yPos > bottomTopThreshold)
            {
                isInBottomHalf = true;
            }


            // The four branches below cover every combination of the two flags, so this None
            // default is always replaced.
            ScreenQuadrant screenQuadrant = ScreenQuadrant.None;

            if (!isInRightHalf && !isInBottomHalf)
            {
                screenQuadrant = ScreenQuadrant.TopLeft;
            }
            else if (isInRightHalf && !isInBottomHalf)
            {
                screenQuadrant = ScreenQuadrant.TopRight;
            }
            else if (!isInRightHalf && isInBottomHalf)
            {
                screenQuadrant = ScreenQuadrant.BottomLeft;
            }
            else if (isInRightHalf && isInBottomHalf)
            {
                screenQuadrant = ScreenQuadrant.BottomRight;
            }

            return screenQuadrant;

        }

        /// <summary>
        /// Screen.FromPoint returns the monitor containing the point, or the nearest one when the
        /// point lies on no monitor.
        /// </summary>
        public static System.Windows.Forms.Screen GetScreenFrom(int x, int y)
        {
            System.Drawing.Point point1 = new System.Drawing.Point(x, y);
            return System.Windows.Forms.Screen.FromPoint(point1);

        }

        /// <summary>
        /// Turns the current quadrant and triangle type into one visible triangle and its offset
        /// pair. Offsets are written to the backing fields, so views read PopoverWidthOffset and
        /// PopoverHeightOffset when UpdateWindowLocationEvent fires rather than through change
        /// notification.
        /// </summary>
        public void SetTriangleAndOffset()
        {
            // Clears the previous triangle first; without it, moving to another quadrant would
            // leave two triangles showing.
            ResetTriangleVisibility();

            switch (_screenQuadrant)
            {
                // Example: TopLeft with LeftOrRight shows the left-side upper triangle and takes
                // height 12 and width -35; with TopOrBottom it shows the top-side left triangle
                // and takes -35 and 13.
                case ScreenQuadrant.TopLeft:

                    if (_popoverTriangleType == PopoverTriangleType.LeftOrRight)
                    {
                        IsLeftSideTriangleUpVisible = true;
                        _popoverHeightOffset = _leftSideTriangleUpHeightOffset;
                        _popoverWidthOffset = _leftSideTriangleUpWidthOffset;

                    }
                    else if (_popoverTriangleType == PopoverTriangleType.TopOrBottom)
                    {
                        IsTopSideTriangleLeftVisible = true;
                        _popoverHeightOffset = _topSideTriangleLeftHeightOffset;
                        _popoverWidthOffset = _topSideTriangleLeftWidthOffset;
                    }

                    break;

                // Right-hand quadrants use the right-side or right-end constants, mirroring the
                // left-hand cases.
                case ScreenQuadrant.TopRight:


                    if (_popoverTriangleType == PopoverTriangleType.LeftOrRight)
                    {
                        IsRightSideTriangleUpVisible = true;
                        _popoverHeightOffset = _rightSideTriangleUpHeightOffset;
                        _popoverWidthOffset = _rightSideTriangleUpWidthOffset;
                    }
                    else if (_popoverTriangleType == PopoverTriangleType.TopOrBottom)
                    {
                        IsTopSideTriangleRightVisible = true;
                        _popoverHeightOffset = _topSideTriangleRightHeightOffset;
                        _popoverWidthOffset = _topSideTriangleRightWidthOffset;
                    }

                    break;

                // Bottom quadrants select the lower variants: the down triangle on a side, or the
                // triangle on the bottom edge.
                case ScreenQuadrant.BottomLeft:

                    if (_popoverTriangleType == PopoverTriangleType.LeftOrRight)
                    {
                        IsLeftSideTriangleDownVisible = true;
                        _popoverHeightOffset = _leftSideTriangleDownHeightOffset;
                        _popoverWidthOffset = _leftSideTriangleDownWidthOffset;

                    }
                    else if (_popoverTriangleType == PopoverTriangleType.TopOrBottom)
                    {
                        IsBottomSideTriangleLeftVisible = true;
                        _popoverHeightOffset = _bottomSideTriangleLeftHeightOffset;
                        _popoverWidthOffset = _bottomSideTriangleLeftWidthOffset;
                    }

                    break;

                case ScreenQuadrant.BottomRight:


                    if (_popoverTriangleType == PopoverTriangleType.LeftOrRight)
                    {
                        IsRightSideTriangleDownVisible = true;
                        _popoverHeightOffset = _rightSideTriangleDownHeightOffset;
                        _popoverWidthOffset = _rightSideTriangleDownWidthOffset;

                    }
                    else if (_popoverTriangleType == PopoverTriangleType.TopOrBottom)
                    {
                        IsBottomSideTriangleRightVisible = true;
                        _popoverHeightOffset = _bottomSideTriangleRightHeightOffset;
                        _popoverWidthOffset = _bottomSideTriangleRightWidthOffset;
                    }

                    break;
            }


        }


        /// <summary>
        /// Bindable wrapper over the popover type; UpdatePopover writes the field directly, so this
        /// setter is the only path that notifies.
        /// </summary>
        public PopoverType PopoverFeatureType
        {
            get { return _popoverFeatureType; }
            set
            {
                if (_popoverFeatureType != value)
                {
                    _popoverFeatureType = value;
                    RaisePropertyChanged(nameof(PopoverFeatureType));
                }
            }
        }


        /// <summary>
        /// Set to false by ClosePopover after the close request; UpdatePopover sets the field
        /// without notifying.
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    RaisePropertyChanged(nameof(IsVisible));

                }
            }
        }

        /// <summary>
        /// The eight triangle flags share one pattern: they notify only on a real change, and
        /// SetTriangleAndOffset sets at most one of them after each reset.
        /// </summary>
        public bool IsLeftSideTriangleDownVisible
        {
            get { return _isLeftSideTriangleDownVisible; }
            set
            {
                if (_isLeftSideTriangleDownVisible != value)
                {
                    _isLeftSideTriangleDownVisible = value;
                    RaisePropertyChanged(nameof(IsLeftSideTriangleDownVisible));

                }
            }
        }

        public bool IsLeftSideTriangleUpVisible
        {
            get { return _isLeftSideTriangleUpVisible; }
            set
            {
                if (_isLeftSideTriangleUpVisible != value)
                {
                    _isLeftSideTriangleUpVisible = value;
                    RaisePropertyChanged(nameof(IsLeftSideTriangleUpVisible));

                }
            }
        }

        public bool IsBottomSideTriangleRightVisible
        {
            get { return _isBottomSideTriangleRightVisible; }
            set
            {
                if (_isBottomSideTriangleRightVisible != value)
                {
                    _isBottomSideTriangleRightVisible = value;
                    RaisePropertyChanged(nameof(IsBottomSideTriangleRightVisible));

                }
            }
        }

        public bool IsBottomSideTriangleLeftVisible
        {
            get { return _isBottomSideTriangleLeftVisible; }
            set
            {
                if (_isBottomSideTriangleLeftVisible != value)
                {
                    _isBottomSideTriangleLeftVisible = value;
                    RaisePropertyChanged(nameof(IsBottomSideTriangleLeftVisible));

                }
            }
        }

        public bool IsTopSideTriangleRightVisible
        {
            get { return _isTopSideTriangleRightVisible; }
            set
            {
                if (_isTopSideTriangleRightVisible != value)
                {
                    _isTopSideTriangleRightVisible = value;
                    RaisePropertyChanged(nameof(IsTopSideTriangleRightVisible));

                }
            }
        }

        public bool IsTopSideTriangleLeftVisible
        {
            get { return _isTopSideTriangleLeftVisible; }
            set
            {
                if (_isTopSideTriangleLeftVisible != value)
                {
                    _isTopSideTriangleLeftVisible = value;
                    RaisePropertyChanged(nameof(IsTopSideTriangleLeftVisible));

                }
            }
        }

        public bool IsRightSideTriangleDownVisible
        {
            get { return _isRightSideTriangleDownVisible; }
            set
            {
                if (_isRightSideTriangleDownVisible != value)
                {
                    _isRightSideTriangleDownVisible = value;
                    RaisePropertyChanged(nameof(IsRightSideTriangleDownVisible));

                }
            }
        }

        public bool IsRightSideTriangleUpVisible
        {
            get { return _isRightSideTriangleUpVisible; }
            set
            {
                if (_isRightSideTriangleUpVisible != value)
                {
                    _isRightSideTriangleUpVisible = value;
                    RaisePropertyChanged(nameof(IsRightSideTriangleUpVisible));

                }
            }
        }


        public string PopoverTitle
        {
            get { return _popoverTitle; }
            set
            {
                if (_popoverTitle != value)
                {
                    _popoverTitle = value;
                    RaisePropertyChanged(nameof(PopoverTitle));


                }
            }
        }

        public string BodyText
        {
            get { return _bodyText; }
            set
            {
                if (_bodyText != value)
                {
                    _bodyText = value;
                    RaisePropertyChanged(nameof(BodyText));


                }
            }
        }


        public string UrlLink
        {
            get { return _urlLink; }
            set
            {
                if (_urlLink != value)
                {
                    _urlLink = value;
                    RaisePropertyChanged(nameof(UrlLink));


                }
            }
        }

        /// <summary>
        /// Mirrors _xPos, which UpdatePopover and UpdatePopoverPosition overwrite from the
        /// rectangle without raising PropertyChanged.
        /// </summary>
        public int Xposition
        {
            get { return _xPos; }
            set
            {
                if (_xPos != value)
                {
                    _xPos = value;
                    RaisePropertyChanged(nameof(Xposition));


                }
            }

        }
        public int Yposition
        {
            get { return _yPos; }
            set
            {
                if (_yPos != value)
                {
                    _yPos = value;
                    RaisePropertyChanged(nameof(Yposition));


                }
            }

        }

        /// <summary>
        /// Holds one of the width constants chosen by SetTriangleAndOffset, or whatever a caller
        /// sets here directly.
        /// </summary>
        public int PopoverWidthOffset
        {
            get { return _popoverWidthOffset; }
            set
            {
                if (_popoverWidthOffset != value)
                {
                    _popoverWidthOffset = value;
                    RaisePropertyChanged(nameof(PopoverWidthOffset));
                }
            }

        }

        public int PopoverHeightOffset
        {
            get { return _popoverHeightOffset; }
            set
            {
                if (_popoverHeightOffset != value)
                {
                    _popoverHeightOffset = value;
                    RaisePropertyChanged(nameof(PopoverHeightOffset));
                }
            }
        }

        public Rectangle Rectangle
        {
            get { return _rectangle; }
            set
            {
                if (_rectangle != value)
                {
                    _rectangle = value;
                    RaisePropertyChanged(nameof(Rectangle));


                }
            }
        }

        public IBBCommand CleanupClosingCommand { get; private set; }

        /// <summary>
        /// Returns true only when the key is present and maps to true; an unknown key returns
        /// false.
        /// </summary>
        public bool TryGetPopoverShownState(string pKey)
        {
            // The value from the out parameter is discarded and the entry is read again through
            // the indexer, which yields the same bool.
            return m_oShownHash.TryGetValue(pKey, out bool value) && m_oShownHash[pKey];
        }

        #region Implementing IUserSetting
        /// <summary>
        /// Reads each child element as one entry: its element name is the key and its text the
        /// flag. A null element loads nothing, and existing entries stay unless a loaded key
        /// overwrites them.
        /// </summary>
        public void LoadUserSettings(XElement pXel)
        {
            foreach (XElement element in pXel?.Elements() ?? Enumerable.Empty<XElement>())
            {
                string key = element.Name.ToString();
                string value = element.Value;

                // bool.Parse accepts "True" or "False" in any case, with surrounding whitespace;
                // any other text throws FormatException and stops the loop partway.
                m_oShownHash[key] = bool.Parse(value);
            }

        }

        /// <summary>
        /// Writes one element per dictionary entry, named after the key, so the output round-trips
        /// through LoadUserSettings.
        /// </summary>
        public void SaveUserSettings(XmlWriter pXmlTextWriter)
        {
            if (m_oShownHash?.Keys is { } keys)
            {
                foreach (string key in keys)
                {
                    bool boolValue = m_oShownHash[key];

                    pXmlTextWriter.WriteStartElement(key);
                    // bool.ToString gives "True" or "False", both of which bool.Parse reads back.
                    pXmlTextWriter.WriteString(boolValue.ToString());
                    pXmlTextWriter.WriteEndElement();
                }
            }

        }

        /// <summary>
        /// Stores the flag under the enum name; for example, (true, PopoverType.MarkupList) sets
        /// "MarkupList" to true, adding the entry if it is missing. It only changes the dictionary;
        /// saving happens when the preference manager calls SaveUserSettings.
        /// </summary>
        public void UpdateUserPreferencesPopover(bool disable,PopoverType type)
        {

            string popover = type.ToString();
            if (m_oShownHash.ContainsKey(popover))
            {
                m_oShownHash[popover] = disable;
            }
            else
            {
                m_oShownHash.Add(popover, disable);

            }

        }


        #endregion

        /// <summary>
        /// Marks the given type as shown without closing anything or sending an analytics event.
        /// </summary>
        public void UserClickedFeatureWithDisabledPopoverFeatureFlag(PopoverType type)
        {
            UpdateUserPreferencesPopover(true, type);
        }

        /// <summary>
        /// Handles the "learn more" action: opens the link, closes the popover, records
        /// "clickedLearnMore" and marks the current type as shown.
        /// </summary>
        public void OpenUrl()
        {
            // Opens UrlLink in a web tab of the active workspace with every WebTabControlFlagsEnum
            // flag; the link comes from the last UpdatePopover call or the UrlLink setter.
            Revu.Application.ActiveWorkspaceControl.OpenWebTab(this.UrlLink, true, WebTabControlFlagsEnum.All, false);
            ClosePopover();


            List<KeyValuePair<String, String>> keyValuePairs = new List<KeyValuePair<String, String>> {
                    new KeyValuePair<String, String>("popover", "clickedLearnMore"),
                    new KeyValuePair<String, String>("type", _popoverFeatureType.ToString())
                };

            _analytics.EventTrack(Core.Utilities.Dependencies.AnalyticsCategory.PopOver, keyValuePairs);
            UpdateUserPreferencesPopover(true, _popoverFeatureType); //Never see it again, regardless if its the all popovers or a feature's popover
        }

        /// <summary>
        /// User dismissal: closes the popover, logs "closedByUser" with the current type and marks
        /// that type as shown.
        /// </summary>
        public void ClosePopoverClicked()
        {
            ClosePopover();

            List<KeyValuePair<String, String>> keyValuePairs = new List<KeyValuePair<String, String>> {
                    new KeyValuePair<String, String>("popover", "closedByUser"),
                    new KeyValuePair<String, String>("type", _popoverFeatureType.ToString())
                };

            _analytics.EventTrack(Core.Utilities.Dependencies.AnalyticsCategory.PopOver, keyValuePairs);
            UpdateUserPreferencesPopover(true, _popoverFeatureType); //Never see it again, regardless if its the all popovers or a feature's popover
        }

        /// <summary>
        /// Same sequence as the user close, but the event is logged as "userClickedFeature".
        /// </summary>
        public void ClosePopoverWhenUserClicksFeature()
        {
            ClosePopover();

            List<KeyValuePair<String, String>> keyValuePairs = new List<KeyValuePair<String, String>> {
                    new KeyValuePair<String, String>("popover", "userClickedFeature"),
                    new KeyValuePair<String, String>("type", _popoverFeatureType.ToString())
                };

            _analytics.EventTrack(Core.Utilities.Dependencies.AnalyticsCategory.PopOver, keyValuePairs);
            UpdateUserPreferencesPopover(true, _popoverFeatureType); //Never see it again, regardless if its the all popovers or a feature's popover
        }

        /// <summary>
        /// Closes and logs "closedByRevu" without touching the shown flags, so this popover type
        /// can appear again later.
        /// </summary>
        public void ClosePopoverByRevu()
        {
            ClosePopover();

            List<KeyValuePair<String, String>> keyValuePairs = new List<KeyValuePair<String, String>> {
                    new KeyValuePair<String, String>("popover", "closedByRevu"),
                    new KeyValuePair<String, String>("type", _popoverFeatureType.ToString())
                };

            _analytics.EventTrack(Core.Utilities.Dependencies.AnalyticsCategory.PopOver, keyValuePairs);
        }

        /// <summary>
        /// Shared close step used by every close path; it asks the window to close with a Cancel
        /// result and then clears IsVisible, which notifies if the value changes.
        /// </summary>
        public void ClosePopover()
        {

            RequestClose(BBDialogResult.Cancel);
            IsVisible = false;

        }
        /// <summary>
        /// Clears at most one flag per call: the else-if chain stops at the first flag that is set.
        /// That is enough while flags change only through SetTriangleAndOffset, which leaves at
        /// most one set.
        /// </summary>
        public void ResetTriangleVisibility()
        {
            // Writes the backing field and raises the notification directly, which has the same
            // effect as the property setter for a value that is known to change.
            if (_isLeftSideTriangleDownVisible)
            {
                _isLeftSideTriangleDownVisible = false;
                RaisePropertyChanged(nameof(IsLeftSideTriangleDownVisible));

            }
            else if (_isLeftSideTriangleUpVisible)
            {
                _isLeftSideTriangleUpVisible = false;
                RaisePropertyChanged(nameof(IsLeftSideTriangleUpVisible));

            }
            else if (_isBottomSideTriangleRightVisible)
            {
                _isBottomSideTriangleRightVisible = false;
                RaisePropertyChanged(nameof(IsBottomSideTriangleRightVisible));

            }
            else if (_isBottomSideTriangleLeftVisible)
            {
                _isBottomSideTriangleLeftVisible = false;
                RaisePropertyChanged(nameof(IsBottomSideTriangleLeftVisible));

            }
            else if (_isTopSideTriangleRightVisible)
            {
                _isTopSideTriangleRightVisible = false;
                RaisePropertyChanged(nameof(IsTopSideTriangleRightVisible));

            }
            else if (_isTopSideTriangleLeftVisible)
            {
                _isTopSideTriangleLeftVisible = false;
                RaisePropertyChanged(nameof(IsTopSideTriangleLeftVisible));

            }
            else if (_isRightSideTriangleDownVisible)
            {
                _isRightSideTriangleDownVisible = false;
                RaisePropertyChanged(nameof(IsRightSideTriangleDownVisible));

            }
            else if (_isRightSideTriangleUpVisible)
            {
                _isRightSideTriangleUpVisible = false;
                RaisePropertyChanged(nameof(IsRightSideTriangleUpVisible));

            }
        }

        /// <summary>
        /// Localized "learn more" label, read on each access from the core localization table.
        /// </summary>
        public string LearnMore => Core.Localization.CoreLoc.Translated.StrLearnMore;


    }
}
