/*
 * Shows a script-defined piece of static text as a Label whose caption comes from the element's
 * name, and exchanges that caption with script as a string value. Parse reads an optional
 * multiline flag before the base parse. A single-line label sizes itself, while a multiline one
 * depends on the width and height that SetWidth and SetHeight apply. Load and TryStore read and
 * write the label's text, so both assume the control has already been constructed.
 */
using System;
using System.Windows.Forms;
using Mirilix.JavaScript;

namespace Mirilix.Framework.JavaScript.ExecDialog
{
    internal class DialogStaticTextElement : DialogControlElement
    {
        private bool _multiline;

        public DialogStaticTextElement(IntPtr cx, IntPtr pMonObject, JSDialog pDialog)
            : base(cx, pMonObject, pDialog)
        {
        }

        /// <summary>
        /// Resets to single-line first so that a missing property leaves false. A failed bool parse
        /// stops before the base parse.
        /// </summary>
        public override bool Parse( IntPtr pObjPtr, DialogAlignmentEnum? pParentAlignment )
        {
            _multiline = false;

            bool? dd;
            if ( !TryParseBool( pObjPtr, "multiline", out dd ) )
                return false;
            
            if( dd != null )
                _multiline = dd.Value;

            return base.Parse( pObjPtr, pParentAlignment );
        }

        protected override Control ConstructControl()
        {
            Label textLabel = new Label();
            textLabel.Text = m_sName ?? String.Empty;
            textLabel.Name = m_sID ?? String.Empty;

            if (_multiline)
            {
                // With AutoSize off, the label keeps the size set later and wraps its text inside
                // it instead of growing to fit one line.
                textLabel.AutoSize = false;
            }
            else
            {
                textLabel.AutoSize = true;
            }

            return textLabel;
        }

        /// <summary>
        /// Never narrows a single-line label below the width it needs for its text; the larger of
        /// the two becomes the width.
        /// </summary>
        protected override void SetWidth( int pWidth )
        {
            Label lbl = m_oControl as Label;
            lbl.AutoSize = false;
            System.Drawing.Size constraint = lbl.PreferredSize;
            if( !_multiline && constraint.Width > pWidth )
                pWidth = constraint.Width;

            lbl.Width = pWidth;

            base.SetWidth( pWidth );
        }

        /// <summary>
        /// Sets the height exactly, with auto-sizing turned off so the value sticks.
        /// </summary>
        protected override void SetHeight( int pHeight )
        {
            Label lbl = m_oControl as Label;
            lbl.AutoSize = false;
            lbl.Height = pHeight;
            
            base.SetHeight( pHeight );
        }

        /// <summary>
        /// A non-string value is rejected with false, and the text stays unchanged.
        /// </summary>
        internal override bool Load(IntPtr pVal)
        {
            if (!JavaScriptEngine.JSVAL_IS_STRING(pVal))
                return false;

            var str = JavaScriptEngine.JSVAL_TO_STRING(pVal);
            var test = JavaScriptEngine.JS_GetStringBytes(m_iCx, str);

            var label = (m_oControl as Label);
            label.Text = test;

            return true;
        }

        /// <summary>
        /// Always succeeds, copying the current caption into a new script string.
        /// </summary>
        internal override bool TryStore(out IntPtr pVal)
        {
            var str = JavaScriptEngine.JS_NewUCStringCopyZ(m_iCx, (m_oControl as Label).Text);
            pVal = JavaScriptEngine.STRING_TO_JSVAL(str);
            return true;
        }
	}
}
