/*
 * Exposes one optional content group of a document to scripts: its name, intents, default state
 * and lock flag. Every setter except state first requires the document's CanEdit flag. It then
 * changes the group between TransactionStart and TransactionEnd and flags the document for
 * rebuild, and name and locked also ask the script context to refresh the document. The constants
 * object gives scripts the intent names and state values these members use.
 */
using System.Collections.Generic;

using Mirilix.JavaScript;
using DradeZa.OptionalContent;
using Microsoft.ClearScript;

namespace DradeZa.JavaScript
{
    /// <summary>
    /// Provides a script interface to an optional content group object.
    /// </summary>
    public class JSOCG
    {
        private JSDoc _jsDoc;
        private Document m_oDoc;
        private DradeZa.OptionalContent.OCGroup m_oOCGroup;

        public JSOCG(JSDoc pDoc, OCGroup pGroup)
        {
            _jsDoc = pDoc;
            m_oDoc = pDoc.Document;
            m_oOCGroup = pGroup;

            // This is built per instance: constants.intents maps design and view to the strings
            // setIntent accepts, and constants.states maps on and off to the booleans initState
            // uses.
            constants = _jsDoc.CreateEmptyObject();
            ScriptObject oCGIntents = _jsDoc.CreateEmptyObject();
            constants["intents"] = oCGIntents;
            oCGIntents["design"] = "Design";
            oCGIntents["view"] = "View";
            ScriptObject oCGStates = _jsDoc.CreateEmptyObject();
            constants["states"] = oCGStates;
            oCGStates["on"] = true;
            oCGStates["off"] = false;
        }

        public ScriptObject constants
        {
            get; private set;
        }

        public ScriptObject getIntent()
        {
            // Each intent flag set on the group adds its name, so a group with both gives
            // ["Design", "View"] and one with neither gives an empty array.
            List<string> oIntents = new List<string>();
            if ((m_oOCGroup.Intent & OCIntentEnum.Design) == OCIntentEnum.Design)
            {
                oIntents.Add("Design");
            }
            if ((m_oOCGroup.Intent & OCIntentEnum.View) == OCIntentEnum.View)
            {
                oIntents.Add("View");
            }
            return _jsDoc.CreateArrayWrapper(oIntents);
        }

        public void setIntent(ScriptObject jsval)
        {
            if (!m_oDoc.DocSecurityFlags.CanEdit)
            {
                throw new JSError(JSErrorEnum.notPrivileged);
            }

            // After the permission check, a null argument is a no-op that leaves the intent
            // unchanged.
            if (jsval == null)
            {
                return;
            }

            IList<object> values = jsval as IList<object>;
            if (!(jsval is IList<object>))
            {
                throw new JSError(JSErrorEnum.invalidArgument);
            }

            OCIntentEnum newVal = OCIntentEnum.None;
            // The intent is built from scratch and replaces the old one: unknown strings are
            // ignored, non-strings throw, and an empty list sets it to None.
            foreach (object item in values)
            {
                string s = item as string;
                if (s == null)
                {
                    throw new JSError(JSErrorEnum.invalidArgument);
                }
                switch (s)
                {
                    case "View":
                        newVal |= OCIntentEnum.View;
                        break;
                    case "Design":
                        newVal |= OCIntentEnum.Design;
                        break;
                }
            }
            // Edit and Rebuild bracket the change to the group, and the whole change sits inside
            // one transaction before the document is flagged for rebuild.
            m_oDoc.TransactionStart("*");
            m_oOCGroup.Edit();
            m_oOCGroup.Intent = newVal;
            m_oOCGroup.Rebuild();
            m_oDoc.TransactionEnd();
            m_oDoc.TransactionSetRebuildDoc();
        }

        public bool initState
        {
            get
            {
                // Any default state other than OFF reads as true.
                return m_oOCGroup.OCProperties.ActiveConfiguration.GetDefaultState(m_oOCGroup) != OCStateEnum.OFF;
            }
            set
            {
                if (!m_oDoc.DocSecurityFlags.CanEdit)
                {
                    throw new JSError(JSErrorEnum.notPrivileged);
                }

                m_oDoc.TransactionStart("*");
                m_oOCGroup.OCProperties.ActiveConfiguration.SetDefaultState(m_oOCGroup, value ? OCStateEnum.ON : OCStateEnum.OFF);
                m_oOCGroup.OCProperties.Rebuild();
                m_oDoc.TransactionEnd();
                m_oDoc.TransactionSetRebuildDoc();
            }
        }

        public bool locked
        {
            get
            {
                return m_oOCGroup.Locked;
            }
            set
            {
                if (!m_oDoc.DocSecurityFlags.CanEdit)
                {
                    throw new JSError(JSErrorEnum.notPrivileged);
                }

                m_oDoc.TransactionStart("*");
                // The lock is recorded both in the active configuration and on the group itself.
                m_oOCGroup.OCProperties.ActiveConfiguration.SetLocked(m_oOCGroup, value);
                m_oOCGroup.SetLockedState(value);
                m_oOCGroup.OCProperties.Rebuild();
                m_oDoc.TransactionEnd();
                m_oDoc.TransactionSetRebuildDoc();
                m_oDoc.JavaScriptContext.RefreshDocument = true;
            }
        }

        public string name
        {
            get
            {
                return m_oOCGroup.Name;
            }
            set
            {
                if (!m_oDoc.DocSecurityFlags.CanEdit)
                {
                    throw new JSError(JSErrorEnum.notPrivileged);
                }

                m_oDoc.TransactionStart("*");
                m_oOCGroup.Edit();
                m_oOCGroup.Name = value;
                m_oOCGroup.Rebuild();
                m_oDoc.TransactionEnd();
                m_oDoc.TransactionSetRebuildDoc();
                m_oDoc.JavaScriptContext.RefreshDocument = true;
            }
        }
        //Deprecated.  Use initState instead
        public bool state
        {
            get
            {
                // This reports the group's current on state, not the default state that initState
                // uses.
                return m_oOCGroup.On;
            }
            set
            {
                // Unlike the other setters, this one checks no edit flag and opens no transaction;
                // it switches the group and raises an optional-content change with a full refresh.
                m_oOCGroup.SetOnState(value);
                m_oDoc.Documents.DoOptionalContentChanged(m_oDoc, OCChangedModeEnum.FullRefresh);
            }
        }
    }
}
