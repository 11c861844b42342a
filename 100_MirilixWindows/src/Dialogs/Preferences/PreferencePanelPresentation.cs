/*
 * Binds the Presentation preferences to the controls built in InitializeComponent: LoadSettings
 * copies values from APreferences.Keg into the checkboxes, numeric box, colour button and combo
 * boxes, and SaveSettings copies them back. Transition and direction are linked: whenever the
 * page-transition selection changes, InitializeDirectionCombo rebuilds the direction list for that
 * transition, and GetDirection turns the chosen list position back into a
 * PresentationDirectionEnum value. LoadSettings must set the transition before it picks a
 * direction, because the direction list only exists once the transition is known. Combo positions
 * are cast straight to enum values, so the item order of each list is part of the stored format.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DradeZa;
using Mirilix.Framework.Dialogs.Preferences.Panels;
using Mirilix.Windows.UI;
using Mirilix.Utilities.GUI.DropDown;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Windows.Dialogs.Preferences
{
    using ColorDropDownControl = Mirilix.Windows.Utilities.UI.DropDown.ColorDropDownControl;

    /// <summary>
    /// This class represents the preference pane for the Presentation section in the Preferences.
    /// </summary>
    public partial class PreferencePanelPresentation : APreferencePanel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PreferencePanelPresentation()
        {
            InitializeComponent();

            // Hooks the colour drop-down to the background button; the button's BackColor is what
            // LoadSettings fills and SaveSettings stores as the chosen colour.
            ColorDropDown.AttachButton(buttonBackgroundColor, false, true, false, new ColorDropDownControl.ColorHandler(ColorChangedHandler));
        }

        private void ColorChangedHandler(Color color)
        {
        }

        #region APreferencePanel Overrides

        /// <summary>
        /// Gets the category of this panel.
        /// </summary>
        /// <value>The category of this panel.</value>
        public override string Category
        {
            get
            {
                return Properties.Resources.StrPreferencePanelPresentation;
            }
        }

        /// <summary>
        /// Gets an alpha-numeric key identifier for the panel.
        /// </summary>
        public override string Key
        {
            get
            {
                // Fixed and not localized, unlike Category, so it stays the same in every UI
                // language.
                return "Presentation";
            }
        }

        /// <summary>
        /// Loads the settings.
        /// </summary>
        public override void LoadSettings()
        {
            checkBoxLoopAfterLastPage.Checked = APreferences.Keg.PresentationLoopAfterLastPage;
            checkBoxAutoAdvance.Checked = APreferences.Keg.PresentationAutoAdvance;
            // The stored time must lie within the box's range, 0 to 600 as set in
            // InitializeComponent; NumericUpDown throws ArgumentOutOfRangeException for a value
            // outside it.
            numericUpDownAutoAdvanceTime.Value = APreferences.Keg.PresentationAutoAdvanceTime;
            // The colour is kept as a packed ARGB integer; SaveSettings writes it back with
            // ToArgb, so the value round-trips unchanged.
            buttonBackgroundColor.BackColor = Color.FromArgb(APreferences.Keg.PresentationBackgroundColor);
            // The cast relies on the three designer cursor entries being in the same order as the
            // stored enum's values.
            comboBoxMouseCursor.SelectedIndex = (int) APreferences.Keg.PresentationMouseCursor;
            // The seventeen designer transition entries follow the order of
            // PresentationTransitionEnum, one per case in InitializeDirectionCombo. Changing the
            // index here also raises SelectedIndexChanged, which rebuilds the direction list.
            comboBoxPageTransition.SelectedIndex = (int) APreferences.Keg.PresentationPageTransition;
            // Called explicitly because SelectedIndexChanged does not fire when the stored
            // transition equals the current selection, which would leave a stale direction list.
            this.InitializeDirectionCombo();
            // Transitions without directions leave the list empty, so no direction is selected for
            // them.
            if (comboBoxDirection.Items.Count > 0)
            {
                switch ((PresentationTransitionEnum)comboBoxPageTransition.SelectedIndex)
                {
                    // Box lists only two entries, so the stored Down and Left map to positions 0
                    // and 1; any other stored value keeps the position 0 chosen by
                    // InitializeDirectionCombo. This reverses the Box table in GetDirection.
                    case PresentationTransitionEnum.Box:
                        switch ((PresentationDirectionEnum)APreferences.Keg.PresentationDirection)
                        {
                            case PresentationDirectionEnum.Down:
                                comboBoxDirection.SelectedIndex = 0;
                                break;
                            case PresentationDirectionEnum.Left:
                                comboBoxDirection.SelectedIndex = 1;
                                break;
                        }
						break;
                    // Glitter uses the same kind of table: Down, Up and UpRight become positions
                    // 0, 1 and 2.
                    case PresentationTransitionEnum.Glitter:
                        switch ((PresentationDirectionEnum)APreferences.Keg.PresentationDirection)
                        {
                            case PresentationDirectionEnum.Down:
                                comboBoxDirection.SelectedIndex = 0;
                                break;
                            case PresentationDirectionEnum.Up:
                                comboBoxDirection.SelectedIndex = 1;
                                break;
                            case PresentationDirectionEnum.UpRight:
                                comboBoxDirection.SelectedIndex = 2;
                                break;
                        }
                        break;
                    // The remaining transitions list directions in enum order, so the stored value
                    // is the position itself; a value past the end, such as 5 for the two-entry
                    // Blind list, falls back to 0.
                    default:
                        if ((int) APreferences.Keg.PresentationDirection < comboBoxDirection.Items.Count)
                            comboBoxDirection.SelectedIndex = (int) APreferences.Keg.PresentationDirection;
                        else
                            comboBoxDirection.SelectedIndex = 0;
                        break;
                }
            }
		}

        /// <summary>
        /// Saves the settings.
        /// </summary>
        public override void SaveSettings()
        {
            APreferences.Keg.PresentationLoopAfterLastPage = checkBoxLoopAfterLastPage.Checked;
            APreferences.Keg.PresentationAutoAdvance = checkBoxAutoAdvance.Checked;
            // Stored as an int; the cast truncates any fractional part of the decimal value.
            APreferences.Keg.PresentationAutoAdvanceTime = (int) numericUpDownAutoAdvanceTime.Value;
            APreferences.Keg.PresentationBackgroundColor = buttonBackgroundColor.BackColor.ToArgb();
            APreferences.Keg.PresentationMouseCursor = (APreferences.PresentationMouseEnum) comboBoxMouseCursor.SelectedIndex;
            APreferences.Keg.PresentationPageTransition = (APreferences.PresentationTransitionEnum) comboBoxPageTransition.SelectedIndex;
            // GetDirection converts the list position into the direction enum for the current
            // transition, giving a placeholder for transitions that have no direction.
            APreferences.Keg.PresentationDirection = (APreferences.PresentationDirectionEnum) GetDirection();
		}

		#endregion // APreferencePanel Overrides

        private void PageTransition_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Picking another transition replaces the direction entries and resets the selection
            // to the first one, so the previous direction choice is not carried over.
            InitializeDirectionCombo();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Init Direction Combo Box

        /// <summary>
        /// Fill the Direction combobox with the appropriate values for the given page transition.
        /// </summary>
        private void InitializeDirectionCombo()
        {
            // Cleared first so entries from the previous transition never mix with the new ones.
            comboBoxDirection.Items.Clear();
            switch ((PresentationTransitionEnum)comboBoxPageTransition.SelectedIndex)
            {
                case PresentationTransitionEnum.Replace:
                case PresentationTransitionEnum.None:
                case PresentationTransitionEnum.Desolve:
                case PresentationTransitionEnum.Fade:
                case PresentationTransitionEnum.Random:
                case PresentationTransitionEnum.Spin:
                    // These six transitions take no direction, so the list stays empty and
                    // disabled; GetDirection stores Down for them.
                    comboBoxDirection.Enabled = false;
                    break;
				case PresentationTransitionEnum.Blind:
                case PresentationTransitionEnum.Comb:
                    comboBoxDirection.Items.Add(Properties.Resources.StrDirectionHorizontal);
					comboBoxDirection.Items.Add(Properties.Resources.StrDirectionVertical);
					comboBoxDirection.Enabled = true;
					break;
                case PresentationTransitionEnum.Box:
                    comboBoxDirection.Items.Add(Properties.Resources.StrDirectionIn);
                    comboBoxDirection.Items.Add(Properties.Resources.StrDirectionOut);
                    comboBoxDirection.Enabled = true;
                    break;
                case PresentationTransitionEnum.Split:
                    comboBoxDirection.Items.Add(Properties.Resources.StrDirectionHorizontalIn);
                    comboBoxDirection.Items.Add(Properties.Resources.StrDirectionHorizontalOut);
                    comboBoxDirection.Items.Add(Properties.Resources.StrDirectionVerticalIn);
                    comboBoxDirection.Items.Add(Properties.Resources.StrDirectionVerticalOut);
                    comboBoxDirection.Enabled = true;
                    break;
                case PresentationTransitionEnum.Glitter:
                    comboBoxDirection.Items.Add(Properties.Resources.StrDirectionDown);
                    comboBoxDirection.Items.Add(Properties.Resources.StrDirectionUp);
                    comboBoxDirection.Items.Add(Properties.Resources.StrDirectionUpRight);
                    comboBoxDirection.Enabled = true;
                    break;
                case PresentationTransitionEnum.Cover:
                case PresentationTransitionEnum.Push:
				case PresentationTransitionEnum.Uncover:
                case PresentationTransitionEnum.Wipe:
                case PresentationTransitionEnum.ZoomIn:
                case PresentationTransitionEnum.ZoomOut:
                    // Eight compass directions plus Cycle, nine entries whose positions
                    // GetDirection casts straight to PresentationDirectionEnum and LoadSettings
                    // reads back the same way.
                    comboBoxDirection.Items.Add(Properties.Resources.StrDirectionDown);
					comboBoxDirection.Items.Add(Properties.Resources.StrDirectionDownLeft);
					comboBoxDirection.Items.Add(Properties.Resources.StrDirectionLeft);
					comboBoxDirection.Items.Add(Properties.Resources.StrDirectionUpLeft);
					comboBoxDirection.Items.Add(Properties.Resources.StrDirectionUp);
					comboBoxDirection.Items.Add(Properties.Resources.StrDirectionUpRight);
					comboBoxDirection.Items.Add(Properties.Resources.StrDirectionRight);
					comboBoxDirection.Items.Add(Properties.Resources.StrDirectionDownRight);
					comboBoxDirection.Items.Add(Properties.Resources.StrDirectionCycle);
                    comboBoxDirection.Enabled = true;
                    break;
            }
            // Guarded because setting SelectedIndex to 0 on an empty list throws
            // ArgumentOutOfRangeException.
            if (comboBoxDirection.Items.Count > 0)
            {
                comboBoxDirection.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Return the appropriate direction value for the selected page transition and
        /// selected "show direction box" value.
        /// </summary>
        /// <returns></returns>
        private PresentationDirectionEnum GetDirection()
        {
            // Each case mirrors a case of InitializeDirectionCombo, so adding a transition means
            // updating both switches and the matching branch in LoadSettings.
            switch ((PresentationTransitionEnum)comboBoxPageTransition.SelectedIndex)
            {
                case PresentationTransitionEnum.Replace:
                case PresentationTransitionEnum.None:
                case PresentationTransitionEnum.Desolve:
                case PresentationTransitionEnum.Fade:
                case PresentationTransitionEnum.Random:
                case PresentationTransitionEnum.Spin:
                    // Placeholder value, since these transitions show no direction list.
                    return PresentationDirectionEnum.Down;
                case PresentationTransitionEnum.Blind:
                case PresentationTransitionEnum.Comb:
                    return (PresentationDirectionEnum)comboBoxDirection.SelectedIndex;
                case PresentationTransitionEnum.Box:
                    // Box lists In and Out, which are stored as Down and Left rather than as
                    // positions 0 and 1. Example: choosing Out gives position 1, saved as Left,
                    // which LoadSettings turns back into position 1.
                    switch (comboBoxDirection.SelectedIndex)
                    {
                        case 0:
                            return PresentationDirectionEnum.Down;
                        case 1:
                            return PresentationDirectionEnum.Left;
                    }
                    break;
                case PresentationTransitionEnum.Split:
                    return (PresentationDirectionEnum)comboBoxDirection.SelectedIndex;
                case PresentationTransitionEnum.Glitter:
                    switch (comboBoxDirection.SelectedIndex)
                    {
                        case 0:
                            return PresentationDirectionEnum.Down;
                        case 1:
                            return PresentationDirectionEnum.Up;
                        case 2:
                            return PresentationDirectionEnum.UpRight;
                    }
                    break;
                case PresentationTransitionEnum.Cover:
                case PresentationTransitionEnum.Push:
                case PresentationTransitionEnum.Uncover:
                case PresentationTransitionEnum.Wipe:
                case PresentationTransitionEnum.ZoomIn:
                case PresentationTransitionEnum.ZoomOut:
                    return (PresentationDirectionEnum)comboBoxDirection.SelectedIndex;
            }
            // Reached when Box or Glitter has no recognized selection, such as -1 when nothing is
            // selected.
            return PresentationDirectionEnum.Down;
        }
        #endregion // Init Direction Combo Box
    }
}
