/*
 * Per-dialog state object and script-facing interface. Elements register radio groups and the root
 * with it while parsing, and they take shared bold and italic fonts from it. The lowercase methods
 * let script enable controls, close the dialog, and copy values into and out of controls. Each
 * does this by turning a script object into a dictionary keyed by property name and handing it to
 * the root element.
 */
using System;
using System.Collections.Generic;
using Microsoft.ClearScript;
using System.Windows.Forms;
using System.Drawing;
using Mirilix.Windows.JavaScript.ExecDialog;


namespace Mirilix.Windows.JavaScript.ExecDialog
{
    using Redline = Mirilix.Framework.Redline;

    public class JSDialog
    {
        private ScriptEngine _jsEngine;
        private DialogRootElement m_oRoot;
        /// <summary>
        /// Maps group ID to member radios in registration order. The empty string is the key for
        /// radios without a group.
        /// </summary>
        private Dictionary<string, List<DialogRadioElement>> m_oRadioGroups;
        private Font m_oFontBold;
        private Font m_oFontItalic;
        private Font m_oFontBoldItalic;



        #region Properties --------------------------------------------

        internal Font FontBold
        {
            get { return m_oFontBold; }
        }

        internal Font FontItalic
        {
            get { return m_oFontItalic; }
        }

        internal Font FontBoldItalic
        {
            get { return m_oFontBoldItalic; }
        }
        #endregion Properties --------------------------------------------



        #region Constructors --------------------------------------------

        internal JSDialog(ScriptEngine jsEngine)
        {
            _jsEngine = jsEngine;
            m_oRoot = null;
            m_oRadioGroups = new Dictionary<string, List<DialogRadioElement>>();
            Font oFont = null;
            // Fonts derive from the parent window's font when it is a Control, otherwise from a
            // fixed fallback font. The three variants are made once and shared by every element.
            if (Redline.Core != null && Redline.Core.ParentWindow is Control)
            {
                oFont = (Redline.Core.ParentWindow as Control).Font;
            }
            else
            {
                oFont = new Font("Microsoft Sans Serif", 7.8F, FontStyle.Regular);
            }
            m_oFontBold = new Font(oFont, FontStyle.Bold);
            m_oFontItalic = new Font(oFont, FontStyle.Italic);
            m_oFontBoldItalic = new Font(oFont, FontStyle.Italic | FontStyle.Bold);
        }
        #endregion Constructors --------------------------------------------



        #region Internal --------------------------------------------

        internal void AttachRoot(DialogRootElement pRoot)
        {
            m_oRoot = pRoot;
        }

        internal void AttachRadioButton(DialogRadioElement pRadio, string pGroupID)
        {
            List<DialogRadioElement> oLst;
            // The first registration of a group ID creates its list, and later radios with that ID
            // join it.
            if (!m_oRadioGroups.TryGetValue(pGroupID, out oLst))
            {
                oLst = new List<DialogRadioElement>();
                m_oRadioGroups.Add(pGroupID, oLst);
            }

            oLst.Add(pRadio);
        }

        internal bool TryGetRadioGroup(string pGroupID, out List<DialogRadioElement> pList)
        {
            return m_oRadioGroups.TryGetValue(pGroupID, out pList);
        }

        #endregion Internal --------------------------------------------



        #region JavaScript Object --------------------------------------------

        /// <summary>
        /// Every property value must be a bool. One non-bool value returns false before anything is
        /// applied, so a partial enable never happens.
        /// </summary>
        public bool enable(Microsoft.ClearScript.ScriptObject val)
        {
            Dictionary<string, bool> oEnables = new Dictionary<string, bool>();
            foreach (string sKey in val.PropertyNames)
            {
                object oVal = val[sKey];
                bool bVal;
                if (oVal is bool)
                {
                    bVal = (bool)oVal;
                }
                else
                {
                    return false;
                }
                oEnables.Add(sKey, bVal);
            }

            return m_oRoot.ProcessEnable(oEnables);
        }

        /// <summary>
        /// Returns true even when no root is attached, in which case the call does nothing.
        /// </summary>
        public bool end(string result)
        {
            if (m_oRoot != null)
            {
                m_oRoot.End(result);
            }
            return true;
        }

        public void load(object o)
        { 
            //Needs this function because the ClearScript requires it.
        }
        /// <summary>
        /// Property values are passed through unconverted. Type checks are left to the elements'
        /// Load methods, where a radio accepts only a bool and a static text only a string.
        /// </summary>
        public bool load(Microsoft.ClearScript.ScriptObject val)
        {
            Dictionary<string, object> oValues = new Dictionary<string, object>();
            foreach (string sKey in val.PropertyNames)
            {
                object oVal = val[sKey];
                oValues.Add(sKey, oVal);
            }

            return m_oRoot.ProcessLoad(oValues);
        }

        /// <summary>
        /// Returns null when ProcessStore fails. Otherwise it returns a new plain object created by
        /// evaluating an object literal in the script engine, so script receives a native object
        /// with one property per stored key.
        /// </summary>
        public Microsoft.ClearScript.ScriptObject store()
        {
            Dictionary<string, object> oValues = new Dictionary<string, object>();
            if (!m_oRoot.ProcessStore(oValues))
            {
                return null;
            }

            Microsoft.ClearScript.ScriptObject oOutput = _jsEngine.Evaluate("({})") as ScriptObject;

            foreach (KeyValuePair<string, object> kvp in oValues)
            {
                oOutput[kvp.Key] = kvp.Value;
            }
            return oOutput;
        }

        #endregion JavaScript Object --------------------------------------------
    }
}
