using System;
using System.Collections.Immutable;
using System.Globalization;
using Mirilix.JavaScript;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Microsoft.ClearScript;

namespace DradeZa.JavaScript
{
    /// <summary>
    /// Exposes the document information dictionary to JavaScript.
    /// </summary>
    public class JSDocInfo
    {
        #region Data member(s)

        /// <summary>
        /// The document whose information dictionary is read and written, and whose JavaScript
        /// context supplies the script array wrapper and the warning channel.
        /// </summary>
        private readonly Document m_oDoc;

        #endregion Data member(s)

        #region Property/ies

        public ScriptObject Proxy { get; set; }

        #endregion Property/ies

        #region Constructor(s)

        public JSDocInfo(Document pDoc)
        {
            m_oDoc = pDoc;
        }

        #endregion Constructor(s)

        #region Method(s)

        public ScriptObject GetKeys()
        {
            // The key list comes from GetBuiltAllInInfo and is handed to script as a script-side
            // array rather than as a .NET collection.
            return m_oDoc.JavaScriptContext.CreateArrayWrapper(m_oDoc.DocumentInfo.GetBuiltAllInInfo().Keys).ScriptObject;
        }

        /// <summary>
        /// only used by JavaScript
        /// returns ISO 32000-1:2008 8.3.2.2 date as a date
        /// or value as string
        /// </summary>
        public object GetFileProperty(string pKey)
        {
            var sVal = m_oDoc.DocumentInfo.GetInfo(pKey);
            // A missing entry becomes "", which is not a date, a flag or a number, so script gets
            // back an empty string instead of null.
            sVal = sVal ?? ""; // return string if there's no value
            // A value starting with "D:" that PDFDate cannot parse is returned as the raw string
            // and is never tried as a number.
            if (sVal.StartsWith("D:"))
            {
                var oDate = new PDFDate(sVal);
                if (oDate.IsPDFDate)
                {
                    // Dates go to script in UTC. SetFileProperty converts back to local time
                    // before storing, so a read followed by a write keeps the same instant.
                    return oDate.DateTime.ToUniversalTime();
                }
            }
            else if (sVal == "true" || sVal == "false")
            {
                // true/false are stored as strings in the document info
                return sVal == "true";
            }
            else
            {
                // Parsing uses PDFUtil.NFI rather than the current culture, so "1.5" reads as 1.5
                // whatever the machine's locale is.
                if (double.TryParse(sVal, NumberStyles.Float, PDFUtil.NFI, out var dValue))
                {
                    return dValue;
                }
            }
            return sVal;
        }

        /// <summary>
        /// only used by JavaScript
        /// sets ISO 32000-1:2008 8.3.2.2 value with date value, and converts number/other
        /// things into string to then set to document info.
        /// NOTE: XMP metadata will NOT update
        /// </summary>
        public void SetFileProperty(string pKey, object value)
        {
            // Throw exception if we do not have permission to set the file
            // properties.
            if (!m_oDoc.DocSecurityFlags.CanFillFormFields)
            {
                // The permission check runs before any type check, so even a null or unsupported
                // value throws when form filling is not allowed.
                throw new JSError(JSErrorEnum.NoPermission);
            }

            string sVal = null;

            if (value is DateTime)
            {
                // The DateTime is taken to local time before PDFDate formats it, which mirrors the
                // UTC conversion in GetFileProperty.
                var oDate = new PDFDate(((DateTime)value).ToLocalTime());
                sVal = oDate.DateString.Value;
            }
            else if (value is bool) // it is bool, so change it to a 'true'/'false' in PDF
            {
                sVal = (bool)value ? "true" : "false";
            }
            else if (value is string)
            {
                sVal = (String)value;
            }
            else if ((value is Double) || (value is long) || (value is int) || (value is float))
            {
                // Every numeric type goes through double, so an int 3 is stored as "3". A long
                // beyond 2^53 loses precision.
                sVal = Convert.ToDouble(value).ToString(PDFUtil.NFI);
            }

            if (sVal != null)
            {
                // The single SetInfo call is wrapped in its own transaction, which is named "*".
                m_oDoc.TransactionStart("*");
                m_oDoc.DocumentInfo.SetInfo(pKey, sVal);
                m_oDoc.TransactionEnd();
            }
            else
            {
                // A null or unsupported type such as decimal only produces a warning. Nothing is
                // thrown and nothing is stored.
                var sTypeError = (value == null) ? "cannot set to null" : "unexpected value type";
                m_oDoc.JavaScriptContext.JSDoc.Warn("Error setting " + pKey + " - " + sTypeError);
            }

            // The refresh and rebuild flags are set even when the value was rejected and nothing
            // changed.
            m_oDoc.JavaScriptContext.RefreshDocument = true;
            m_oDoc.TransactionSetRebuildDoc();
        }

        #endregion Method(s)
    } // class JSDocInfo
} //namespace DradeZa
