using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.GUI
{
    public static class FormAdjustment
    {
	    /// <summary>
        /// Moves the controls so they don't overlap, starting with the last ones and stopping at the first group that needs more room.
        /// </summary>
        /// <param name="controls">List of controls to adjust.</param>
        /// <returns>The increase needed for each one of them, after they have been moved to be not overlaped.</returns>
        public static int AlignFormControlsToLeft(params Control[] controls)
        {
            int controlWidthIncrease = 0;
            int controlsLength = controls.Length;
            List<Control> controlsToAdjust = new List<Control>();

            // Tries ever longer runs taken from the end: for A, B, C it checks [C], then [B, C],
            // then [A, B, C]. Each fitting run widens its first control and shifts the rest right.
            // It stops at the first run that has no room and returns that run's needed growth, or
            // zero or less if all fit.
            for (int i = controlsLength - 1; i >= 0; i--)
            {
                controlsToAdjust.Clear();
                for (int j = i; j < controlsLength; j++)
                {
                    controlsToAdjust.Add(controls[j]);
                }

                controlWidthIncrease = MoveControlsToNotOverlap(controlsToAdjust.ToArray());

                if (controlWidthIncrease > 0)
                {
                    break;
                }
            }

            return controlWidthIncrease;
        }

        /// <summary>
        /// Attempts to move the controls so the see all their text and stay aligned. The first control in the collection specifies the distance the other controls will be moved
        /// </summary>
        /// <param name="controls">The array of controls to move. If currently they are overlapped, this means they were on the same level and they are not anymore.</param>
        /// <returns>How much the first control should grow to accomodate movement of other controls</returns>
        public static int MoveControlsToNotOverlap(params Control[] controls)
        {
            int controlWidthIncrease = 0;
            int length = controls.Length;

            if (length < 1)
            {
                return 0;
            }

            int buttonWidthWithText = controls[0].PreferredSize.Width;
            Button controlAsAButton = controls[0] as Button;

            if (controlAsAButton != null && controlAsAButton.Image != null)
            {
                buttonWidthWithText += controlAsAButton.Image.Width;
            }

            // Zero or negative when already wide enough; returned as is.
            controlWidthIncrease = buttonWidthWithText - controls[0].Width;

            if (controlWidthIncrease > 0)
            {
                Control lastControl = controls[length - 1];

                int lastControlFreeSpaceOnRight = 0;
                if (lastControl.Parent != null)
                {
                    lastControlFreeSpaceOnRight = lastControl.Parent.Width - lastControl.Margin.Right - (lastControl.Location.X + lastControl.Width);
                }

                // Moves only when the growth is strictly less than the free space right of the
                // last control; otherwise nothing changes and the growth is returned. With no
                // parent the free space is 0, so nothing moves.
                if (controlWidthIncrease < lastControlFreeSpaceOnRight)
                {
                    for (int i = 1; i < length; i++)
                    {
                        controls[i].Location += new Size(controlWidthIncrease, 0);
                    }

                    controls[0].Width = buttonWidthWithText;
                    controlWidthIncrease = 0;
                }
            }

            return controlWidthIncrease;
        }

        /// <summary>
        /// Adjusts all the controls to the right place, so the last one will be on the right end of the form.
        /// </summary>
        /// <param name="controls">List of controls to adjust.</param>
        /// <returns>The increase needed for each one of them, after they have been alligned to the right place.</returns>
        public static int AdjustFormControlsToRight(params Control[] controls)
        {
            int maxWidth = 0;
            int controlWidthIncrease;

            for (int i = 0; i < controls.Length; i++)
            {
                maxWidth = Math.Max(Math.Max(controls[i].PreferredSize.Width, controls[i].Width), maxWidth);
            }

            controlWidthIncrease = 0;
            for (int i = controls.Length - 1; i >= 0; i--)
            {
                // The increase adds up, so each control moves left by its own growth plus that of
                // every control to its right. With maxWidth 100 and widths 80 (last) and 90, the
                // last moves 20 and the other 30. Once the total is positive, every remaining
                // control is set to maxWidth and moved.
                controlWidthIncrease += Math.Max(maxWidth - controls[i].Width, 0);

                if (controlWidthIncrease > 0)
                {
                    controls[i].Width = maxWidth;
                    controls[i].Location -= new Size(controlWidthIncrease, 0);
                }
            }
            return controlWidthIncrease;
        }

        /// <summary>
        /// Increases the height of all buttons in the array, so they can contain bigger texts's height
        /// </summary>
        /// <param name="increase">The height increase value</param>
        /// <param name="buttons">The buttons to be resized</param>
        public static void IncreaseButtonsHeight(int increase, params Button[] buttons)
        {
            int locationIncrease = 0;

            for (int i = 0; i < buttons.Length; i++)
            {
                // Each button moves down by the growth of the earlier buttons, so the array must
                // run top to bottom.
                buttons[i].Location = new Point(buttons[i].Location.X, buttons[i].Location.Y + locationIncrease);

                if (buttons[i].PreferredSize.Width - buttons[i].Width > 0)
                {
                    buttons[i].Height += increase;
                    locationIncrease += increase;
                }
            }
        }
    }
}
