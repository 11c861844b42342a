/*
 * Exposes a PDF document's information entries to a JavaScript engine as an object whose
 * properties are created lazily, either when a script looks a name up or when it enumerates the
 * object. Every property is bound to the same getter and setter pair. The getter turns the stored
 * text into a JS date, boolean, number or string. The setter turns a JS value back into text and
 * writes it into the document between a transaction start and end. Both first map any casing of
 * the standard info names to their capitalised form, so "title" and "Title" reach the same entry.
 */
namespace DradeZa.JavaScript
{
    using System;
    using System.Collections.Generic;

    using Mirilix.JavaScript;

    using DradeZa.PDFTypes;
    using DradeZa.PDFTypes.Extended;
    using DradeZa.PDFSecurity;
    using DradeZa.UndoTypes;
    using DradeZa.Util;

    #region Document Info

    public class JSDocInfo : JSObject
    {
        Document m_oDoc;

        /// <summary>
        /// Names already defined on the JS object; enumeration consults it so that properties
        /// created earlier by resolution are not defined a second time.
        /// </summary>
        HashSet<string> m_oDefinedProps;

        #region JSDocInfo Initialization

        public JSDocInfo(Document pDoc)
        {
            m_oDoc = pDoc;
            m_oDefinedProps = new HashSet<string>();
        }

        #endregion

        #region Overrides

        protected override string ClassName
        {
            get { return "info"; }
        }

        protected override uint ClassFlags
        {
            get { return JavaScriptEngine.JSCLASS_NEW_RESOLVE; }
        } 

        /// <summary>
        /// Defines a property for each key that GetBuiltAllInInfo reports and that is not yet in
        /// m_oDefinedProps.
        /// </summary>
        public override bool JSEnumerate(IntPtr cx, IntPtr obj)
        {
            foreach(var key in m_oDoc.DocumentInfo.GetBuiltAllInInfo().Keys)
            {
                if (!m_oDefinedProps.Contains(key))
                {
                    DefineProperty(cx, m_oPointer, key);
                }
            }

            return true;
        }

        /// <summary>
        /// Any looked-up name becomes a property, whether or not the document holds it; reading an
        /// absent key yields "" because the getter swaps null for an empty string and "" fails
        /// number parsing.
        /// </summary>
        public override bool JSNewResolve(IntPtr cx, IntPtr obj, IntPtr id, uint flags, ref IntPtr vp)
        {
            string lookAt = JavaScriptEngine.ReadJSIdAsString(cx, id, true);

            // These two names go to the engine's default stub instead of becoming info properties.
            if (lookAt == "__iterator__" || lookAt == "toSource" )
                return JavaScriptEngine.JS_ResolveStub(cx, obj, id);

            DefineProperty(cx, m_oPointer, lookAt);

            // Hands back the wrapper's own object as the one now holding the property.
            vp = m_oPointer;
            return true;
        }

        /// <summary>
        /// Binds the key to the shared getter and setter, then records it for JSEnumerate.
        /// </summary>
        private void DefineProperty(IntPtr cx, IntPtr obj, string pKey)
        {
            DefineProperty(cx, pKey,
                new JavaScriptEngine.JS_PropertyDelegate(GenericGetProperty),
                new JavaScriptEngine.JS_PropertyDelegate(GenericSetProperty),
                0x01);

            // Keep track of what has been defined
            if (!m_oDefinedProps.Contains(pKey))
                m_oDefinedProps.Add(pKey);
        }

        public bool GetFileProperty(IntPtr cx, string pKey, ref IntPtr vp)
        {

            string val = m_oDoc.DocumentInfo.GetInfo(pKey);
            
            if (val == null)
            {
                val = "";
            }

            bool needsString = true;
            // Text starting with "D:" is tried as a PDF date; if it does not parse as one, it
            // falls through to the boolean, number and string handling below.
            if (val.StartsWith("D:"))
            {
                PDFDate date = new PDFDate(val);
                if (date.IsPDFDate)
                {
                    needsString = false;
                    // Milliseconds since the Unix epoch in UTC, the form a JS Date takes; a time
                    // one second after the epoch gives 1000.
                    TimeSpan ts = date.DateTime.ToUniversalTime() - new DateTime(1970, 1, 1);

                    double msDate = ts.TotalMilliseconds;

                    IntPtr obj = JavaScriptEngine.JS_NewDateObjectMsec(cx, msDate);
                    JavaScriptEngine.SetObjectRVal(cx, obj, ref vp);

                }                
            }

            if (needsString)
            {
                // The match is case-sensitive, so "True" comes back as a string.
                if (val == "true" || val == "false")
                {
                    JavaScriptEngine.SetBoolRVal(cx, val == "true", ref vp);
                }
                else
                {
                    double value;
                    // Text that parses as a float with PDFUtil.NFI is returned as a number, so
                    // "1.5" gives 1.5 while "1.5x" stays a string.
                    if (Double.TryParse(val, System.Globalization.NumberStyles.Float, PDFUtil.NFI, out value))
                        JavaScriptEngine.JS_NewNumberValue(cx, value, ref vp);
                    else
                        JavaScriptEngine.SetStringRVal(cx, val, ref vp);
                }
                    
            }
            return true;
        }

