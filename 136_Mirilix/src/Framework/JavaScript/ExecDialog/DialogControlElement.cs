/*
 * Base class for dialog elements backed by a WinForms control. Its Parse reads item_id, works out
 * the control's own alignment and reads bold and italic. It then runs the shared parse for name,
 * size and children, builds the control with ConstructControl, and applies font, size and anchor.
 * Subclasses supply the control and override SetWidth, SetHeight, Load, TryStore and AttachForm as
 * needed. StartLoad and StopLoad bracket a Load so change handlers can skip their callbacks.
 */
using System;
using System.Windows.Forms;

using Mirilix.JavaScript;
using Mirilix.JavaScript.Interfaces;
using DradeZa.JavaScript;

using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.JavaScript.ExecDialog
{
    internal class DialogControlElement : ADialogElement
    {
        #region Members

        /// <summary>
        /// Read from "item_id"; used as the key in the enable and result dictionaries and as the
        /// name of the script function called on click or change.
        /// </summary>
        protected string m_sID;
        /// <summary>
        /// Created by ConstructControl after a successful parse, or passed in through a wrapping
        /// constructor.
        /// </summary>
        protected Control m_oControl;
        /// <summary>
        /// True only between StartLoad and StopLoad.
        /// </summary>
        protected bool m_bLoading = false;
        /// <summary>
        /// Alignment of this control within its parent, turned into an Anchor at the end of Parse.
        /// </summary>
        protected DialogAlignmentEnum m_eAlignment;

        #endregion

        #region Constructor

        public DialogControlElement(IntPtr cx, IntPtr pMonObject, JSDialog pDialog)
            : base(cx, pMonObject, pDialog)
        {
        }

        #endregion

        #region Properties

        public string ID
        {
            get { return m_sID; }
        }

        public Control Control
        {
            get { return m_oControl; }
        }

        /// <summary>
        /// Used when no alignment is inherited; align_left unless a subclass overrides it.
        /// </summary>
        public virtual DialogAlignmentEnum DefaultAlignment
        {
            get { return DialogAlignmentEnum.align_left; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns false or the ThrowError result at the first bad property, before the control is
        /// built. A non-string item_id uses TypeError rather than AllocationFailed.
        /// </summary>
        public override bool Parse(IntPtr pObjPtr, DialogAlignmentEnum? pParentAlignment)
        {
            IntPtr objValue = IntPtr.Zero;

            // Detect and parse "item_id" property
            JavaScriptEngine.JS_LookupUCProperty(m_iCx, pObjPtr, "item_id", ref objValue);
            if (JavaScriptEngine.JSVAL_IS_NULL(objValue) || JavaScriptEngine.JSVAL_IS_VOID(objValue))
            {
                m_sID = null;
            }
            else
            {
                if (JavaScriptEngine.JSVAL_IS_STRING(objValue) == false)
                    return JSObject.ThrowError(m_iCx, JSObject.JSErrorEnum.TypeError);

                IntPtr idJSStr = JavaScriptEngine.JS_ValueToString(m_iCx, objValue);
                m_sID = JavaScriptEngine.JS_GetStringBytes(m_iCx, idJSStr);
            }

            // Default parse child alignment
            if (!pParentAlignment.HasValue)
            {
                m_eAlignment = DefaultAlignment;
            }
            else
            {
                // The parent values align_distribute and align_row are not inherited and fall back
                // to DefaultAlignment; any other parent value is inherited. For example, a parent
                // value of align_right anchors this control to the right unless "alignment"
                // overrides it.
                switch (pParentAlignment.Value)
                {
                    case DialogAlignmentEnum.align_distribute:
                    case DialogAlignmentEnum.align_row:
                        m_eAlignment = DefaultAlignment;
                        break;
                    default:
                        m_eAlignment = pParentAlignment.Value;
                        break;
                }
            }

            // Detect and parse "alignment" property
            objValue = IntPtr.Zero;
            JavaScriptEngine.JS_LookupUCProperty(m_iCx, pObjPtr, "alignment", ref objValue);
            if (!JavaScriptEngine.JSVAL_IS_NULL(objValue) && !JavaScriptEngine.JSVAL_IS_VOID(objValue))
            {
                if (JavaScriptEngine.JSVAL_IS_STRING(objValue) == false)
                    return false;

                var jsStr = JavaScriptEngine.JS_ValueToString(m_iCx, objValue);
                var alignStr = JavaScriptEngine.JS_GetStringBytes(m_iCx, jsStr);
                try
                {
                    // Uses the same exact-name match as align_children; an explicit value replaces
                    // the inherited one.
                    m_eAlignment = (DialogAlignmentEnum)Enum.Parse(typeof(DialogAlignmentEnum), alignStr);
                }
                catch
                {
                    return false;
                }
            }

            var bold = false;
            bool? boldVal;
            // An absent bold or italic property means false; a value that cannot be read as a
            // boolean fails the parse.
            if (TryParseBool(pObjPtr, "bold", out boldVal) == false)
                return false;
            if (boldVal.HasValue)
                bold = boldVal.Value;

            var italic = false;
            bool? italicVal;
            if (TryParseBool(pObjPtr, "italic", out italicVal) == false)
                return false;
            if (italicVal.HasValue)
                italic = italicVal.Value;

            // base.Parse receives the original parent alignment, so align_children still defaults
            // to the inherited value. The children are parsed and built first, so a container's
            // ConstructControl can use their controls.
            if (base.Parse(pObjPtr, pParentAlignment))
            {
                m_oControl = ConstructControl();

                // Bold with italic uses the dialog's bold-italic font, bold alone its header font,
                // and italic alone its italic font; with neither, the control keeps the font it
                // was built with.
                if (bold)
                {
                    if (italic)
                        m_oControl.Font = m_oDialog._GetBoldItalicFont();
                    else
                        m_oControl.Font = m_oDialog._GetHeaderFont();
                }
                else if (italic)
                {
                    m_oControl.Font = m_oDialog._GetItalicFont();
                }

                // Sizes are applied only when positive, so an unset or zero width keeps the size
                // the control was built with.
                if (m_iWidth > 0)
                    SetWidth(m_iWidth);
                if (m_iHeight > 0)
                    SetHeight(m_iHeight);

                // align_distribute and align_row as this control's own value match no case and
                // leave Anchor at the control's default of Top and Left. align_fill and
                // align_offscreen both stretch the control horizontally.
                switch (m_eAlignment)
                {
                    case DialogAlignmentEnum.align_top:
                        m_oControl.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                        break;
                    case DialogAlignmentEnum.align_left:
                        m_oControl.Anchor = AnchorStyles.Left;
                        break;
                    case DialogAlignmentEnum.align_center:
                        m_oControl.Anchor = AnchorStyles.None;
                        break;
                    case DialogAlignmentEnum.align_right:
                        m_oControl.Anchor = AnchorStyles.Right;
                        break;
                    case DialogAlignmentEnum.align_fill:
                    case DialogAlignmentEnum.align_offscreen:
                        m_oControl.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                        break;
                }

                return true;
            }

            return false;
        }

        protected virtual void SetWidth(int pWidth)
        {
            m_oControl.Width = pWidth;
        }

        protected virtual void SetHeight(int pHeight)
        {
            m_oControl.Height = pHeight;
        }

        /// <summary>
        /// Returns null here; the button, check box and cluster elements override it to build their
        /// controls.
        /// </summary>
        protected virtual Control ConstructControl()
        {
            return null;
        }

        /// <summary>
        /// Hook for subclasses that need the hosting form; does nothing here.
        /// </summary>
        internal virtual void AttachForm(Form pForm)
        {
        }

        internal void StartLoad()
        {
            m_bLoading = true;
        }

        /// <summary>
        /// By default, accepts any value without changing the control.
        /// </summary>
        internal virtual bool Load(IntPtr pVal)
        {
            return true;
        }

        /// <summary>
        /// By default, stores JSVAL_VOID and succeeds, so PopulateResults still writes an entry for
        /// such a leaf.
        /// </summary>
        internal virtual bool TryStore(out IntPtr pVal)
        {
            pVal = JavaScriptEngine.JSVAL_VOID;
            return true;
        }

        internal void StopLoad()
        {
            m_bLoading = false;
        }

        #endregion
    }
}
