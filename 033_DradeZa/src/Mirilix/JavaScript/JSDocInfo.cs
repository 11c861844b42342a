/*
 * Exposes a document's information entries to scripts as an "info" object whose properties are
 * defined lazily. JSNewResolve defines a property for any name a script touches, and JSEnumerate
 * defines one for each built-in entry not yet defined; both go through AddDelegates, which records
 * the name in m_KeysPresent. Each property's getter and setter put the name through TransformItem
 * and pass on to GetFileProperty or SetFileProperty. Those two convert between stored text and
 * script values: PDF dates become Date objects, "true"/"false" become booleans, numeric text
 * becomes numbers, and the reverse happens on write.
 */
namespace Mirilix.JavaScript
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using DradeZa;
    using DradeZa.PDFTypes.Core;
    using DradeZa.PDFTypes.Extended;
    using DradeZa.Util;
    using Utils;

    public class JSDocInfo : JSObject
    {
        private Document m_oDoc;
        /// <summary>
        /// Names already defined as properties on the script object, in the case the script used;
        /// JSEnumerate skips these so enumeration does not define a name again.
        /// </summary>
        private HashSet<string> m_KeysPresent;

        public JSDocInfo(Document pDoc)
        {
            m_oDoc = pDoc;
            m_KeysPresent = new HashSet<string>();
        }

        protected override string ClassName
        {
            get
            {
                return "info";
            }
        }
        protected override uint ClassFlags
        {
            get
            {
                return 4;
            }
        }

        /// <summary>
        /// Called when a script enumerates the object, as with for-in, so every built-in entry
        /// shows up even if no script has touched it yet. Always returns true.
        /// </summary>
        public override bool JSEnumerate(IntPtr cx, IntPtr obj)
        {
            Dictionary<string, string> oAllInfo = this.m_oDoc.DocumentInfo.GetBuiltAllInInfo();

            foreach (string sKey in oAllInfo.Keys)
            {
                if (!this.m_KeysPresent.Contains(sKey))
                {
                    this.AddDelegates(cx, obj, sKey);
                }
            }
            return true;
        }

        /// <summary>
        /// Defines a property for any name except __iterator__, so reading an absent entry such as
        /// info.foo gives an empty string rather than undefined. __iterator__ is left to the
        /// engine's stub resolver and never becomes an info entry.
        /// </summary>
        public override bool JSNewResolve(IntPtr cx, IntPtr obj, IntPtr id, uint flags, ref IntPtr vp)
        {
            IntPtr oNameValue = JavaScriptEngine.JS_ValueToString(cx, id);
            string sTemp = JavaScriptEngine.JS_GetStringBytes(oNameValue);
            string sName = sTemp;

            switch (sName)
            {
                case "__iterator__":
                    return JavaScriptEngine.JS_ResolveStub(cx, obj, id);
            }
            // Tells the engine that the property now lives on this object.
            vp = obj;

            // The name is defined in the case the script used, and TransformItem runs only later
            // in the accessors, so info.title and info.Title are separate properties backed by the
            // same entry.
            AddDelegates(cx, obj, sTemp);

            return true;
        }

        private void AddDelegates(IntPtr cx, IntPtr obj, string sPropertyName)
        {
            // Each delegate is kept in m_oDelegates because the engine holds only a native
            // function pointer, which does not stop the garbage collector from reclaiming a
            // delegate.
            JavaScriptEngine.JS_PropertyDelegate pGetPropertyDelegate = new JavaScriptEngine.JS_PropertyDelegate(JSGetProperty);
            m_oDelegates.Add(pGetPropertyDelegate);

            JavaScriptEngine.JS_PropertyDelegate pSetPropertyDelegate = new JavaScriptEngine.JS_PropertyDelegate(JSSetProperty);
            m_oDelegates.Add(pSetPropertyDelegate);

            // The length is the UTF-16 character count that the two-byte define call expects. No
            // value is stored on the property, so every read and write goes through the delegates.
            JavaScriptEngine.JS_DefineUCProperty(cx, obj, sPropertyName, (uint)sPropertyName.Length, IntPtr.Zero, pGetPropertyDelegate, pSetPropertyDelegate, (int)(JavaScriptEngine.JSPropertyFlags.JSPROP_ENUMERATE));

            if (!this.m_KeysPresent.Contains(sPropertyName))
            {
                this.m_KeysPresent.Add(sPropertyName);
            }
        }

        public bool GetFileProperty(IntPtr cx, string pKey, ref IntPtr vp)
        {
            string value = m_oDoc.DocumentInfo.GetInfo(pKey);
            //Let's return an empty string for empty or non-existent fields in PDFs
            if (value == null)
                value = "";
            // bIsBoolean stays true unless a Date was produced; while true, the value goes through
            // the boolean, number, string chain below.
            bool bIsBoolean = true;

            //is this a date time? need to convert any PDFDate back to the javascript Date format.
            if (value.StartsWith("D:"))
            {
                PDFDate date = new PDFDate(value);
                // Text that starts with D: but does not parse as a PDF date falls through and
                // comes back as a string.
                if (date.IsPDFDate)
                {
                    bIsBoolean = false;
                    // The parsed date is shifted to UTC with the machine's current time zone
                    // before the epoch offset is taken.
                    DateTime sDateTimeLocal = TimeZone.CurrentTimeZone.ToUniversalTime(date.DateTime);

                    //Convert the given date into the number of msec since midnight 1st january 1970.
                    //(DateTime time system)
                    TimeSpan oMillSeconds = sDateTimeLocal - new DateTime(1970, 1, 1);
                    // For example, 1970-01-02 00:00 UTC gives 86,400,000 milliseconds.
                    double dMillSeconds = oMillSeconds.TotalMilliseconds;
                    //Create new JS Date with msec set
                    //(Spidermonkey time system)
                    IntPtr pDate = JavaScriptEngine.JS_NewDateObjectMsec(cx, dMillSeconds);

                    vp = JavaScriptEngine.OBJECT_TO_JSVAL(pDate);
                }
            }
            if (bIsBoolean)
            {
                switch (value)
                {
                    // Only these exact lowercase spellings become booleans; "True" stays a string.
                    case "true":
                    case "false":
                        {
                            vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(value == "true");
                            break;
                        }
                    default:
                        {
                            double oNumber;
                            // Parsing uses PDFUtil.NFI, matching how SetFileProperty writes
                            // numbers, so the result does not depend on the machine's culture.
                            if (Double.TryParse(value, NumberStyles.Float, PDFUtil.NFI, out oNumber))
                            {
                                // Numeric text comes back as a number, so a Title of "123" reads
                                // as 123, not "123".
                                JavaScriptEngine.JS_NewNumberValue(cx, oNumber, ref vp);
                            }
                            else
                            {
                                // All remaining text becomes a copied script string, including the
                                // empty string used for a missing entry.
                                IntPtr pTemp = JavaScriptEngine.JS_NewUCStringCopyN(cx, value, Convert.ToUInt32(value.Length));
                                vp = JavaScriptEngine.STRING_TO_JSVAL(pTemp);
                            }
                            break;
                        }
                }
            }
            return true;
        }


        #region Pass thru documentinfo
        /// <summary>
        /// Getter shared by every property: canonicalizes the property's name and reads that entry.
        /// </summary>
        private bool JSGetProperty(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            IntPtr pNameValue = JavaScriptEngine.JS_ValueToString(cx, id);
            string sPropertyName = this.TransformItem(JavaScriptEngine.JS_GetStringBytes(pNameValue));
            return this.GetFileProperty(cx, sPropertyName, ref vp);
        }

        /// <summary>
        /// Stores a script value in entry pKey as text, in a form GetFileProperty turns back into
        /// the same type. Fails with NotAllowedError when the document's security flags forbid
        /// filling form fields.
        /// </summary>
        internal bool SetFileProperty(IntPtr cx, string pKey, ref IntPtr vp)
        {
            if (!this.m_oDoc.DocSecurityFlags.CanFillFormFields)
            {
                return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
            }

            IntPtr pStr = IntPtr.Zero;
            string sOutput = null;

            //is this a date time? need to convert strings back to the PDF date representation
            if (JavaScriptEngine.JSVAL_IS_OBJECT(vp))
            {
                IntPtr pTempObj = IntPtr.Zero;
                if (JavaScriptEngine.JS_ValueToObject(cx, vp, ref pTempObj))
                {
                    double dMillSeconds = JavaScriptEngine.JS_DateGetMsecSinceEpoch(cx, pTempObj);
                    TimeSpan oTimeSpan = TimeSpan.FromMilliseconds(dMillSeconds);
                    DateTime sDateTimeLocal = new DateTime(1970, 1, 1) + oTimeSpan;
                    // This reverses the getter: epoch milliseconds give a UTC time, which is
                    // shifted to local time before it is formatted as a PDF date.
                    DateTime sDateTimeUniversal = TimeZone.CurrentTimeZone.ToLocalTime(sDateTimeLocal);
                    PDFDate date = new PDFDate(sDateTimeUniversal);
                    sOutput = date.DateString.Value;
                }
            }
            else if (JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
            {
                bool bValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
                sOutput = bValue ? "true" : "false";
            }
            else if (JavaScriptEngine.JSVAL_IS_STRING(vp))
            {
                pStr = JavaScriptEngine.JS_ValueToString(cx, vp);
                sOutput = JavaScriptEngine.JS_GetStringBytes(pStr);
            }
            else if (JavaScriptEngine.JSVAL_IS_NUMBER(vp))
            {
                Double dNumber = 0;
                if (JavaScriptEngine.JS_ValueToNumber(cx, vp, ref dNumber))
                {
                    // Written with PDFUtil.NFI so GetFileProperty parses it back; 2.5 is stored as
                    // text and reads back as the number 2.5.
                    sOutput = dNumber.ToString(PDFUtil.NFI);
                }
            }

            // Values of other types, such as null or undefined, leave sOutput null and write
            // nothing. The refresh and rebuild flags below are still set.
            if (sOutput != null)
            {
                // The write is wrapped in a document transaction.
                this.m_oDoc.TransactionStart("*");
                this.m_oDoc.DocumentInfo.SetInfo(pKey, sOutput);
                this.m_oDoc.TransactionEnd();
            }

            this.m_oDoc.JavaScriptContext.RefreshDocument = true;
            this.m_oDoc.TransactionSetRebuildDoc();

            return true;
        }

        /// <summary>
        /// Setter shared by every property: canonicalizes the name and writes through
        /// SetFileProperty.
        /// </summary>
        private bool JSSetProperty(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            IntPtr pNameValue = JavaScriptEngine.JS_ValueToString(cx, id);
            string sPropertyName = this.TransformItem(JavaScriptEngine.JS_GetStringBytes(pNameValue));
            return this.SetFileProperty(cx, sPropertyName, ref vp);
        }

        /// <summary>
        /// Maps the nine standard entry names to their canonical spelling without regard to case,
        /// so info.AUTHOR reads Author. Any other name is returned unchanged, case included.
        /// </summary>
        private string TransformItem(string pKey)
        {
            switch (pKey.ToLower())
            {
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
                default:
                    return pKey;
            }
        }
        #endregion //Pass thru documentinfo
    }
}
