using DradeZa;
using Mirilix.Windows.View.Input;
using System.Windows.Forms;
using System;
using System.Windows.Input;

namespace Mirilix.Windows.Menu
{
    /* Guidance for using this control
     * 
     * This class strives to implement the standard MenuStrip WinForms controls 
     * with the RevuMenu API.If you are not building a menu be sure to use the 
     * standard MenuStrip since it is much cheaper than a RevuMenu. 
     */
    public class MenuManagerMenuStrip : Mirilix.Windows.UI.WinForms.Controls.BBMenuStrip
    {
        private readonly InputManager _inputManager;

        public MenuManagerMenuStrip(InputManager inputManager)
            : base(true)
        {
            _inputManager = inputManager;
        }

        /// <summary>
        /// When true, key-down and key-up go to the input manager instead of normal menu handling.
        /// </summary>
        public bool ReRouteKeyUpAndKeyDown { get; set; }

        protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
        {
            if(ReRouteKeyUpAndKeyDown)
            {
                // A fresh KeyEventArgs built from KeyData is passed on, so Handled set by the
                // input manager does not reach e.
                _inputManager.KeyUp(new System.Windows.Forms.KeyEventArgs(e.KeyData));
            }
            else
            {
                base.OnKeyUp(e);
            }
        }

        protected override bool ProcessCmdKey(ref Message m, Keys keyData)
        {
            // 0x100 is WM_KEYDOWN, so only key-down messages are rerouted; other messages still
            // reach the base handling.
            if(ReRouteKeyUpAndKeyDown && m.Msg == 0x100)
            {
                _inputManager.KeyDown(new System.Windows.Forms.KeyEventArgs(keyData));
                // Returning true marks the key as handled, so the menu strip does not also act on
                // it.
                return true;
            }
            return base.ProcessCmdKey(ref m, keyData);
        }

        /// <summary>
        /// This method processes item text and removes any & characters if the AccessMenusViaKeyboardAccelerators preference is on, unless
        /// the alt key alone is down.
        /// </summary>
        /// <param name="pItem">The tool strip item to get the text for</param>
        public override string GetText(System.Windows.Forms.ToolStripItem pItem)
        {
            string text = pItem.Text;

            if (APreferences.Keg.AccessMenusViaKeyboardAccelerators)
            {
                // The ampersands stay only when Alt is held with neither Ctrl nor Shift; any other
                // modifier state strips them.
                if ((!Keyboard.IsKeyDown(Key.LeftAlt) && !Keyboard.IsKeyDown(Key.RightAlt)) || Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl) ||
                    Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    // Every ampersand is removed, so a literal "&&" in item text is lost as well.
                    text = text.Replace("&", string.Empty);
                }
            }

            return text;
        }
    }
}
