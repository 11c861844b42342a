/*
 * View model for a presentation preferences panel. The constructor copies Keg's Presentation*
 * values into bindable properties, and UpdateSettings writes them back to Keg. Picking a page
 * transition rebuilds the list of direction choices, sets whether the direction dropdown is
 * enabled, and selects the first direction. Nothing is saved until the host calls UpdateSettings.
 * Only the selected-item, direction-list and direction-enabled properties raise change
 * notifications.
 */
using System.Collections.Generic;
using System.Drawing;
using Mirilix.Core.Localization;
using static DradeZa.APreferences;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    using PresentationTransitionEnum = DradeZa.APreferences.PresentationTransitionEnum;
    using PresentationDirectionEnum = DradeZa.APreferences.PresentationDirectionEnum;
    using PresentationMouseEnum = DradeZa.APreferences.PresentationMouseEnum;

    public class PreferencePanelPresentationViewModel : WindowViewModel
    {
        /// <summary>
        /// The list order is the order shown in the dropdown. LoadSettings finds the stored
        /// transition with List.Find, which returns the first match, or null when the stored value
        /// has no entry here.
        /// </summary>
        private readonly List<DropDownItem<PresentationTransitionEnum>> _pageTransitionItems =
           new List<DropDownItem<PresentationTransitionEnum>>
                                    {
                                        new DropDownItem<PresentationTransitionEnum>(PresentationTransitionEnum.None,  CoreLoc.Translated.StrBlendModeNone),
                                        new DropDownItem<PresentationTransitionEnum>(PresentationTransitionEnum.Blind,CoreLoc.Translated.StrBlinds),
                                        new DropDownItem<PresentationTransitionEnum>(PresentationTransitionEnum.Box,CoreLoc.Translated.StrBox),
                                        new DropDownItem<PresentationTransitionEnum>(PresentationTransitionEnum.Comb,CoreLoc.Translated.StrComb),
                                        new DropDownItem<PresentationTransitionEnum>(PresentationTransitionEnum.Cover,CoreLoc.Translated.StrCover),
                                        new DropDownItem<PresentationTransitionEnum>(PresentationTransitionEnum.Desolve,CoreLoc.Translated.StrDissolve),
                                        new DropDownItem<PresentationTransitionEnum>(PresentationTransitionEnum.Fade,CoreLoc.Translated.StrFade),
                                        new DropDownItem<PresentationTransitionEnum>(PresentationTransitionEnum.Glitter,CoreLoc.Translated.StrGlitter),
                                        new DropDownItem<PresentationTransitionEnum>(PresentationTransitionEnum.Push,CoreLoc.Translated.StrPush),
                                        new DropDownItem<PresentationTransitionEnum>(PresentationTransitionEnum.Random,CoreLoc.Translated.StrRandom),
                                        new DropDownItem<PresentationTransitionEnum>(PresentationTransitionEnum.Replace,CoreLoc.Translated.StrReplace),
                                        new DropDownItem<PresentationTransitionEnum>(PresentationTransitionEnum.Split,CoreLoc.Translated.StrFeatureSplitPoly),
                                        new DropDownItem<PresentationTransitionEnum>(PresentationTransitionEnum.Uncover,CoreLoc.Translated.StrUncover),
                                        new DropDownItem<PresentationTransitionEnum>(PresentationTransitionEnum.Wipe,CoreLoc.Translated.StrWipe),
                                        new DropDownItem<PresentationTransitionEnum>(PresentationTransitionEnum.ZoomIn,CoreLoc.Translated.StrFeatureZoomIn),
                                        new DropDownItem<PresentationTransitionEnum>(PresentationTransitionEnum.ZoomOut,CoreLoc.Translated.StrFeatureZoomOut),
                                        new DropDownItem<PresentationTransitionEnum>(PresentationTransitionEnum.Spin,CoreLoc.Translated.StrSpin)
                                    };

        /// <summary>
        /// Starts empty and is then replaced by reference with one of the readonly lists below, so
        /// the dropdown shows a shared list instance rather than a copy.
        /// </summary>
        private List<DropDownItem<PresentationDirectionEnum>> _directionItems = new List<DropDownItem<PresentationDirectionEnum>>();

        /// <summary>
        /// Chosen by BuildDirections' default case; because it has zero items, BuildDirections
        /// makes no selection and DirectionSelectedItem keeps whatever item it held before.
        /// </summary>
        private readonly List<DropDownItem<PresentationDirectionEnum>> _directionsEmpty = new List<DropDownItem<PresentationDirectionEnum>>();

        private readonly List<DropDownItem<PresentationDirectionEnum>> _directionsHorizontalVertical =
                        new List<DropDownItem<PresentationDirectionEnum>>
                                {
                                        new DropDownItem<PresentationDirectionEnum>(PresentationDirectionEnum.Horizontal,CoreLoc.Translated.StrDirectionHorizontal),
                                        new DropDownItem<PresentationDirectionEnum>(PresentationDirectionEnum.Veritical,CoreLoc.Translated.StrDirectionVertical)
                                };

        private readonly List<DropDownItem<PresentationDirectionEnum>> _directionsInOut =
                new List<DropDownItem<PresentationDirectionEnum>>
                                {
                                        new DropDownItem<PresentationDirectionEnum>(PresentationDirectionEnum.In,CoreLoc.Translated.StrDirectionIn),
                                        new DropDownItem<PresentationDirectionEnum>(PresentationDirectionEnum.Out,CoreLoc.Translated.StrDirectionOut)
                                };

        private readonly List<DropDownItem<PresentationDirectionEnum>> _directionsHorizontalVerticalInOut =
                new List<DropDownItem<PresentationDirectionEnum>>
                                {
                                        new DropDownItem<PresentationDirectionEnum>(PresentationDirectionEnum.HorizontalIn,CoreLoc.Translated.StrDirectionHorizontalIn),
                                        new DropDownItem<PresentationDirectionEnum>(PresentationDirectionEnum.HorizontalOut,CoreLoc.Translated.StrDirectionHorizontalOut),
                                        new DropDownItem<PresentationDirectionEnum>(PresentationDirectionEnum.VerticalIn,CoreLoc.Translated.StrDirectionVerticalIn),
                                        new DropDownItem<PresentationDirectionEnum>(PresentationDirectionEnum.VerticalOut,CoreLoc.Translated.StrDirectionVerticalOut)
                                };

        /// <summary>
        /// Holds three entries, Down, Up and UpRight, which are separate item instances from the
        /// same values in _directionsCycle.
        /// </summary>
        private readonly List<DropDownItem<PresentationDirectionEnum>> _directionsUpDownUpRight =
               new List<DropDownItem<PresentationDirectionEnum>>
                                {
                                        new DropDownItem<PresentationDirectionEnum>(PresentationDirectionEnum.Down, CoreLoc.Translated.StrDirectionDown),
                                        new DropDownItem<PresentationDirectionEnum>(PresentationDirectionEnum.Up, CoreLoc.Translated.StrDirectionUp),
                                        new DropDownItem<PresentationDirectionEnum>(PresentationDirectionEnum.UpRight, CoreLoc.Translated.StrDirectionUpRight)
                                };

        /// <summary>
        /// The eight compass directions in a clockwise order starting at Down, followed by Cycle as
        /// the last entry.
        /// </summary>
        private readonly List<DropDownItem<PresentationDirectionEnum>> _directionsCycle =
                new List<DropDownItem<PresentationDirectionEnum>>
                                {
                                        new DropDownItem<PresentationDirectionEnum>(PresentationDirectionEnum.Down, CoreLoc.Translated.StrDirectionDown),
                                        new DropDownItem<PresentationDirectionEnum>(PresentationDirectionEnum.DownLeft, CoreLoc.Translated.StrDirectionDownLeft),
                                        new DropDownItem<PresentationDirectionEnum>(PresentationDirectionEnum.Left, CoreLoc.Translated.StrDirectionLeft),
                                        new DropDownItem<PresentationDirectionEnum>(PresentationDirectionEnum.UpLeft, CoreLoc.Translated.StrDirectionUpLeft),
                                        new DropDownItem<PresentationDirectionEnum>(PresentationDirectionEnum.Up, CoreLoc.Translated.StrDirectionUp),
                                        new DropDownItem<PresentationDirectionEnum>(PresentationDirectionEnum.UpRight, CoreLoc.Translated.StrDirectionUpRight),
                                        new DropDownItem<PresentationDirectionEnum>(PresentationDirectionEnum.Right, CoreLoc.Translated.StrDirectionRight),
                                        new DropDownItem<PresentationDirectionEnum>(PresentationDirectionEnum.DownRight, CoreLoc.Translated.StrDirectionDownRight),
                                        new DropDownItem<PresentationDirectionEnum>(PresentationDirectionEnum.Cycle, CoreLoc.Translated.StrDirectionCycle)
                                };


        private readonly List<DropDownItem<PresentationMouseEnum>> _mouseCursorItems =
                               new List<DropDownItem<PresentationMouseEnum>>
                                           {
                                                        new DropDownItem<PresentationMouseEnum>(PresentationMouseEnum.Show,CoreLoc.Translated.StrAlwaysVisible),
                                                        new DropDownItem<PresentationMouseEnum>(PresentationMouseEnum.Hide,CoreLoc.Translated.StrAlwaysHide),
                                                        new DropDownItem<PresentationMouseEnum>(PresentationMouseEnum.DelayHide, CoreLoc.Translated.StrHideAfterDelay)
                                           };

        /// <summary>
        /// LoadSettings runs here, so every property already holds the stored value before the view
        /// binds to it.
        /// </summary>
        public PreferencePanelPresentationViewModel()
        {
            LoadSettings();
        }

        #region Model
  
        /// <summary>
        /// Auto-properties like this raise no change notification, so a change made from code after
        /// binding is not pushed to the view.
        /// </summary>
        public bool LoopAfterLastPage { get; set; }
        public bool AutoAdvance { get; set; }
        /// <summary>
        /// Copied to and from Keg unchanged, with no range check in this class.
        /// </summary>
        public int AutoAdvanceTime { get; set; }

        public List<DropDownItem<PresentationTransitionEnum>> PageTransitionItems
        {
            get { return _pageTransitionItems; }
        }

        private DropDownItem<PresentationTransitionEnum> _pageTransitionSelectedItem;
        public DropDownItem<PresentationTransitionEnum> PageTransitionSelectedItem
        {
            get { return _pageTransitionSelectedItem; }
            set
            {
                // This is a reference comparison on the item, so reassigning the same item does
                // nothing, and BuildDirections does not run again.
                if (_pageTransitionSelectedItem != value)
                {
                    _pageTransitionSelectedItem = value;
                    // BuildDirections reads the transition through the getter, so the field has to
                    // be assigned before this call; the notification is raised only after the
                    // direction list has been rebuilt.
                    BuildDirections();   
                    RaisePropertyChanged("PageTransitionSelectedItem");
                }
            }
        }

        public List<DropDownItem<PresentationDirectionEnum>> DirectionItems
        {
            get { return _directionItems; }
            set
            {
                // This is a reference comparison, so moving between transitions that share one
                // list, such as Blind and Comb, raises no DirectionItems notification.
                if (_directionItems != value)
                {
                    _directionItems = value;
                    RaisePropertyChanged("DirectionItems");
                }
            }
        }

        private bool _directionEnabled;
        /// <summary>
        /// Set to false only by BuildDirections' default case, where the direction list is empty.
        /// </summary>
        public bool DirectionEnabled
        {
            get { return _directionEnabled; }
            set
            {
                if (_directionEnabled != value)
                {
                    _directionEnabled = value;
                    RaisePropertyChanged("DirectionEnabled");
                }
            }
        }

        private DropDownItem<PresentationDirectionEnum> _directionSelectedItem;
        public DropDownItem<PresentationDirectionEnum> DirectionSelectedItem
        {
            get { return _directionSelectedItem; }
            set
            {
                // Items are compared by reference, and each list builds its own instances, so Down
                // in _directionsCycle and Down in _directionsUpDownUpRight count as different
                // selections.
                if (_directionSelectedItem != value)
                {
                    _directionSelectedItem = value;
                    RaisePropertyChanged("DirectionSelectedItem");
                }
            }
        }

        /// <summary>
        /// Saved in Keg as a packed ARGB integer; for example, -16777216 (0xFF000000) unpacks to
        /// opaque black, and ToArgb packs it back to the same integer.
        /// </summary>
        public Color BackgroundColor { get; set; }

        public List<DropDownItem<PresentationMouseEnum>> MouseCursorItems
        {
            get { return _mouseCursorItems; }
        }

        /// <summary>
        /// This is null when the stored cursor value has no entry in _mouseCursorItems.
        /// </summary>
        public DropDownItem<PresentationMouseEnum> MouseCursorSelectedItem { get; set; }

        #endregion

        #region BigLoseBrain

        private void LoadSettings()
        {
            LoopAfterLastPage = Keg.PresentationLoopAfterLastPage;
            AutoAdvance = Keg.PresentationAutoAdvance;
            AutoAdvanceTime = Keg.PresentationAutoAdvanceTime;

            // The transition has to be restored first, because its setter fills _directionItems,
            // and the next line searches that list.
            PageTransitionSelectedItem = _pageTransitionItems.Find(item => item.Value == Keg.PresentationPageTransition);
            // For example, with a stored transition of Box and a stored direction of Down,
            // BuildDirections first selects In from the In/Out list; Find then finds no Down there
            // and sets the selection to null. When the list is empty, Find would also return null,
            // so the count check does not change the result.
            DirectionSelectedItem =  _directionItems.Count > 0 ? _directionItems.Find(item => item.Value == Keg.PresentationDirection) : null;
            // Color.FromArgb(int) splits the integer into its alpha, red, green and blue bytes.
            BackgroundColor = Color.FromArgb(Keg.PresentationBackgroundColor);
            MouseCursorSelectedItem = _mouseCursorItems.Find(item => item.Value == Keg.PresentationMouseCursor);
        }

        /// <summary>
        /// Maps the selected transition to the set of directions it offers. It reads
        /// PageTransitionSelectedItem.Value, so it needs a non-null selection.
        /// </summary>
        private void BuildDirections()
        {
            // Of the listed transitions, None, Desolve, Fade, Random, Replace and Spin have no
            // case and reach the default branch, as does any other enum value.
            switch (PageTransitionSelectedItem.Value)
            {
                case PresentationTransitionEnum.Blind:
                case PresentationTransitionEnum.Comb:
                    // Both transitions share one list instance, so the item selected below is the
                    // same object for either one.
                    DirectionItems = _directionsHorizontalVertical;
                    DirectionEnabled = true;
                    break;

                case PresentationTransitionEnum.Box:
                    DirectionItems = _directionsInOut;
                    DirectionEnabled = true;
                    break;
                
                case PresentationTransitionEnum.Split:
                    DirectionItems = _directionsHorizontalVerticalInOut;
                    DirectionEnabled = true;
                    break;
                
                case PresentationTransitionEnum.Glitter:
                    DirectionItems = _directionsUpDownUpRight;
                    DirectionEnabled = true;
                    break;
                
                case PresentationTransitionEnum.Cover:
                case PresentationTransitionEnum.Push:
                case PresentationTransitionEnum.Uncover:
                case PresentationTransitionEnum.Wipe:
                case PresentationTransitionEnum.ZoomIn:
                case PresentationTransitionEnum.ZoomOut:
                    DirectionItems = _directionsCycle;
                    DirectionEnabled = true;
                    break;
                
                default:
                    DirectionItems = _directionsEmpty;
                    DirectionEnabled = false;
                    break;
            }

            // The field is read after DirectionItems has replaced it. Any transition with
            // directions therefore resets the choice to its first entry: for example, Wipe selects
            // Down and Box selects In.
            if (_directionItems.Count > 0)
            {
                DirectionSelectedItem = _directionItems[0];
            }
        }

        #endregion

        /// <summary>
        /// The host must call this to persist the panel. It reads .Value from
        /// PageTransitionSelectedItem and MouseCursorSelectedItem, so both must be non-null when it
        /// runs.
        /// </summary>
        public void UpdateSettings()
        {
            Keg.PresentationLoopAfterLastPage = LoopAfterLastPage;
            Keg.PresentationAutoAdvance = AutoAdvance;
            Keg.PresentationAutoAdvanceTime = AutoAdvanceTime;

            Keg.PresentationPageTransition = PageTransitionSelectedItem.Value;
            // A null direction selection, as left by LoadSettings when the stored direction is
            // missing from the current list, is saved as Down.
            Keg.PresentationDirection = DirectionSelectedItem != null ? DirectionSelectedItem.Value : PresentationDirectionEnum.Down;
            // ToArgb reverses the FromArgb call in LoadSettings, so a color that was loaded and
            // left unchanged is saved back as the same integer.
            Keg.PresentationBackgroundColor = BackgroundColor.ToArgb();
            Keg.PresentationMouseCursor = MouseCursorSelectedItem.Value;
        }
    }
}