        private bool GenericGetProperty(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            string key = JavaScriptEngine.ReadJSIdAsString(cx, id, false);

            key = CorrectKey(key);

            return GetFileProperty(cx, key, ref vp);
        }

        internal bool SetFileProperty(IntPtr cx, string pKey, ref IntPtr vp)
        {
            // The write is refused with a script error unless the document's security flags allow
            // filling form fields.
            if (!m_oDoc.DocSecurityFlags.CanFillFormFields)
                return JSObject.ThrowError(cx, JSErrorEnum.NotAllowedError);

            IntPtr jsString = IntPtr.Zero;
            string value = null;

            // An object is read as a JS Date: its epoch milliseconds are added to 1970-01-01,
            // converted to local time and stored as a PDF date string, the form the getter turns
            // back into a Date.
            if (JavaScriptEngine.JSVAL_IS_OBJECT(vp))
            {
                IntPtr jsDate = IntPtr.Zero;
                if (JavaScriptEngine.JS_ValueToObject(cx, JavaScriptEngine.CreateJSValue(vp), ref jsDate) == true)
                {
                    TimeSpan ts = TimeSpan.FromMilliseconds(JavaScriptEngine.JS_DateGetMsecSinceEpoch(cx, jsDate));
                    DateTime dT = new DateTime(1970, 1, 1) + ts;

                    PDFDate PDFDate = new PDFDate(dT.ToLocalTime());
                    value = PDFDate.DateString.Value;
                }

            }
            else if (JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
            {
                value = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp) ? "true" : "false";
            }
            else if (JavaScriptEngine.JSVAL_IS_STRING(vp))
            {
                jsString = JavaScriptEngine.JS_ValueToString(cx, vp);
                value = JavaScriptEngine.JS_GetStringBytes(cx, jsString);
            }
            else if (JavaScriptEngine.JSVAL_IS_NUMBER(vp))
            {
                Double num = 0;

                if (JavaScriptEngine.JS_ValueToNumber(cx, vp, ref num) == true)
                {
                    // Formatted with the same PDFUtil.NFI used by the getter's TryParse, so a
                    // stored number reads back as a number.
                    value = num.ToString(PDFUtil.NFI);
                }
            }

            // For values of other types, such as null or undefined, value stays null and nothing
            // is written, yet the refresh and rebuild flags below are still set.
            if (value != null)
            {
                m_oDoc.TransactionStart("*");
                m_oDoc.DocumentInfo.SetInfo(pKey, value);
                m_oDoc.TransactionEnd();
            }
            
            m_oDoc.JavaScriptContext.RefreshDocument = true;
            m_oDoc.TransactionSetRebuildDoc();
            return true;
        }

        private bool GenericSetProperty(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            string jsKey = JavaScriptEngine.ReadJSIdAsString(cx, id, false);

            jsKey = CorrectKey(jsKey);

            return SetFileProperty(cx, jsKey, ref vp);
        }

        /// <summary>
        /// Matches the nine standard info names regardless of case and returns their canonical
        /// spelling, so "MODDATE" becomes "ModDate"; any other key is returned unchanged and stays
        /// case-sensitive.
        /// </summary>
        private string CorrectKey(string pKey)
        {
             switch (pKey.ToLowerInvariant())
            {
                default:
                    return pKey;
                case "title":
                    return "Title";
                case "author":
                    return "Author";
                case "subject":
                    return "Subject";
                case "keywords":
                    return "Keywords";
                case "creator":
                    return "Creator";
                case "producer":
                    return "Producer";
                case "creationdate":
                    return "CreationDate";
                case "moddate":
                    return "ModDate";
                case "trapped":
                    return "Trapped";
            }
        }

        #endregion
    }

    #endregion
}
