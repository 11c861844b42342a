/*
 * Dialog button element that either builds its own auto-sized button from the description or wraps
 * a button supplied by the caller. Clicking it runs the monitor-object function whose name equals
 * the element's ID. Loading a string value replaces the button's caption.
 */
using System;
using System.Windows.Forms;
using Microsoft.ClearScript;
using System.Drawing;

namespace Mirilix.Windows.JavaScript.ExecDialog
{
    internal class DialogButtonElement : DialogControlElement
    {
        public DialogButtonElement( ScriptObject pMonObject, JSDialog pDialog )
            : base( pMonObject, pDialog )
        {
        }

        /// <summary>
        /// Wraps an existing button instead of building one, and hooks its click so the wrapped
        /// button also runs the ID-named script function.
        /// </summary>
        public DialogButtonElement( ScriptObject pMonObject, JSDialog pDialog, Button pButton, string pID )
            : base( pMonObject, pDialog )
        {
            m_oControl = pButton;
            m_sID = pID;
            pButton.Click += (sender, e) => button_Click(sender, e);
        }

        protected override Control ConstructControl()
        {
            // AutoSize lets the caption widen the button, while the minimum size keeps short
            // captions at 75 by 28.
            Button _ctrl = new Button()
            {
                 MinimumSize = new Size( 75, 28 ), 
                 AutoSize = true
            };

            _ctrl.Text = m_sName ?? string.Empty;
            _ctrl.Name = m_sID ?? string.Empty;

            _ctrl.Click += ( sender, e ) => button_Click( sender, e );
            return _ctrl;
        }

        /// <summary>
        /// AutoSize is turned off first so the explicit width is not overridden by the automatic
        /// size; SetHeight does the same.
        /// </summary>
        protected override void SetWidth( int pWidth )
        {
            ( m_oControl as Button ).AutoSize = false;
            base.SetWidth( pWidth );
        }

        protected override void SetHeight( int pHeight )
        {
            ( m_oControl as Button ).AutoSize = false;
            base.SetHeight( pHeight );
        }

        private void button_Click( object sender, EventArgs e )
        {
            // Buttons without an ID do nothing when clicked, and the script call's result is
            // ignored.
            if ( !string.IsNullOrEmpty(m_sID) )
            {
                TryExecuteFunction( m_sID );
            }
        }

        /// <summary>
        /// Only a string is accepted as the new caption; any other value makes the load fail.
        /// </summary>
        internal override bool Load( object pVal )
        {
            string _val = pVal as string;
            if ( _val == null )
            {
                return false;
            }

            ( m_oControl as Button ).Text = _val;
            return true;
        }
    }
}
