using System;
using System.Globalization;
using DradeZa.Util;

namespace DradeZa {
    //-----------------------------------------------------------------------------
    /// <summary>
    /// Typed getter and setter over the preference dictionary, for the newer
    /// preference properties that name the value type (Get&lt;bool&gt;, Set&lt;int&gt;...).
    /// Values are stored as strings in the same number format as the other setters.
    /// </summary>
    //-----------------------------------------------------------------------------
    public partial class APreferences {
        protected T Get<T>(string pKey, T pDefault) {
            string sValue;
            if (s_oDictionary == null || !s_oDictionary.TryGetValue(pKey, out sValue) || sValue == null) {
                return pDefault;
            }
            Type oType = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            try {
                if (oType == typeof(string)) {
                    return (T)(object)sValue;
                }
                if (oType.IsEnum) {
                    return (T)Enum.Parse(oType, sValue, true);
                }
                return (T)Convert.ChangeType(sValue, oType, PDFUtil.NFI ?? NumberFormatInfo.InvariantInfo);
            }
            catch (FormatException) {
                return pDefault;
            }
            catch (OverflowException) {
                return pDefault;
            }
            catch (ArgumentException) {
                return pDefault;
            }
            catch (InvalidCastException) {
                return pDefault;
            }
        }

        protected void Set<T>(string pKey, T pValue) {
            if (pValue == null) {
                s_oDictionary.Remove(pKey);
            }
            else {
                s_oDictionary[pKey] = Convert.ToString(pValue, PDFUtil.NFI ?? NumberFormatInfo.InvariantInfo);
            }
        }
    }
}
