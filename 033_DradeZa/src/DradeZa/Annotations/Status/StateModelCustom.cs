/*
 * Holds a caller-defined state model as fields fixed at construction. The AStateModel members
 * return those fields unchanged, and states are translated through a supplied name-to-text map.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using DradeZa.PDFTypes;

namespace DradeZa.Annotations.Status
{
    public class StateModelCustom : AStateModel, ICloneable
    {
        String m_Key;
        String m_UIText;
        String[] m_States;
        Dictionary<String, String> m_StateUIText;
        String m_DefaultState;

        /// <summary>
        /// References are stored as given, with no copying or checks, so the caller's array and
        /// dictionary stay shared with this instance.
        /// </summary>
        internal StateModelCustom(String pKey, String pUIText, String[] pStates, 
            Dictionary<String, String> pStateUIText, String pDefaultState)
        {
            this.m_Key = pKey;
            this.m_UIText = pUIText;
            this.m_States = pStates;
            this.m_StateUIText = pStateUIText;
            this.m_DefaultState = pDefaultState;
        }

        public override string Key
        {
            get
            {
                return this.m_Key;
            }
        }

        public override string UIText
        {
            get
            {
                return this.m_UIText;
            }
        }

        public override string[] States
        {
            get
            {
                return this.m_States;
            }
        }

        public override string LookupUIText(string pState)
        {
            // Checked first because Dictionary.TryGetValue throws on a null key. Null gives an
            // empty string, unlike the built-in model, which returns null.
            if (pState == null)
            {
                return String.Empty;
            }
            string tmpReturn;
            if (this.m_StateUIText.TryGetValue(pState, out tmpReturn))
            {
                return tmpReturn;
            }
            else
            {
                // A state that has no entry in the map is shown by its own name.
                return pState;
            }
        }

        public override string DefaultState
        {
            get
            {
                return this.m_DefaultState;
            }
        }

        // Clone ==================================================
        // copying: does not need to do deep copies of strings, 
        // because they are immutable, and may be safely shared
        // between copies without any problems.
        public Object Clone()
        {
            // The states array and text dictionary are passed by reference too, so the clone
            // shares them with the original and an edit to either shows in both.
            return new StateModelCustom(m_Key, m_UIText, m_States, m_StateUIText, m_DefaultState);
        }

    }
}
