namespace Mirilix.Windows.UI.Controls.CommandBar
{
    /// <summary>
    /// Class used to define the a tab object within the command bar. Used for configuring the command bar via xaml
    /// </summary>
    public class CommandBarTabDefinition
    {
        /// <summary>
        /// Text shown on the tab and in the shared context menu.
        /// </summary>
        public string Header
        {
            get;
            set;
        }

        /// <summary>
        /// Key that selects the tab; panels are matched against it through the selection converter.
        /// </summary>
        public string Tag
        {
            get;
            set;
        }
    }
}
