/*
 * A DomainUpDown that keeps a length in points and shows it in the chosen display unit, with two
 * decimals and a unit suffix. UpdateText parses what the user typed. It splits any trailing unit
 * letters from the number, converts the number to points and rewrites Text in the display unit.
 * The up and down buttons first reparse the text, then step by 0.1 of the display unit converted
 * to points, then reformat. m_dInternalValue is the single shared value that every conversion
 * reads or writes.
 */
namespace Mirilix.Tab
{

    public class UnitHandlingUpDown : System.Windows.Forms.DomainUpDown
    {
        public enum UnitHandlingEnum { Inches = 0, Picas = 1, Points = 2, MM = 3, CM = 4 };
        public const string DOUBLE_FORMAT = "0.00";
        /// <summary>
        /// Factors that turn one unit into points, at 72 points per inch and 12 points per pica.
        /// </summary>
        private const double INCH_TO_POINT = 72;
        private const double CM_TO_POINT = 28.346456692913385;
        private const double MM_TO_POINT = 2.834645669291339;
        private const double PICA_TO_POINT = 12;
        /// <summary>
        /// Reverse factors from points to each unit, the reciprocals of the factors above, e.g.
        /// 1/72 for inches.
        /// </summary>
        private const double POINT_TO_INCH = 0.013888888888888888;
        private const double POINT_TO_CM = 0.035277777777777776;
        private const double POINT_TO_MM = 0.35277777777777775;
        private const double POINT_TO_PICA = 0.08333333333333333;
        private const double POINT_TO_POINT = 1;
        private const string INCH_TEXT = "\"";
        private const string CM_TEXT = " cm";
        private const string MM_TEXT = " mm";
        private const string PICA_TEXT = " pi";
        private const string POINT_TEXT = " pt";

        /// <summary>
        /// The current length in points, whatever unit is shown.
        /// </summary>
        private double m_dInternalValue = 0.0;
        /// <summary>
        /// The unit used for display, for steps and for typed numbers that have no suffix.
        /// </summary>
        private UnitHandlingEnum m_eUnit = UnitHandlingEnum.Inches;

        #region Constructor
        public UnitHandlingUpDown()
        {
        }
        #endregion

        public override void UpButton()
        {
            // Reparsing first makes a typed but unconfirmed edit the base for the step. If parsing
            // fails, the old value stays. Example in inches: "1.00\"" becomes 72 pt, plus 7.2 pt
            // gives 79.2 pt, shown as "1.10\"".
            UpdateText();
            m_dInternalValue += IncrementValue(0.1);
            Text = ConvertedNumber();
        }

        public override void DownButton()
        {
            UpdateText();
            m_dInternalValue -= IncrementValue(0.1);
            Text = ConvertedNumber();
        }

