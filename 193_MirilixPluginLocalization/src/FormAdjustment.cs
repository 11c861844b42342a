/*
 * Adjusts WinForms control widths, positions and button heights so each control can reach its
 * preferred size without overlapping its neighbours. AlignFormControlsToLeft drives
 * MoveControlsToNotOverlap, while the other methods stand alone. All of them work only from the
 * passed controls' sizes and locations.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Plugin.Localization
{
    public static class FormAdjustment
    {
        /// <summary>
        /// Runs MoveControlsToNotOverlap on tail runs, from the last control alone up to the whole
        /// array. It stops at the first run whose leading control lacks room and returns that
        /// shortfall.
        /// </summary>
        public static int AlignFormControlsToLeft(params Control[] controls)
        {
            var offset = 0;
            var len = controls.Length;
            var subVector = new List<Control>();
            for(int i = len - 1; i >= 0; i--)
            {
                subVector.Clear();
                for (int j = i; j < len; j++)
                {
                    subVector.Add(controls[j]);
                }
                offset = MoveControlsToNotOverlap(subVector.ToArray());
                if(offset > 0)
                {
                    break;
                }
            }
            return offset;
        }

        /// <summary>
        /// Grows the first control to its preferred width, plus the image width for a button with
        /// an image, and shifts the rest right by the same amount. E.g. width 80 and preferred 100
        /// need 20; a parent of 500 minus the last control's right margin 3 and right edge 450
        /// leaves 47, so everything moves and 0 is returned. Without room nothing moves and the
        /// needed width is returned.
        /// </summary>
        public static int MoveControlsToNotOverlap(params Control[] controls)
        {
            var count = controls.Length;
            if (count < 1)
            { 
                return 0;
            }
            var firstControlWidth = controls[0].PreferredSize.Width;
            if (controls[0] is Button b && b.Image != null)
            {
                firstControlWidth += b.Image.Width;
            }
            var additional = firstControlWidth - controls[0].Width;
            if (additional > 0)
            {
                var lastControl = controls[count - 1];
                var parentRemainedSize = 0;
                if (lastControl.Parent != null)
                {
                    parentRemainedSize = lastControl.Parent.Width - lastControl.Margin.Right
                        - (lastControl.Location.X + lastControl.Width);
                }
                if (additional < parentRemainedSize)
                {
                    for (int i = 1; i < count; i++)
                    {
                        controls[i].Location += new Size(additional, 0);
                    }
                    controls[0].Width = firstControlWidth;
                    additional = 0;
                }
            }
            return additional;
        }

        /// <summary>
        /// Widens controls to the largest preferred or current width. It walks backward and shifts
        /// each control left by its own growth plus that of all later ones, so the group's right
        /// edge stays fixed, and returns the total shift.
        /// </summary>
        public static int AdjustFormControlsToRight(params Control[] controls)
        {
            int max = 0;
            for (int i = 0; i < controls.Length; i++)
            {
                max = Math.Max(Math.Max(controls[i].PreferredSize.Width, controls[i].Width), max);
            }

            int offset = 0;
            for (int i = controls.Length - 1; i >= 0; i--)
            {
                offset += Math.Max(max - controls[i].Width, 0);
                if (offset > 0)
                {
                    controls[i].Width = max;                    
                    controls[i].Location -= new Size(offset, 0);
                }
            }
            return offset;
        }

        /// <summary>
        /// A button whose preferred width exceeds its width gets 20 pixels taller, and each
        /// following button moves down by the total height added so far. E.g. a too-narrow second
        /// button pushes the third down 20.
        /// </summary>
        public static void IncreaseButtonsHeight(params Button[] buttons)
        {
            var heightIncrease = 0;
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].Location = new Point(buttons[i].Location.X, buttons[i].Location.Y + heightIncrease);
                if ((buttons[i].PreferredSize.Width - buttons[i].Width) > 0)
                {
                    buttons[i].Height += 20;
                    heightIncrease += 20;
                }
            }
        }
    }
}
