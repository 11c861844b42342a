/*
 * Shows script-supplied text as a WinForms label whose text script can later replace or read back.
 * Parse reads an optional multiline flag. Single-line labels size to their text, while multiline
 * labels are not auto-sized and rely on SetWidth and SetHeight.
 */
extern alias v8;
using v8::Mirilix.JavaScript;
using System.Drawing;
using Microsoft.ClearScript;

namespace Mirilix.Windows.JavaScript.ExecDialog
{
    class DialogStaticTextElement : DialogControlElement
    {
        private bool m_bMultiline;

        public DialogStaticTextElement(ScriptObject pMonObject, JSDialog pDialog) : base(pMonObject, pDialog)
        {
        }

        public override bool Parse(ScriptObject pObjPtr, ADialogElement.DialogAlignmentEnum? pParentAlignment)
        {
            m_bMultiline = false;
            bool? multiline;
            // A multiline value that fails TryParseBool aborts parsing with false. A null result
            // leaves the label single-line.
            if (!TryParseBool(pObjPtr, "multiline", out multiline))
            {
                return false;
            }

            if (multiline != null)
            {
                m_bMultiline = (bool)multiline;
            }

            return base.Parse(pObjPtr, pParentAlignment);
        }

        protected override System.Windows.Forms.Control ConstructControl()
        {
            System.Windows.Forms.Label lbl = new System.Windows.Forms.Label();
            lbl.Text = m_sName ?? string.Empty;
            lbl.Name = m_sID ?? string.Empty;

            // AutoSize off lets a multiline label keep a fixed width and wrap its text instead of
            // growing to one long line.
            if (m_bMultiline)
            {
                lbl.AutoSize = false;
            }
            else
            {
                lbl.AutoSize = true;
            }

            return lbl;
        }

        protected override void SetWidth(int pWidth)
        {
            System.Windows.Forms.Label lbl = m_oControl as System.Windows.Forms.Label;
            lbl.AutoSize = false;

            Size preferredSize = lbl.PreferredSize;
            // Single-line width never drops below the text's preferred width; e.g. asking for 40
            // with a preferred 65 gives 65.
            if (!m_bMultiline && preferredSize.Width > pWidth)
            {
                pWidth = preferredSize.Width;
            }

            lbl.Width = pWidth;

            base.SetWidth(pWidth);
        }

        protected override void SetHeight(int pHeight)
        {
            System.Windows.Forms.Label lbl = m_oControl as System.Windows.Forms.Label;
            // Height is taken as given for both kinds of label.
            lbl.AutoSize = false;
            lbl.Height = pHeight;
            base.SetHeight(pHeight);
        }

        /// <summary>
        /// Only strings load; any other value returns false and leaves the text unchanged. TryStore
        /// always succeeds with the current text.
        /// </summary>
        internal override bool Load(object pVal)
        {
            string sVal = pVal as string;
            if (sVal == null)
            {
                return false;
            }

            (m_oControl as System.Windows.Forms.Label).Text= sVal;

            return true;
        }

        internal override bool TryStore(out object pVal)
        {
            pVal = (m_oControl as System.Windows.Forms.Label).Text;
            return true;
        }
    }
}
