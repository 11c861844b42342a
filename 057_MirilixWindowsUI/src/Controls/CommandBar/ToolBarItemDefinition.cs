/*
 * Holds one toolbar item's command, tooltip text and icon image. All three start null, and nothing
 * in this class checks or uses them.
 */
using System.Windows.Input;
using System.Windows.Media;

namespace Mirilix.Windows.UI.Controls.CommandBar
{
    public class ToolBarItemDefinition
    {
        public ToolBarItemDefinition()
        {
        }

        public ICommand Command
        {
            get;
            set;
        }

        public string ToolTip
        {
            get;
            set;
        }

        public ImageSource Icon
        {
            get;
            set;
        }
    }
}
