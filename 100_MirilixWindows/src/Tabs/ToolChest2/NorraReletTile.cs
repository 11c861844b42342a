/*
 * A WPF tile that shows one tool-set item taken from an AToolSetItemModel data context: an image,
 * an optional number badge and optional sequence and action icons, all placed in a 3x3 grid built
 * in code. When DataContext changes, the tile moves its PropertyChanged handlers from the old
 * model (and its ToolSetModel) to the new one and rebuilds every part. Later property changes each
 * go to a single Update method. Most updates are queued with Dispatcher.BeginInvoke, so they run
 * after the current event and read DataContext again at that moment. Mouse input drives selection,
 * the edit toggle and one context menu that all tiles share.
 */
using System;
using System.Runtime.CompilerServices;
using Mirilix.Windows.Tabs.ToolChest2;
using Mirilix.Windows.UI.WPF;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Mirilix.Windows.Tabs.ToolChest2
{
  public class NorraReletTile : UserControl
  {
    /// <summary>
    /// Static Lazy brushes are looked up in resources on first use and then shared by every tile.
    /// </summary>
    private static readonly Lazy<Brush> ActiveBrush = new Lazy<Brush>((Func<Brush>) (() => WPFUtil.GetBrushFromResource("ToolSetActiveBrush")));
    private static readonly Lazy<Brush> InactiveBrush = new Lazy<Brush>((Func<Brush>) (() => WPFUtil.GetBrushFromResource("ToolSetInactiveBrush")));
    private static readonly Lazy<Brush> ItemTintSelectedBrush = new Lazy<Brush>((Func<Brush>) (() => WPFUtil.GetBrushFromResource("ItemTintSelectedBrush")));
    private static readonly Lazy<Brush> ItemTintHoverBrush = new Lazy<Brush>((Func<Brush>) (() => WPFUtil.GetBrushFromResource("ItemTintHoverBrush")));
    private static readonly Lazy<Brush> ItemTintSelectedHoverBrush = new Lazy<Brush>((Func<Brush>) (() => WPFUtil.GetBrushFromResource("ItemTintSelectedHoverBrush")));
    private static readonly Lazy<Brush> ToolSetHatchBrush = new Lazy<Brush>((Func<Brush>) (() => WPFUtil.GetBrushFromResource("ToolSetHatchBrush")));
    private static readonly Lazy<Brush> ToolSetSequenceImageBrush = new Lazy<Brush>((Func<Brush>) (() => WPFUtil.GetBrushFromResource("SequenceImage")));
    private static readonly Lazy<Brush> ToolSetActionImageBrush = new Lazy<Brush>((Func<Brush>) (() => WPFUtil.GetBrushFromResource("IconActionFilled")));
    private static readonly Lazy<ContextMenu> ToolSetItemContextMenu = new Lazy<ContextMenu>((Func<ContextMenu>) (() => WPFUtil.GetContextMenuFromResource("ToolSetItemContextMenu")));
    /// <summary>
    /// Defaults to false. Its change callback resizes both the tile and its image.
    /// </summary>
    public static readonly DependencyProperty UseSmallImageProperty = DependencyProperty.Register(nameof (UseSmallImage), typeof (bool), typeof (NorraReletTile), new PropertyMetadata((object) false, new PropertyChangedCallback(NorraReletTile.OnUseSmallImageChanged)));
    private const int VERTICAL_PADDING = 6;
    private const int VERTICAL_PADDING_SMALL = 4;
    private const int HORIZONTAL_PADDING = 4;
    /// <summary>
    /// Defaults to true. When false, mouse selection and background tinting are skipped, but a left
    /// double-click still runs the edit toggle.
    /// </summary>
    public static readonly DependencyProperty UseEventsAndStylesProperty = DependencyProperty.Register(nameof (UseEventsAndStyles), typeof (bool), typeof (NorraReletTile), new PropertyMetadata((object) true));
    private Grid _toolSetSymbolItemGrid2;
    private ContextMenu _contextMenu;
    private Border _sequenceIcon;
    private Border _actionIcon;
    private Border _toolSetItemNumber;
    private Image _toolSetItemImage;
    /// <summary>
    /// Set on mouse down when the item is already selected. The selection change then waits until
    /// mouse up instead of happening on press.
    /// </summary>
    private bool skippedSelection;

    /// <summary>
    /// The badge and icon fields start null, so the Update methods create them on first need. The
    /// grid exists once InitializeComponent returns, before any handler can touch it.
    /// </summary>
    public NorraReletTile()
    {
      this._sequenceIcon = (Border) null;
      this._actionIcon = (Border) null;
      this._toolSetItemNumber = (Border) null;
      this._toolSetItemImage = (Image) null;
      this.InitializeComponent();
      this.DataContextChanged += new DependencyPropertyChangedEventHandler(this.OnDataContextChanged);
      this.Loaded += new RoutedEventHandler(this.OnLoaded);
      this.Unloaded += new RoutedEventHandler(this.OnUnloaded);
    }

    public bool UseSmallImage
    {
      get
      {
        return (bool) this.GetValue(NorraReletTile.UseSmallImageProperty);
      }
      set
      {
        this.SetValue(NorraReletTile.UseSmallImageProperty, (object) value);
      }
    }

    /// <summary>
    /// Static callback for UseSmallImage. Senders that are not tiles are ignored.
    /// </summary>
    private static void OnUseSmallImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (!(d is NorraReletTile norraReletTile))
        return;
      norraReletTile.UpdateToolSetItemSize();
      norraReletTile.UpdateToolSetItemImage();
    }

    public bool UseEventsAndStyles
    {
      get
      {
        return (bool) this.GetValue(NorraReletTile.UseEventsAndStylesProperty);
      }
      set
      {
        this.SetValue(NorraReletTile.UseEventsAndStylesProperty, (object) value);
      }
    }

    /// <summary>
    /// Builds the visual tree in code. The 69x71 size is only a starting value, because
    /// UpdateToolSetItemSize replaces it once a model is present. The grid has Auto, Star, Auto
    /// columns and rows. The image spans all nine cells, the number badge sits in column 2, row 0,
    /// and the sequence and action icons go in column 2, row 2.
    /// </summary>
    private void InitializeComponent()
    {
      this.Width = 69.0;
      this.Height = 71.0;
      this._toolSetSymbolItemGrid2 = new Grid()
      {
        Margin = new Thickness(0.0, 0.0, 0.0, 0.0),
        Name = "ToolSetSymbolItemGrid2"
      };
      MouseBinding rightClickBinding = new MouseBinding();
      rightClickBinding.Gesture = (InputGesture) new MouseGesture(MouseAction.RightClick);
      rightClickBinding.Command = new Binding("SelectItemRightCommand").ProvideValue((IServiceProvider) null) as ICommand;
      this._toolSetSymbolItemGrid2.InputBindings.Add((InputBinding) rightClickBinding);
      MouseBinding doubleClickBinding = new MouseBinding();
      doubleClickBinding.Gesture = (InputGesture) new MouseGesture(MouseAction.LeftDoubleClick);
      doubleClickBinding.Command = new Binding("ToolSetModel.EditToggleCommand").ProvideValue((IServiceProvider) null) as ICommand;
      this._toolSetSymbolItemGrid2.InputBindings.Add((InputBinding) doubleClickBinding);
      this._toolSetSymbolItemGrid2.ColumnDefinitions.Add(new ColumnDefinition()
      {
        Width = GridLength.Auto
      });
      this._toolSetSymbolItemGrid2.ColumnDefinitions.Add(new ColumnDefinition()
      {
        Width = new GridLength(1.0, GridUnitType.Star)
      });
      this._toolSetSymbolItemGrid2.ColumnDefinitions.Add(new ColumnDefinition()
      {
        Width = GridLength.Auto
      });
      this._toolSetSymbolItemGrid2.RowDefinitions.Add(new RowDefinition()
      {
        Height = GridLength.Auto
      });
      this._toolSetSymbolItemGrid2.RowDefinitions.Add(new RowDefinition()
      {
        Height = new GridLength(1.0, GridUnitType.Star)
      });
      this._toolSetSymbolItemGrid2.RowDefinitions.Add(new RowDefinition()
      {
        Height = GridLength.Auto
      });
      this.Content = (object) this._toolSetSymbolItemGrid2;
    }

    /// <summary>
    /// ContextMenuOpening is subscribed on Loaded and removed on Unloaded. The handler is therefore
    /// attached only while the tile is in the visual tree.
    /// </summary>
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      this._toolSetSymbolItemGrid2.ContextMenuOpening += new ContextMenuEventHandler(this.OnContextMenuOpening);
    }

    private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
    {
      this._toolSetSymbolItemGrid2.ContextMenuOpening -= new ContextMenuEventHandler(this.OnContextMenuOpening);
    }

    /// <summary>
    /// The swap is queued, and the lambda captures e so it can read both the old and the new value.
    /// Handlers are removed from the old model and its ToolSetModel before new ones are added. If
    /// the new value does not raise PropertyChanged, for example null, the method returns before
    /// UpdateAll, so the old visuals stay.
    /// </summary>
    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      this.Dispatcher.BeginInvoke((Delegate) new Action(() =>
      {
        if (e.OldValue is System.ComponentModel.INotifyPropertyChanged oldValue)
        {
          oldValue.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.OnViewModelPropertyChanged);
          if (oldValue is AToolSetItemModel oldItemModel)
            oldItemModel.ToolSetModel.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.ToolSetModel_PropertyChanged);
        }
        if (!(e.NewValue is System.ComponentModel.INotifyPropertyChanged newValue))
          return;
        newValue.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.OnViewModelPropertyChanged);
        if (newValue is AToolSetItemModel newItemModel)
          newItemModel.ToolSetModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.ToolSetModel_PropertyChanged);
        this.UpdateAll();
      }));
    }

    /// <summary>
    /// Only the "ImageSize" name reacts. Both the tile size and the image size are read again, and
    /// each of them picks the small or normal size by UseSmallImage.
    /// </summary>
    private void ToolSetModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      this.Dispatcher.BeginInvoke((Delegate) new Action(() =>
      {
        if (!(e.PropertyName == "ImageSize"))
          return;
        this.UpdateToolSetItemSize();
        this.UpdateToolSetItemImage();
      }));
    }

    /// <summary>
    /// Each model property name maps to the one part it affects. IsSelected and IsEntitled both
    /// feed the background. Other names are ignored.
    /// </summary>
    private void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      this.Dispatcher.BeginInvoke((Delegate) new Action(() =>
      {
        switch (e.PropertyName)
        {
          case "ActionEnabled":
            this.UpdateActionIcon();
            break;
          case "ActionActive":
            this.UpdateActionIconBackground();
            break;
          case "SequenceEnabled":
            this.UpdateSequenceIcon();
            break;
          case "SequenceActive":
            this.UpdateSequenceIconBackground();
            break;
          case "IsNumberable":
            this.UpdateToolSetItemNumber();
            break;
          case "IsSelected":
          case "IsEntitled":
            this.UpdateBackground();
            break;
        }
      }));
    }

    /// <summary>
    /// A full refresh used after a model change. Most of the methods it calls queue their own work
    /// again, so that work runs in a later dispatcher pass. An icon background update that runs
    /// before its icon exists does nothing, which is why the icon methods also set the background
    /// when they create an icon.
    /// </summary>
    private void UpdateAll()
    {
      this.Dispatcher.BeginInvoke((Delegate) new Action(() =>
      {
        this.UpdateToolSetItemSize();
        this.UpdateToolSetItemImage();
        this.UpdateToolSetItemNumber();
        this.UpdateActionIcon();
        this.UpdateActionIconBackground();
        this.UpdateSequenceIcon();
        this.UpdateSequenceIconBackground();
        this.UpdateBackground();
      }));
    }

    /// <summary>
    /// With a normal image of size 64, the tile becomes 68 wide and 70 high. With a small image of
    /// size 32, it becomes 32 by 36 with a left margin of -4. Nothing happens without an
    /// AToolSetItemModel.
    /// </summary>
    private void UpdateToolSetItemSize()
    {
      this.Dispatcher.BeginInvoke((Delegate) new Action(() =>
      {
        AToolSetItemModel dataContext = this.DataContext as AToolSetItemModel;
        if (dataContext == null)
          return;
        if (this.UseSmallImage)
        {
          this.Margin = new Thickness(0.0 - 4.0, 0.0, 0.0, 0.0);
          double imageSizeSmall = dataContext.ToolSetModel.ImageSizeSmall;
          this.Width = imageSizeSmall;
          this.Height = imageSizeSmall + 4.0;
        }
        else
        {
          this.Margin = new Thickness(0.0, 0.0, 0.0, 0.0);
          double imageSize = dataContext.ToolSetModel.ImageSize;
          this.Width = imageSize + 4.0;
          this.Height = imageSize + 6.0;
        }
      }));
    }

    /// <summary>
    /// The tooltip is refreshed only when hovering starts, so it picks up the model's current text.
    /// The background switches to its hover tint.
    /// </summary>
    protected override void OnMouseEnter(MouseEventArgs e)
    {
      base.OnMouseEnter(e);
      this.UpdateToolTip();
      this.UpdateBackground();
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      this.UpdateBackground();
    }

    /// <summary>
    /// Pressing on an unselected item selects it at once. Pressing on a selected item defers the
    /// change to OnMouseUp. The double-click check that follows does not depend on
    /// UseEventsAndStyles. It runs EditToggleCommand only for a left button with ClickCount 2 and
    /// when CanExecute allows it.
    /// </summary>
    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
      base.OnMouseDown(e);
      if (this.UseEventsAndStyles && this.DataContext is AToolSetItemModel dataContext)
      {
        this.skippedSelection = false;
        if (!dataContext.IsSelected)
          this.UpdateSelect(e);
        else
          this.skippedSelection = true;
      }
      if (e.LeftButton != MouseButtonState.Pressed || e.ClickCount != 2 || !(this.DataContext is AToolSetItemModel itemModel) || !itemModel.ToolSetModel.EditToggleCommand.CanExecute((object) null))
        return;
      itemModel.ToolSetModel.EditToggleCommand.Execute((object) null, false);
    }

    /// <summary>
    /// Finishes a selection deferred by OnMouseDown. skippedSelection is not cleared here; the next
    /// guarded mouse down resets it.
    /// </summary>
    protected override void OnMouseUp(MouseButtonEventArgs e)
    {
      base.OnMouseUp(e);
      if (!this.UseEventsAndStyles || !(this.DataContext is AToolSetItemModel) || !this.skippedSelection)
        return;
      this.UpdateSelect(e);
    }

    /// <summary>
    /// The menu is one static instance shared by all tiles. Each time a tile opens it, the tile
    /// attaches the menu to its grid, opens it by hand with the grid as placement target, and marks
    /// the event handled. Closing the menu removes the tile's Closed handler again.
    /// </summary>
    private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
    {
      // The ancestor ToolSetView is told about every opening, even when this tile already holds
      // the menu.
      Grid itemGrid = this._toolSetSymbolItemGrid2;
      itemGrid?.FindAncestor<ToolSetView>()?.ItemsControl_ContextMenuOpening();
      // While this tile's menu is open, later opening events return here without being marked
      // handled.
      if (this._contextMenu != null)
        return;
      this._contextMenu = ToolSetItemContextMenu.Value;
      if (this._contextMenu == null)
        return;
      this._contextMenu.Closed += new RoutedEventHandler(this._contextMenu_Closed);
      this._toolSetSymbolItemGrid2.ContextMenu = this._contextMenu;
      this._contextMenu.PlacementTarget = (UIElement) this._toolSetSymbolItemGrid2;
      this._contextMenu.IsOpen = true;
      e.Handled = true;
    }

    /// <summary>
    /// Unsubscribes and forgets the shared menu, so the next opening attaches it again. The
    /// ToolSetView is then told that the menu closed.
    /// </summary>
    private void _contextMenu_Closed(object sender, RoutedEventArgs e)
    {
      if (this._contextMenu != null)
        this._contextMenu.Closed -= new RoutedEventHandler(this._contextMenu_Closed);
      this._contextMenu = (ContextMenu) null;
      Grid itemGrid = this._toolSetSymbolItemGrid2;
      itemGrid?.FindAncestor<ToolSetView>()?.ItemsControl_ContextMenuClosing();
    }

    /// <summary>
    /// Creates the sequence icon once when SequenceEnabled is true and removes it when false. A
    /// repeated call in the same state changes nothing. A left click on the icon runs the model's
    /// ResetSequenceCommand, taken when the icon is created.
    /// </summary>
    private void UpdateSequenceIcon()
    {
      this.Dispatcher.BeginInvoke((Delegate) new Action(() =>
      {
        if (!(this.DataContext is AToolSetItemModel dataContext))
          return;
        if (dataContext.SequenceEnabled)
        {
          if (this._sequenceIcon != null)
            return;
          this._sequenceIcon = new Border()
          {
            Margin = new Thickness(0.0, 4.0, 2.0, 4.0),
            Width = 14.0,
            Height = 14.0,
            VerticalAlignment = VerticalAlignment.Center,
            Visibility = Visibility.Visible
          };
          Rectangle rectangle = new Rectangle()
          {
            Width = 14.0,
            Height = 14.0,
            VerticalAlignment = VerticalAlignment.Center,
            Fill = NorraReletTile.ToolSetSequenceImageBrush.Value
          };
          this._sequenceIcon.Child = (UIElement) rectangle;
          MouseBinding mouseBinding = new MouseBinding();
          mouseBinding.Gesture = (InputGesture) new MouseGesture(MouseAction.LeftClick);
          mouseBinding.Command = (ICommand) dataContext.ResetSequenceCommand;
          this._sequenceIcon.InputBindings.Add((InputBinding) mouseBinding);
          Grid.SetColumn((UIElement) this._sequenceIcon, 2);
          Grid.SetRow((UIElement) this._sequenceIcon, 2);
          // This only queues the background update. It runs after the field is set and the icon is
          // in the grid.
          this.UpdateSequenceIconBackground();
          this._toolSetSymbolItemGrid2.Children.Add((UIElement) this._sequenceIcon);
        }
        else
        {
          if (this._sequenceIcon == null)
            return;
          this._toolSetSymbolItemGrid2.Children.Remove((UIElement) this._sequenceIcon);
          this._sequenceIcon = (Border) null;
        }
      }));
    }

    /// <summary>
    /// Same create-once and remove-when-disabled pattern as the sequence icon, but this icon has no
    /// click command.
    /// </summary>
    private void UpdateActionIcon()
    {
      this.Dispatcher.BeginInvoke((Delegate) new Action(() =>
      {
        if (!(this.DataContext is AToolSetItemModel dataContext))
          return;
        if (dataContext.ActionEnabled)
        {
          if (this._actionIcon != null)
            return;
          this._actionIcon = new Border()
          {
            Margin = new Thickness(0.0, 4.0, 2.0, 4.0),
            Width = 14.0,
            Height = 14.0,
            VerticalAlignment = VerticalAlignment.Center,
            Visibility = Visibility.Visible
          };
          Rectangle rectangle = new Rectangle()
          {
            Width = 14.0,
            Height = 14.0,
            VerticalAlignment = VerticalAlignment.Center,
            Fill = NorraReletTile.ToolSetActionImageBrush.Value
          };
          this._actionIcon.Child = (UIElement) rectangle;
          Grid.SetColumn((UIElement) this._actionIcon, 2);
          Grid.SetRow((UIElement) this._actionIcon, 2);
          // Queued like the sequence icon background, so it sees the icon already assigned.
          this.UpdateActionIconBackground();
          this._toolSetSymbolItemGrid2.Children.Add((UIElement) this._actionIcon);
        }
        else
        {
          if (this._actionIcon == null)
            return;
          this._toolSetSymbolItemGrid2.Children.Remove((UIElement) this._actionIcon);
          this._actionIcon = (Border) null;
        }
      }));
    }

    /// <summary>
    /// Runs at once rather than through the dispatcher. The badge is created when IsNumberable is
    /// true and removed when false. Its text binds to ItemNumber through the inherited DataContext,
    /// so a new model needs no rebuild.
    /// </summary>
    private void UpdateToolSetItemNumber()
    {
      if (!(this.DataContext is AToolSetItemModel dataContext))
        return;
      if (dataContext.IsNumberable)
      {
        if (this._toolSetItemNumber != null)
          return;
        this._toolSetItemNumber = new Border()
        {
          Margin = new Thickness(0.0, 4.0, 0.0, 0.0),
          Width = 12.5,
          Height = 12.5,
          Background = (Brush) new SolidColorBrush(System.Windows.Media.Color.FromArgb(192, 64, 64, 64)),
          HorizontalAlignment = HorizontalAlignment.Center,
          Visibility = Visibility.Visible
        };
        TextBlock textBlock = new TextBlock()
        {
          Margin = new Thickness(-2.0, -2.0, -2.0, -2.0),
          Foreground = (Brush) System.Windows.Media.Brushes.White,
          FontSize = 7.6,
          FontWeight = FontWeights.SemiBold,
          TextAlignment = TextAlignment.Center,
          VerticalAlignment = VerticalAlignment.Center,
          HorizontalAlignment = HorizontalAlignment.Stretch
        };
        textBlock.SetBinding(TextBlock.TextProperty, (BindingBase) new Binding("ItemNumber"));
        this._toolSetItemNumber.Child = (UIElement) textBlock;
        Grid.SetColumn((UIElement) this._toolSetItemNumber, 2);
        Grid.SetRow((UIElement) this._toolSetItemNumber, 0);
        this._toolSetSymbolItemGrid2.Children.Add((UIElement) this._toolSetItemNumber);
      }
      else
      {
        if (this._toolSetItemNumber == null)
          return;
        this._toolSetSymbolItemGrid2.Children.Remove((UIElement) this._toolSetItemNumber);
        this._toolSetItemNumber = (Border) null;
      }
    }

    /// <summary>
    /// The first call creates the image across the whole grid and binds its Source to AnnotImage
    /// asynchronously. Later calls only resize it, for example from 64 to 32 when UseSmallImage
    /// turns on.
    /// </summary>
    private void UpdateToolSetItemImage()
    {
      if (!(this.DataContext is AToolSetItemModel dataContext))
        return;
      if (this._toolSetItemImage == null)
      {
        this._toolSetItemImage = new Image()
        {
          Margin = new Thickness(0.0, 2.0, 0.0, 2.0),
          VerticalAlignment = VerticalAlignment.Center,
          HorizontalAlignment = HorizontalAlignment.Center
        };
        Grid.SetColumn((UIElement) this._toolSetItemImage, 0);
        Grid.SetRow((UIElement) this._toolSetItemImage, 0);
        Grid.SetColumnSpan((UIElement) this._toolSetItemImage, 3);
        Grid.SetRowSpan((UIElement) this._toolSetItemImage, 3);
        double imageSize = this.UseSmallImage ? dataContext.ToolSetModel.ImageSizeSmall : dataContext.ToolSetModel.ImageSize;
        this._toolSetItemImage.Width = imageSize;
        this._toolSetItemImage.Height = imageSize;
        this._toolSetItemImage.SetBinding(Image.SourceProperty, (BindingBase) new Binding("AnnotImage")
        {
          Mode = BindingMode.OneWay,
          IsAsync = true
        });
        this._toolSetSymbolItemGrid2.Children.Add((UIElement) this._toolSetItemImage);
      }
      else
      {
        double imageSize = this.UseSmallImage ? dataContext.ToolSetModel.ImageSizeSmall : dataContext.ToolSetModel.ImageSize;
        this._toolSetItemImage.Width = imageSize;
        this._toolSetItemImage.Height = imageSize;
      }
    }

    /// <summary>
    /// An item that is not entitled always gets the hatch brush, whatever its hover or selection
    /// state. An entitled item gets the selected-hover or hover tint under the mouse. Otherwise it
    /// gets the selected tint, or Transparent when unselected.
    /// </summary>
    private void UpdateBackground()
    {
      this.Dispatcher.BeginInvoke((Delegate) new Action(() =>
      {
        if (!this.UseEventsAndStyles || !(this.DataContext is AToolSetItemModel dataContext))
          return;
        if (dataContext.IsEntitled)
        {
          if (this.IsMouseOver)
            this._toolSetSymbolItemGrid2.Background = dataContext.IsSelected ? NorraReletTile.ItemTintSelectedHoverBrush.Value : NorraReletTile.ItemTintHoverBrush.Value;
          else
            this._toolSetSymbolItemGrid2.Background = dataContext.IsSelected ? NorraReletTile.ItemTintSelectedBrush.Value : System.Windows.Media.Brushes.Transparent;
        }
        else
          this._toolSetSymbolItemGrid2.Background = NorraReletTile.ToolSetHatchBrush.Value;
      }));
    }

    /// <summary>
    /// Does nothing while no sequence icon exists. The icon is recoloured when SequenceActive
    /// changes.
    /// </summary>
    private void UpdateSequenceIconBackground()
    {
      this.Dispatcher.BeginInvoke((Delegate) new Action(() =>
      {
        if (this._sequenceIcon == null || !(this.DataContext is AToolSetItemModel dataContext))
          return;
        this._sequenceIcon.Background = dataContext.SequenceActive ? NorraReletTile.ActiveBrush.Value : NorraReletTile.InactiveBrush.Value;
      }));
    }

    /// <summary>
    /// Does nothing while no action icon exists. Active and inactive use the same brushes as the
    /// sequence icon.
    /// </summary>
    private void UpdateActionIconBackground()
    {
      this.Dispatcher.BeginInvoke((Delegate) new Action(() =>
      {
        if (this._actionIcon == null || !(this.DataContext is AToolSetItemModel dataContext))
          return;
        this._actionIcon.Background = dataContext.ActionActive ? NorraReletTile.ActiveBrush.Value : NorraReletTile.InactiveBrush.Value;
      }));
    }

    /// <summary>
    /// The tooltip is assigned only when it differs from the model's text, which avoids resetting
    /// an equal value on every hover.
    /// </summary>
    private void UpdateToolTip()
    {
      this.Dispatcher.BeginInvoke((Delegate) new Action(() =>
      {
        if (!(this.DataContext is AToolSetItemModel dataContext) || (string) this._toolSetSymbolItemGrid2.ToolTip == dataContext.ToolTip)
          return;
        this._toolSetSymbolItemGrid2.ToolTip = (object) dataContext.ToolTip;
      }));
    }

    /// <summary>
    /// The keyboard is read when the queued action runs, not at the moment of the click. With Ctrl
    /// held, the item's own IsSelected flips, except that a right click on a selected item leaves
    /// it selected. Without Ctrl, ToolSetModel.SelectItem handles the choice and is told whether
    /// the right button was used.
    /// </summary>
    private void UpdateSelect(MouseButtonEventArgs e)
    {
      this.Dispatcher.BeginInvoke((Delegate) new Action(() =>
      {
        if (!(this.DataContext is AToolSetItemModel dataContext))
          return;
        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
        {
          if (e.ChangedButton == MouseButton.Right && dataContext.IsSelected)
            return;
          dataContext.IsSelected = !dataContext.IsSelected;
        }
        else
          dataContext.ToolSetModel.SelectItem(dataContext, e.ChangedButton == MouseButton.Right);
      }));
    }
  }
}
