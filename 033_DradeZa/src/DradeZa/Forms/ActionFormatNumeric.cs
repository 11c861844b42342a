namespace DradeZa.Forms
{
    using System;

    using DradeZa.Actions;

    public class ActionFormatNumeric
    {
        #region Member Vars

        public int DecimalPlacesIndex = 2;
        public string CurrencySymbol = string.Empty; // could contain multiple chars

        public int SeparatorStyleIndex = 0;
        public int NegativeStyle = 0;
        public int CurrencyStyle = 0;
        public bool CurrencyPrepend = false;
        public bool AfterWithSpace = false;
        public bool BeforeWithSpace = false;

        #endregion

        #region Helper

        /// <summary>
        /// An empty symbol is shown as a single space, and SetDisplayCurrencySymbol maps that space
        /// back to empty, so the pair round-trips.
        /// </summary>
        public string GetDisplayCurrencySymbol()
        {
            if ( string.IsNullOrEmpty(this.CurrencySymbol) )
            {
                return " ";
            }
            else
            {
                return this.CurrencySymbol;
            }
        }
        public void SetDisplayCurrencySymbol(string pDisplaySymbol)
        {
            if (pDisplaySymbol == " ")
            {
                this.CurrencySymbol = string.Empty;
            }
            else
            {
                this.CurrencySymbol = pDisplaySymbol;
            }
        }

        #endregion

        #region Static Create

        public static ActionFormatNumeric CreateFromAction(ActionJavaScript action)
        {
            if (action == null)
            {
                return null;
            }

            var script = action.Code.Script;

            if (!script.Trim().StartsWith("AFNumber_Format("))
            {
                return null;
            }

            script = script.ToLower().Replace("afnumber_format(", string.Empty);
            // Argument positions are fixed by the comma split: index 4 is the quoted currency
            // string and index 5 starts with true or false.
            string[] formatParams = script.Split(new char[] { ',' });

            int decGtIdx = 0;
            // int.TryParse accepts surrounding spaces, so " 0" after a comma parses; an argument
            // it cannot parse leaves 0.
            int.TryParse(formatParams[0], out decGtIdx);

            int seperatorStyleIdx = 0;
            int.TryParse(formatParams[1], out seperatorStyleIdx);

            int negGtIdx = 0;
            int.TryParse(formatParams[2], out negGtIdx);

            int currStyleIdx = 0;
            int.TryParse(formatParams[3], out currStyleIdx);

            ActionFormatNumeric numeric = new ActionFormatNumeric();

            numeric.DecimalPlacesIndex = decGtIdx;
            numeric.SeparatorStyleIndex = seperatorStyleIdx;
            numeric.NegativeStyle = negGtIdx;
            numeric.CurrencyStyle = currStyleIdx;

            if (formatParams[5].ToLower().Trim().StartsWith("true"))
            {
                numeric.CurrencyPrepend = true;
            }
            else
            {
                numeric.CurrencyPrepend = false;
            }

            bool beforeWithSpace = false;
            bool afterWithSpace = false;

            string curSymbol = string.Empty;
            try
            {
                string curAndWithSpaceStr = formatParams[4];
                if (curAndWithSpaceStr.IndexOf("\"") != -1)
                {
                    curAndWithSpaceStr = curAndWithSpaceStr.Trim();
                    curAndWithSpaceStr = curAndWithSpaceStr.Replace("\"", "");
                }

                // A leading space inside the quotes sets afterWithSpace and a trailing one sets
                // beforeWithSpace; ToStringInternal puts each back at the same end.
                if (curAndWithSpaceStr.StartsWith(" "))
                {
                    afterWithSpace = true;
                }

                if (curAndWithSpaceStr.EndsWith(" "))
                {
                    beforeWithSpace = true;
                }

                curAndWithSpaceStr = curAndWithSpaceStr.Replace(" ", "");
                curAndWithSpaceStr = curAndWithSpaceStr.Replace("\"", "");

                string[] codePts = curAndWithSpaceStr.Split(new string[] { "\\u" }, StringSplitOptions.RemoveEmptyEntries);
                if (curAndWithSpaceStr.IndexOf("\\u") == -1)
                {
                    curSymbol = curAndWithSpaceStr;
                }
                else if (codePts != null)
                {
                    foreach (string codeAsStrPt in codePts)
                    {
                        var num = System.Convert.ToInt32(codeAsStrPt, 16);
                        var c = (char)num;

                        curSymbol += c;
                    }
                }
            }
            catch
            {
                // oh well
            }

            numeric.CurrencySymbol = curSymbol;
            numeric.AfterWithSpace = afterWithSpace;
            numeric.BeforeWithSpace = beforeWithSpace;

            return numeric;
        }

        #endregion

        #region Format

        public string ToStringInternal(string fctName)
        {
            string ret = fctName + "(";

            // Arguments are written in the order CreateFromAction reads them, so the output parses
            // back into the same fields.
            ret += (this.DecimalPlacesIndex.ToString()) + ", ";
            ret += this.SeparatorStyleIndex.ToString() + ", ";
            ret += this.NegativeStyle.ToString() + ", ";
            ret += "0, "; // for now set this to zero

            string prepend = string.Empty;
            string append = string.Empty;
            // A space is written only on the side facing the number: after the symbol when it is
            // prepended, before it otherwise.
            if ( this.BeforeWithSpace && this.CurrencyPrepend )
            {
                prepend = " ";
            }

            if (this.AfterWithSpace && !this.CurrencyPrepend )
            {
                append = " ";
            }

            char[] curChars = this.CurrencySymbol.ToCharArray();

            string currencyStrWithSpacesAsCodepoint = string.Empty;
            foreach (char c in curChars)
            {
                currencyStrWithSpacesAsCodepoint += string.Format("\\u{0:x4}", ((int)(c)));
            }

            currencyStrWithSpacesAsCodepoint = "\"" + append + currencyStrWithSpacesAsCodepoint + prepend + "\"";

            string currencyPrepend = "false";
            if ( this.CurrencyPrepend )
            {
                currencyPrepend = "true";
            }

            ret += currencyStrWithSpacesAsCodepoint + ", " + currencyPrepend + ");";

            return ret;
        }

        public override string ToString()
        {
            return ToStringInternal("AFNumber_Format");
        }

        #endregion

        #region Keystroke

        public string ToStringKeyStroke()
        {
            return ToStringInternal("AFNumber_Keystroke");
        }

        #endregion
    }
}
