/*
 * Lets the user edit keyboard shortcuts for tools and commands and shows an icon on each entry. On
 * load, each group entry gets an image looked up from its themed icon resource, and the window
 * starts listening to both groups for property changes. When a group's SearchFilter changes, that
 * group's images are filled again and its tree is fully expanded. A key press in a text box
 * becomes a shortcut on that box's group view model, and ShortcutConverter shows shortcuts as text
 * in bindings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Mirilix.Revu.Model.Core;
using kbm = Mirilix.Revu.Model.Core.KeyboardShortcuts;
using Mirilix.Windows.User;
using sys = System.Windows.Forms;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.UI.WPF.Controls;
using Mirilix.Core.Utilities.Eventing.Weak;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Mirilix.Windows.StampPreviewer;
using System.Windows.Interop;

namespace Mirilix.Windows.Dialogs.KeyboardShortcuts
{
  /// <summary>
  /// Interaction logic for DialogCustomKeyboardShortcuts.xaml
  /// </summary>
  public partial class DialogCustomKeyboardShortcuts : BBWindow
  {
    public DialogCustomKeyboardShortcuts()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Walks only two levels, groups and their direct children; nodes that are not features, or
    /// have an empty icon handle, keep whatever image they already had, and a resource of another
    /// type yields a null image.
    /// </summary>
    private void UpdateImages(ObservableCollection<ShortcutTreeNode> pGroups)
    {
      foreach (var group in pGroups)
      {
        foreach(var shortcutTreeNode in group.Children)
        {
          string tmpIcon = shortcutTreeNode.IsFeature ? shortcutTreeNode.Feature.ThemedIconHandle : string.Empty;
          if (!string.IsNullOrEmpty(tmpIcon))
            shortcutTreeNode.Image = FindResource(tmpIcon) as DrawingImage;
        }
      }
    }

    /// <summary>
    /// Expects DataContext to already be a KeyboardShortcutMappingViewModel when the window loads;
    /// images are filled before the change handlers are attached.
    /// </summary>
    private void BBWindow_Loaded(object sender, RoutedEventArgs e)
    {
      KeyboardShortcutMappingViewModel root = this.DataContext as KeyboardShortcutMappingViewModel;

      UpdateImages(root.Tools.Groups);
      UpdateImages(root.Commands.Groups);

      ((WeakPropertyChangedNotifier)root.Tools).PropertyChanged += KeyboardShortcutGroupViewModel_ToolsPropertyChanged;
      ((WeakPropertyChangedNotifier)root.Commands).PropertyChanged += KeyboardShortcutGroupViewModel_CommandsPropertyChanged;
    }

    private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      // Marking the key handled keeps the text box from inserting the typed character, so the box
      // only shows the bound shortcut.
      e.Handled = true;

      // Modifier state is read from the live keyboard rather than the event, and left and right
      // variants count the same.
      sys.Keys modifierKeys = sys.Keys.None;
      if ((Keyboard.IsKeyDown(Key.LeftAlt)) || (Keyboard.IsKeyDown(Key.RightAlt)))
        modifierKeys |= sys.Keys.Alt;

      if ((Keyboard.IsKeyDown(Key.LeftCtrl)) || (Keyboard.IsKeyDown(Key.RightCtrl)))
        modifierKeys |= sys.Keys.Control;

      if ((Keyboard.IsKeyDown(Key.LeftShift)) || (Keyboard.IsKeyDown(Key.RightShift)))
        modifierKeys |= sys.Keys.Shift;

      // While Alt is held WPF reports Key.System and puts the real key in SystemKey; the Win32
      // virtual key code is then cast straight to a WinForms Keys value.
      sys.Keys keys = (sys.Keys)KeyInterop.VirtualKeyFromKey((e.Key == Key.System) ? e.SystemKey : e.Key);

      sys.Keys mappedkey;
      // When a numeric keypad mapping is reported, the mapped key replaces the captured one before
      // modifiers are added.
      if (KeyboardShortcutWin.MappedNumericKeypadKey(keys, out mappedkey))
        keys = mappedkey;

      KeyboardShortcutWin kbs = new KeyboardShortcutWin(keys | modifierKeys);

      // The direct cast accepts a null DataContext, which skips the update.
      KeyboardShortcutGroupViewModel subVM = (KeyboardShortcutGroupViewModel)((TextBox)sender).DataContext;
      if (subVM != null)
      {
        // Delete or Backspace clears the shortcut by assigning null instead of storing those keys.
        var pClear = kbs.Keys == sys.Keys.Delete || kbs.Keys == sys.Keys.Back;
        subVM.CurrentShortcut = pClear ? null : kbs;
      }
    }

    /// <summary>
    /// Only SearchFilter changes matter; images are assigned to the current Tools groups, then
    /// every node of the tree found by name in the content control's template is expanded.
    /// </summary>
    private void KeyboardShortcutGroupViewModel_ToolsPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "SearchFilter")
      {
        KeyboardShortcutMappingViewModel root = this.DataContext as KeyboardShortcutMappingViewModel;

        UpdateImages(root.Tools.Groups);

        ((BBTreeListView)ToolsContentControl.Template.FindName("BBTreeListView", ToolsContentControl)).ExpandOrCollapseAll(true);
      }
    }

    /// <summary>
    /// Same steps as the Tools handler, applied to the Commands groups and their tree.
    /// </summary>
    private void KeyboardShortcutGroupViewModel_CommandsPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "SearchFilter")
      {
        KeyboardShortcutMappingViewModel root = this.DataContext as KeyboardShortcutMappingViewModel;

        UpdateImages(root.Commands.Groups);

        ((BBTreeListView)CommandsContentControl.Template.FindName("BBTreeListView", CommandsContentControl)).ExpandOrCollapseAll(true);
      }
    }
  }

  /// <summary>
  /// One-way converter: null becomes an empty string, any other value is read as an
  /// IKeyboardShortCut for its DisplayString, and converting back throws.
  /// </summary>
  public class ShortcutConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if(value == null)
        return string.Empty;

      return (value as kbm.IKeyboardShortCut).DisplayString;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
