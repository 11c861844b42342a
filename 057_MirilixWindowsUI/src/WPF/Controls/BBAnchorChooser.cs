namespace Mirilix.Windows.UI.WPF.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Mirilix.Core.Utilities.Eventing;
    using Mirilix.Types.Core.Enums;

    /// <summary>
    /// Small square dice.
    /// </summary>
    public class BBAnchorChooser : Control
    {
        /// <summary>An identify property for the selected anchor.</summary>
        public static readonly DependencyProperty SelectedAnchorProperty = DependencyProperty.Register(
            nameof(SelectedAnchor),
            typeof(AnchorPosition),
            typeof(BBAnchorChooser),
            new FrameworkPropertyMetadata(AnchorPosition.Center) { BindsTwoWayByDefault = true });

        /// <summary>Initializes a new instance of the <see cref="BBAnchorChooser" /> class.</summary>
        public BBAnchorChooser()
        {
            // The command parameter must be a boxed AnchorPosition. Any other type throws
            // InvalidCastException, and null throws NullReferenceException.
            ChooseItemCommand = new RelayCommand<object>((param) =>
            {
                var s = (AnchorPosition)param;
                // The property binds two-way by default, so this choice flows back to the bound
                // source without an explicit Mode.
                SelectedAnchor = s;
            });
        }

        /// <summary>Gets the command for selecting an anchor in the dice.</summary>
        public ICommand ChooseItemCommand { get; }

        /// <summary>Gets or sets the selected anchor.</summary>
        public AnchorPosition SelectedAnchor
        {
            get { return (AnchorPosition)this.GetValue(SelectedAnchorProperty); }
            set { this.SetValue(SelectedAnchorProperty, value); }
        }
    }
}
