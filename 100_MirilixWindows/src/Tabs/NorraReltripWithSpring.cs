using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Windows.UI.WinForms.Controls;

namespace Mirilix.Windows.Tabs
{
    /// <summary>
    /// A themed tool strip whose spring items (IComboSpring) share the width that its other items
    /// leave free, so a search box on it grows and shrinks with the strip. A spring is never made
    /// narrower than the width it prefers.
    /// </summary>
    public class NorraReltripWithSpring : NorraReltrip
    {
        public void UpdateSpringSize()
        {
            List<IComboSpring> springs = new List<IComboSpring>();
            int freeWidth = DisplayRectangle.Width;

            foreach (ToolStripItem item in Items)
            {
                if (!item.Available)
                {
                    continue;
                }

                freeWidth -= item.Margin.Horizontal;
                if (item is IComboSpring spring)
                {
                    springs.Add(spring);
                }
                else
                {
                    freeWidth -= item.Width;
                }
            }

            if (springs.Count == 0)
            {
                return;
            }

            int share = Math.Max(0, freeWidth) / springs.Count;
            foreach (IComboSpring spring in springs)
            {
                spring.Width = Math.Max(share, spring.GetPreferredSize().Width);
            }
        }
    }
}
