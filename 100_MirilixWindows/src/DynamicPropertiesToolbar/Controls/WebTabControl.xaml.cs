/*
 * A WPF user control for a web tab's address bar and favorites list that holds no browsing logic
 * itself. The URL, navigation state, commands, favorites source and flags are dependency
 * properties bound from outside, and the control only forwards user actions to those commands.
 * Picking a favorite copies its URL into URL, clears the selection and executes NavigateCommand.
 * The favorites menu actions close the drop-down before running their commands.
 */
namespace Mirilix.Windows.DynamicPropertiesToolbar.Controls
{
    using System.Collections;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Mirilix.Revu.Model.Core.Enums;

    /// <summary>
    /// Interaction logic for WebTabControl.xaml
    /// </summary>
    public partial class WebTabControl : UserControl
    {
        /// <summary>
        /// URL binds two-way by default, so a favorite chosen in Favs_SelectionChanged reaches the
        /// bound source before NavigateCommand runs.
        /// </summary>
        public static readonly DependencyProperty URLProperty =
            DependencyProperty.Register("URL", typeof(string), typeof(WebTabControl),
                new FrameworkPropertyMetadata { BindsTwoWayByDefault = true });

        /// <summary>
        /// Command properties default to null; NavigateCommand and the two favorites commands are
        /// invoked with ?. so leaving them unbound makes those actions do nothing.
        /// </summary>
        public static readonly DependencyProperty ReloadCommandProperty =
            DependencyProperty.Register("ReloadCommand", typeof(ICommand), typeof(WebTabControl));

        public static readonly DependencyProperty NavigateCommandProperty =
            DependencyProperty.Register("NavigateCommand", typeof(ICommand), typeof(WebTabControl));

        public static readonly DependencyProperty BackCommandProperty =
            DependencyProperty.Register("BackCommand", typeof(ICommand), typeof(WebTabControl));

        public static readonly DependencyProperty ForwardCommandProperty =
            DependencyProperty.Register("ForwardCommand", typeof(ICommand), typeof(WebTabControl));

        public static readonly DependencyProperty StopCommandProperty =
            DependencyProperty.Register("StopCommand", typeof(ICommand), typeof(WebTabControl));

        public static readonly DependencyProperty IsNavigatingProperty =
            DependencyProperty.Register("IsNavigating", typeof(bool), typeof(WebTabControl));

        public static readonly DependencyProperty FavoritesItemsSourceProperty =
            DependencyProperty.Register(nameof(FavoritesItemsSource), typeof(IEnumerable), typeof(WebTabControl));



        public static readonly DependencyProperty EditFavoritesCommandProperty =
            DependencyProperty.Register(nameof(EditFavoritesCommand), typeof(ICommand), typeof(WebTabControl));

        public static readonly DependencyProperty AddToFavoritesCommandProperty =
            DependencyProperty.Register(nameof(AddToFavoritesCommand), typeof(ICommand), typeof(WebTabControl));

        /// <summary>
        /// Registered without metadata, so ControlFlags defaults to the enum's zero value.
        /// </summary>
        public static readonly DependencyProperty ControlFlagsProperty =
            DependencyProperty.Register(nameof(ControlFlags), typeof(WebTabControlFlagsEnum), typeof(WebTabControl));

        /// <summary>
        /// The subscription follows InitializeComponent because that call creates the favs element
        /// from the XAML.
        /// </summary>
        public WebTabControl()
        {
            InitializeComponent();
            favs.SelectionChanged += Favs_SelectionChanged;
        }

        /// <summary>
        /// URL is set before NavigateCommand runs, so the command sees the new address. Setting
        /// SelectedItem back to null raises SelectionChanged again, and the null check makes that
        /// second call do nothing. Clearing the selection also lets the same favorite be picked
        /// again later.
        /// </summary>
        private void Favs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (favs.SelectedItem != null)
            {
                URL = (favs.SelectedItem as WebFavoriteItem).URL;
                favs.SelectedItem = null;
                NavigateCommand?.Execute(null);

            }
        }

        public string URL
        {
            get => GetValue(URLProperty).ToString();
            set => SetValue(URLProperty, value);
        }

        public ICommand ReloadCommand
        {
            get => (ICommand)GetValue(ReloadCommandProperty);
            set => SetValue(ReloadCommandProperty, value);
        }

        public ICommand NavigateCommand
        {
            get => (ICommand)GetValue(NavigateCommandProperty);
            set => SetValue(NavigateCommandProperty, value);
        }

        public ICommand BackCommand
        {
            get => (ICommand)GetValue(BackCommandProperty);
            set => SetValue(BackCommandProperty, value);
        }

        public ICommand ForwardCommand
        {
            get => (ICommand)GetValue(ForwardCommandProperty);
            set => SetValue(ForwardCommandProperty, value);
        }

        public ICommand StopCommand
        {
            get => (ICommand)GetValue(StopCommandProperty);
            set => SetValue(StopCommandProperty, value);
        }

        public bool IsNavigating
        {
            get => (bool)GetValue(IsNavigatingProperty);
            set => SetValue(IsNavigatingProperty, value);
        }

        /// <summary>
        /// Selects all the text of a double-clicked TextBox so the address can be replaced in one
        /// step; other senders are ignored.
        /// </summary>
        private void Control_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                textBox.SelectAll();
            }
        }

        public IEnumerable FavoritesItemsSource
        {
            get => (IEnumerable)GetValue(FavoritesItemsSourceProperty);
            set => SetValue(FavoritesItemsSourceProperty, value);
        }


        public ICommand EditFavoritesCommand
        {
            get => (ICommand)GetValue(EditFavoritesCommandProperty);
            set => SetValue(EditFavoritesCommandProperty, value);
        }

        public ICommand AddToFavoritesCommand
        {
            get => (ICommand)GetValue(AddToFavoritesCommandProperty);
            set => SetValue(AddToFavoritesCommandProperty, value);
        }

        public WebTabControlFlagsEnum ControlFlags
        {
            get => (WebTabControlFlagsEnum)GetValue(ControlFlagsProperty);
            set => SetValue(ControlFlagsProperty, value);
        }

        /// <summary>
        /// Closes the favorites drop-down first, then runs the command if one is bound;
        /// AddToFavorites_OnClick follows the same order.
        /// </summary>
        private void EditFavorite_OnClick(object sender, RoutedEventArgs e)
        {
            favs.IsDropDownOpen = false;
            EditFavoritesCommand?.Execute(null);
        }

        private void AddToFavorites_OnClick(object sender, RoutedEventArgs e)
        {
            favs.IsDropDownOpen = false;
            AddToFavoritesCommand?.Execute(null);
        }
        
    }
}
