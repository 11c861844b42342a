using System;

namespace SelviDex
{
    /// <summary>
    /// Provides utilites to retrieve values from objects.
    /// </summary>
    public class ConversionUtilities
    {
        /// <summary>
        /// Gets specified Boolean property value from a specified object.
        /// 
        /// Can handle string, bool and int properties.
        /// 
        /// A False value is any of the following: "0" ("1" is True),
        /// "false", or a boolean value of false.
        /// 
        /// Returns false if pValueToConvert is not found.
        /// 
        /// </summary>
        /// <param name="pValueToConvert">Value to be converted to a boolean.</param>
        /// <returns>Boolean value associated with the specified object.</returns>
        public static bool GetBool(object pValueToConvert)
        {
            // These mirror the DataHash getters, but without try/catch, so bad strings and wrong
            // types throw to the caller.
            bool result = false;

            if (pValueToConvert == null)
                return false;

            if (pValueToConvert.GetType() == typeof(string))
            {
                string s = (string)pValueToConvert;
                switch (s.ToLower())
                {
                    case "0": result = false; break;
                    case "1": result = true; break;
                    case "false": result = false; break;
                    case "true": result = true; break;
                    // Any string other than "0", "1", "false" or "true" counts as true.
                    default:
                        result = true;
                        break;
                }
            }
            else if (pValueToConvert.GetType() == typeof(int))
            {
                result = ((int)pValueToConvert != 0 ? true : false);
            }
            else
            {
                // Types other than string, int and bool throw InvalidCastException.
                result = (bool)pValueToConvert;
            }

            return result;
        }

        /// <summary>
        /// Gets specified Integer property value.
        /// 
        /// Can handle string, bool and int properties.
        /// Returns a 0 if pKey is not found.
        /// 
        /// </summary>
        /// <param name="key">key to get</param>
        /// <returns>integer value associated with key</returns>
        public static int GetInt(object pValueToConvert)
        {
            int result = 0;

            if (pValueToConvert == null)
            {
                return 0;
            }
            else if (pValueToConvert.GetType() == typeof(string))
            {
                // Empty or non-numeric strings throw here, unlike DataHash.GetInt, which returns
                // 0.
                result = int.Parse((string)pValueToConvert);
            }
            else if (pValueToConvert.GetType() == typeof(bool))
            {
                result = ((bool)pValueToConvert != false ? 1 : 0);
            }
            else
            {
                result = (int)pValueToConvert;
            }

            return result;
        }

        /// <summary>
        /// Gets specified double property value.
        /// 
        /// Returns a 0.0 if pKey is not found.
        /// 
        /// </summary>
        /// <param name="key">key to get</param>
        /// <returns>double value associated with key</returns>
        public static double GetDouble(object pValueToConvert)
        {
            double result = 0.0;

            if (pValueToConvert == null)
            {
                return 0.0;
            }
            else if(pValueToConvert.GetType() == typeof(string))
            {
                // NFI is used so that strings written by GetString parse back to the same double.
                result = double.Parse((string)pValueToConvert, PushbuttonPub.NFI);
            }
            else if (pValueToConvert.GetType() == typeof(bool))
            {
                result = ((bool)pValueToConvert == false) ? 0.0 : 1.0;
            }
            else
            {
                // A boxed int throws here; only exact doubles unbox.
                result = (double)pValueToConvert;
            }
            return result;
        }

        /// <summary>
        /// Gets specified string property value.
        /// 
        /// Returns "" if pValueToConvert is not found.
        /// 
        /// </summary>
        /// <param name="pValueToConvert">key to get</param>
        /// <returns>string value associated with key</returns>
        public static string GetString(object pValueToConvert)
        {
            if (pValueToConvert == null)
            {
                return "";
            }
            else if (pValueToConvert.GetType() == typeof(bool))
            {
                if ((bool)pValueToConvert)
                {
                    return "1";
                }
                else
                {
                    return "0";
                }
            }
            else if (pValueToConvert.GetType() == typeof(double))
            {
                // Same format as DataHash.GetString, so both sides of a string comparison render
                // doubles alike.
                return ((double)pValueToConvert).ToString(PushbuttonPub.NFI);
            }
            else
            {
                return pValueToConvert.ToString();
            }
        }
    }
}
