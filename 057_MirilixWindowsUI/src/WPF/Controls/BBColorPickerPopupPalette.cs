/*
 * Shows a palette of colors in a templated list box and keeps the list selection and the
 * SelectedColor dependency property in step in both directions. A single pick in the list writes
 * SelectedColor, which runs the property-changed callback. That callback moves the list selection
 * to the matching item and raises ColorChanged. A flag set around that programmatic move stops it
 * from counting as a new pick. After a pick the popup raises CloseRequested, while the advanced,
 * eye-dropper and height members of the popup interface accept calls but do nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Mirilix.Core.Utilities.Eventing;

namespace Mirilix.Windows.UI.WPF.Controls
{
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
    [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
    [TemplatePart(Name = PART_ListBox, Type = typeof(ListBox))]
    public class BBColorPickerPopupPalette : Control, IBBColorPickerPopup
    {
        #region Constructors

        public BBColorPickerPopupPalette()
        {
            CustomColors = new ObservableCollection<Color>();

            // The command accepts any parameter and does nothing when run.
            DeleteKeyCommand = new RelayCommand<object>(_ => { });
        }
        #endregion
        #region Template

        private const string PART_ListBox = "PART_ListBox";

        private ListBox _listBox;

        /// <summary>
        /// True only while SelectColorFromList changes SelectedIndex, so OnListBoxSelectionChanged
        /// can ignore the SelectionChanged event that this change raises.
        /// </summary>
        private bool _isSyncingSelection;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _listBox = GetTemplateChild(PART_ListBox) as ListBox;

            if (_listBox != null)
            {
                // Removing the handler before adding it keeps exactly one subscription when the
                // template is applied again to the same list, and removing a handler that was
                // never added does nothing.
                _listBox.SelectionChanged -= OnListBoxSelectionChanged;
                _listBox.SelectionChanged += OnListBoxSelectionChanged;
            }
        }
        #endregion

        #region Events

        public event Action CloseRequested;

        public event Action ShowAdvancedChangedEvent
        {
            // Handlers are accepted and dropped, and this control never raises the event, in line
            // with ShowAdvanced returning false.
            add { }
            remove { }
        }

        #endregion

        #region Properties

        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor"
                , typeof(Color?)
                , typeof(BBColorPickerPopupPalette)
                , new FrameworkPropertyMetadata(Colors.Red, SelectedColorChanged));

        public Color? SelectedColor
        {
            get => (Color?)GetValue(SelectedColorProperty);
            set => SetValue(SelectedColorProperty, value);
        }

        public event Action<Color> ColorChanged;

        public static readonly DependencyProperty ColorSourceProperty =
            DependencyProperty.Register("ColorSource"
                , typeof(IEnumerable<Color>)
                , typeof(BBColorPickerPopupPalette)
                , new FrameworkPropertyMetadata(null));

        public IEnumerable<Color> ColorSource
        {
            get => (IEnumerable<Color>)GetValue(ColorSourceProperty);
            set => SetValue(ColorSourceProperty, value);
        }

        public bool AllowTransparent { get; set; }
        public bool ShowAdvanced => false;
        public bool ShowEyeDropper { get; set; }

        public ObservableCollection<Color> CustomColors { get; set; }

        public RelayCommand<object> DeleteKeyCommand { get; }

        public event Action BeforeEyeDropperGetColor
        {
            add { }
            remove { }
        }

        public event Action AfterEyeDropperGetColor
        {
            add { }
            remove { }
        }

        #endregion

        #region Methods

        public void ApplyDesiredHeight()
        {
        }

        private static void SelectedColorChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            var control = sender as BBColorPickerPopupPalette;

            if (control is null)
            {
                return;
            }

            // A null NewValue fails this pattern, so clearing SelectedColor leaves the list
            // selection unchanged and raises no ColorChanged.
            if (e.NewValue is Color newColor)
            {
                control.SelectColorFromList(newColor);
                control.ColorChanged?.Invoke(newColor);
            }
        }

        private void SelectColorFromList(Color newColor)
        {
            if (_listBox is null)
            {
                // Before the template supplies a list, setting SelectedColor only raises
                // ColorChanged.
                return;
            }

            _isSyncingSelection = true;
            try
            {
                // IndexOf returns -1 for a color that is not among the items, and SelectedIndex -1
                // clears the selection instead of keeping the old item.
                _listBox.SelectedIndex = _listBox.Items.IndexOf(newColor);
            }
            finally
            {
                _isSyncingSelection = false;
            }
        }

        #endregion

        #region Listbox Item Selected

        private void OnListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_listBox.SelectedItem is null || _isSyncingSelection)
            {
                return;
            }

            // Every added item must be a Color, because Cast throws on any other item type.
            HandleListBoxItemSelected(e.AddedItems.Cast<Color>().ToArray());
        }

        private void HandleListBoxItemSelected(IList<Color> addedColors)
        {
            Keyboard.Focus(this);

            // Only one added item counts as a pick. Picking the color already selected raises no
            // ColorChanged, but CloseRequested still fires.
            if (addedColors.Count == 1)
            {
                SelectedColor = addedColors[0];
                CloseRequested?.Invoke();
            }
        }

        #endregion
    }
}
