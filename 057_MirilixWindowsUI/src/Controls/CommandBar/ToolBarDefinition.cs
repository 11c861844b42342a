/*
 * Describes one toolbar by a Band number, a BandIndex and its item list. The constructor starts
 * ItemDefinitions as an empty list, so items can be added until it is replaced.
 */
using System.Collections.Generic;

namespace Mirilix.Windows.UI.Controls.CommandBar
{
    public class ToolBarDefinition
    {
        public ToolBarDefinition()
        {
            ItemDefinitions = new List<ToolBarItemDefinition>() ;
        }

        public int Band
        {
            get;
            set;
        }

        public int BandIndex
        {
            get;
            set;
        }

        public List<ToolBarItemDefinition> ItemDefinitions
        {
            get;
            set;
        }
    }
}