        public bool UpdateText()
        {
            //
            // parse the number from the input
            //
            try
            {
                string strNumber = Text.Trim();
                string strOptions = "";
                int nSetIt = -1;
                double powNumber;

                // Scans from the end for the last digit, so everything after it counts as the unit
                // suffix.
                for (int i = strNumber.Length - 1; i >= 0; i--)
                {
                    // A character between '/' and ':' is one of '0' to '9'.
                    if (strNumber[i] > '/' && strNumber[i] < ':')
                    {
                        nSetIt = i;
                        break;
                    }
                }

                // Text with no digit at all returns false and leaves both Text and the value
                // unchanged.
                if (nSetIt == -1)
                {
                    return false;
                }


                // Example: for "2.5 cm" the last digit is at index 2, so the options are "CM" and
                // the number is "2.5".
                strOptions = strNumber.Substring(nSetIt + 1, strNumber.Length - 1 - nSetIt).ToUpper().Trim();
                strNumber = strNumber.Substring(0, nSetIt + 1).Trim();


                // Parses with the current culture. Text that is not a number, such as "abc12",
                // throws and is caught below, returning false.
                powNumber = double.Parse(strNumber);

                switch (strOptions)
                {
                    case "\"":
                    case "IN":
                    case "INCH":
                    case "INCHES":
                        m_dInternalValue = powNumber * INCH_TO_POINT;
                        break;
                    case "CM":
                        m_dInternalValue = powNumber * CM_TO_POINT;
                        break;
                    case "MM":
                        m_dInternalValue = powNumber * MM_TO_POINT;
                        break;
                    case "PT":
                    case "POINTS":
                    case "POINT":
                        m_dInternalValue = powNumber * POINT_TO_POINT;
                        break;
                    case "PI":
                    case "PICA":
                    case "PICAS":
                        m_dInternalValue = powNumber * PICA_TO_POINT;
                        break;
                    // A missing or unrecognised suffix means the number is read in the current
                    // display unit.
                    default:
                        switch(m_eUnit)
                        {
                            case UnitHandlingEnum.Inches:
                                m_dInternalValue = powNumber * INCH_TO_POINT;
                                break;
                            case UnitHandlingEnum.CM:
                                m_dInternalValue = powNumber * CM_TO_POINT;
                                break;
                            case UnitHandlingEnum.MM:
                                m_dInternalValue = powNumber * MM_TO_POINT;
                                break;
                            case UnitHandlingEnum.Points:
                                m_dInternalValue = powNumber * POINT_TO_POINT;
                                break;
                            case UnitHandlingEnum.Picas:
                                m_dInternalValue = powNumber * PICA_TO_POINT;
                                break;
                        
                        }
                
                        break;
                }
                // Converts the text to the display unit. "2.5 cm" with Unit set to Inches gives
                // 70.87 pt, which shows as "0.98\"".
                Text = ConvertedNumber();
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }

        public double InternalValue
        {
            get { return m_dInternalValue; }
            // Setting the value also rewrites Text in the display unit.
            set { m_dInternalValue = value; Text = ConvertedNumber(); }
        }

        public UnitHandlingEnum Unit
        {
            get { return m_eUnit; }
            // Changing the unit leaves Text as it is until the next call that reformats it.
            set { m_eUnit = value; }
        }


        private string ConvertedNumber()
        {
            string strReturn = "";
            double dVal = 0.0;
            switch (m_eUnit)
            {
                case UnitHandlingEnum.Inches:
                    dVal = m_dInternalValue * POINT_TO_INCH;
                    break;
                case UnitHandlingEnum.CM:
                    dVal = m_dInternalValue * POINT_TO_CM;
                    break;
                case UnitHandlingEnum.MM:
                    dVal = m_dInternalValue * POINT_TO_MM;
                    break;
                case UnitHandlingEnum.Points:
                    dVal = m_dInternalValue * POINT_TO_POINT;
                    break;
                case UnitHandlingEnum.Picas:
                    dVal = m_dInternalValue * POINT_TO_PICA;
                    break;
            }
            // The "0.00" format rounds to two decimals and uses the current culture's decimal
            // separator.
            strReturn = dVal.ToString(DOUBLE_FORMAT) + UnitText();
            return strReturn;
        }

        /// <summary>
        /// Converts a step given in the display unit into points, e.g. 0.1 mm becomes about 0.283
        /// pt.
        /// </summary>
        private double IncrementValue(double pInc)
        {
            double dVal = 0.0;
            switch (m_eUnit)
            {
                case UnitHandlingEnum.Inches:
                    dVal = pInc * INCH_TO_POINT;
                    break;
                case UnitHandlingEnum.CM:
                    dVal = pInc * CM_TO_POINT;
                    break;
                case UnitHandlingEnum.MM:
                    dVal = pInc * MM_TO_POINT;
                    break;
                case UnitHandlingEnum.Points:
                    dVal = pInc * POINT_TO_POINT;
                    break;
                case UnitHandlingEnum.Picas:
                    dVal = pInc * PICA_TO_POINT;
                    break;
            }
            return dVal;
        }

        private string UnitText()
        {
            // The inch mark is the starting value, returned if no case below matches.
            string strReturn = INCH_TEXT;
            switch (m_eUnit)
            {
                case UnitHandlingEnum.Inches:
                    strReturn = INCH_TEXT;
                    break;
                case UnitHandlingEnum.CM:
                    strReturn = CM_TEXT;
                    break;
                case UnitHandlingEnum.MM:
                    strReturn = MM_TEXT;
                    break;
                case UnitHandlingEnum.Points:
                    strReturn = POINT_TEXT;
                    break;
                case UnitHandlingEnum.Picas:
                    strReturn = PICA_TEXT;
                    break;
            }
            return strReturn;
        }

    } // public class UnitHandlingUpDown : System.Windows.Forms.DomainUpDown
} //namespace Mirilix.Tab
