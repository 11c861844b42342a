/*
 * Code-behind for a command bar user control. It exposes its configuration as properties and
 * passes itself to a CommandBarViewModel, which it sets as its DataContext. Tab definitions and
 * menu panels are plain lists, while ShowToolBars and ToolBarDefinitions are dependency
 * properties. Assigning a new tool bar list runs a change callback that passes the list to
 * LoadToolBars.
 */
using Mirilix.Windows.UI.Command;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Mirilix.Windows.UI.Controls.CommandBar
{
    /// <summary>
    /// Interaction logic for CommandBar.xaml
    /// </summary>
    public partial class CommandBar : UserControl
    {
        private List<object> m_oTabDefinitions = new List<object>();

        private List<object> m_oMenuPanels = new List<object>();

        public CommandBar()
        {
            InitializeComponent();
            // The view model gets a reference to this control, and the XAML's bindings resolve
            // against that view model.
            this.DataContext = new CommandBarViewModel(this);
        }

        /// <summary>
        /// Plain CLR properties raise no change notification, so replacing a list after the view
        /// model has read it goes unsignalled.
        /// </summary>
        public List<object> TabDefinitions
        {
            set { m_oTabDefinitions = value; }
            get { return m_oTabDefinitions; }
        }

        public List<object> MenuPanels
        {
            set { m_oMenuPanels = value; }
            get { return m_oMenuPanels; }
        }     

        public bool ShowToolBars
        {
            set { SetValue(ShowToolBarsProperty, value); }
            get { return (bool)GetValue(ShowToolBarsProperty); }
        }

        public List<ToolBarDefinition> ToolBarDefinitions
        {
            // Only assigning a different list instance triggers ToolBarDefinitionsChanged; adding
            // items to the current list does not.
            set { SetValue(ToolBarDefinitionsProperty, value); }
            get { return (List<ToolBarDefinition>)GetValue(ToolBarDefinitionsProperty); }
        }

        static private void ToolBarDefinitionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CommandBar oCommandBar = d as CommandBar;

            if (oCommandBar != null)
            {
                // The new value is null when the property is cleared, and it is passed on
                // unchanged.
                oCommandBar.LoadToolBars((List<ToolBarDefinition>) e.NewValue);
            }
        }

        private void LoadToolBars(List<ToolBarDefinition> pDefinitions)
        {
        }

        public static readonly DependencyProperty ShowToolBarsProperty =
             DependencyProperty.Register("ShowToolBars", typeof(bool), typeof(CommandBar),
                 new PropertyMetadata(true));

        /// <summary>
        /// Defaults to null, so the callback first runs when a list is assigned, not at
        /// construction.
        /// </summary>
        public static readonly DependencyProperty ToolBarDefinitionsProperty =
             DependencyProperty.Register("ToolBarDefinitions", typeof(List<ToolBarDefinition>), typeof(CommandBar),
                 new PropertyMetadata(null, new PropertyChangedCallback(ToolBarDefinitionsChanged)));

    }
}
