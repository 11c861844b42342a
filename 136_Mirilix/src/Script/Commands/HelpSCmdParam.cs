/*
 * Describes one parameter of a script command for the help system and renders it in several forms:
 * a signature fragment with the current parameter marked, an example prompt, a default value
 * written as script text, and a typed declaration. All fields are set in the constructor and never
 * change. GetHelpText compares its argument with the stored index, so a caller can build a whole
 * signature and highlight the parameter at a given position. Continuous parameters stay
 * highlighted for every later index as well.
 */
using System.Text;

namespace Mirilix.Script.Commands
{
    internal class HelpSCmdParam
    {
        #region Fields

        /// <summary>
        /// Position of this parameter in the command's list; GetHelpText compares it with the index
        /// it is given.
        /// </summary>
        private int m_iIndex;
        private string m_sName;
        private string m_sDefault;
        private string m_sDescription;
        private SCmdParamType m_eParamType;
        private bool m_bIsOptional;
        private bool m_bIsContinuous;

        #endregion Fields

        #region Constructor

        internal HelpSCmdParam(int pIndex, string pName, SCmdParamType pParamType, bool pOptional, bool pContinuous,
                                string pDefault, string pDescription)
        {
            m_iIndex = pIndex;
            m_sName = pName;
            m_sDefault = pDefault;
            m_sDescription = pDescription;
            m_eParamType = pParamType;
            m_bIsOptional = pOptional;
            m_bIsContinuous = pContinuous;
        }

        #endregion Constructor

        #region Methods

        #region Internal Function Methods

        internal string GetParamName()
        {
            return m_sName;
        }

        internal string GetDescription()
        {
            return m_sDescription;
        }

        internal SCmdParamType GetParamType()
        {
            return m_eParamType;
        }

        internal bool GetIsContinuous()
        {
            return m_bIsContinuous;
        }

        internal bool GetIsOptional()
        {
            return m_bIsOptional;
        }

        /// <summary>
        /// Builds one signature fragment and opens it with '|' when pIndex is this parameter's
        /// index. Both number types print as Number; other types print their enum name. Example: an
        /// optional String pPath at index 2 with default x and pIndex 2 gives "| String pPath
        /// [Opt:x]|". A required continuous String pPathN at index 3 gives " String pPathN, ..."
        /// for pIndex 2 and " String pPathN,| ...|" for pIndex 5.
        /// </summary>
        internal string GetHelpText(int pIndex)
        {
            StringBuilder oParameterStr = new StringBuilder();

            if (pIndex == m_iIndex)
            {
                oParameterStr.Append('|');
            }

            oParameterStr.Append(' ');
            switch (m_eParamType)
            {
                case SCmdParamType.NumberInt:
                case SCmdParamType.NumberFloat:
                    oParameterStr.Append("Number");
                    break;
                default:
                    oParameterStr.Append(m_eParamType.ToString());
                    break;
            }

            oParameterStr.Append(' ');
            oParameterStr.Append(m_sName);

            if (m_bIsOptional)
            {
                oParameterStr.Append(" [Opt");

                if (!string.IsNullOrEmpty(m_sDefault))
                {
                    oParameterStr.Append(':');
                    oParameterStr.Append(m_sDefault);
                }

                oParameterStr.Append(']');
            }

            if (m_bIsContinuous)
            {
                oParameterStr.Append(',');
                if (m_bIsContinuous && pIndex > m_iIndex)
                {
                    oParameterStr.Append('|');
                }
                oParameterStr.Append(" ...");
            }

            // The closing '|' is added for the parameter's own index and, for continuous
            // parameters, for any later index, matching the opening marks added above.
            if (pIndex == m_iIndex || (m_bIsContinuous && pIndex > m_iIndex))
            {
                oParameterStr.Append('|');
            }

            return oParameterStr.ToString();
        }

        /// <summary>
        /// Returns "|name: |description" and adds a line about pressing TAB only when a default
        /// exists.
        /// </summary>
        internal string GetExampleText()
        {
            if (string.IsNullOrEmpty(m_sDefault))
            {
                return string.Concat("|", m_sName, ": |", m_sDescription);
            }
            else
            {
                return string.Concat("|", m_sName, ": |", m_sDescription, "\r\n[TAB] for default.");
            }
        }

        internal string GetDefaultValue()
        {
            return GetDefaultValue(false);
        }

        /// <summary>
        /// Turns the stored default into script text. Strings are always quoted, so an empty
        /// default gives two quote marks. Bool falls back to true and both number types to 0 when
        /// the default is empty. Color falls back to Black and, with pWriteOutColor, gets a Color.
        /// prefix, so red becomes Color.red. Other types return the raw default, which may be null
        /// or empty.
        /// </summary>
        internal string GetDefaultValue(bool pWriteOutColor)
        {
            switch (m_eParamType)
            {
                case SCmdParamType.String:
                    {
                        return "\"" + m_sDefault + "\"";
                    }

                case SCmdParamType.Bool:
                    {
                        if (string.IsNullOrEmpty(m_sDefault))
                        {
                            return "true";
                        }
                        return m_sDefault;
                    }

                case SCmdParamType.NumberInt:
                case SCmdParamType.NumberFloat:
                    {
                        if (string.IsNullOrEmpty(m_sDefault))
                        {
                            return "0";
                        }

                        return m_sDefault;
                    }

                case SCmdParamType.Color:
                    {
                        string sColor = m_sDefault;

                        if (string.IsNullOrEmpty(sColor))
                        {
                            sColor = "Black";
                        }

                        if (pWriteOutColor)
                        {
                            sColor = "Color." + sColor;
                        }

                        return sColor;
                    }

                default:
                    {
                        return m_sDefault;
                    }
            }
        }

        /// <summary>
        /// Builds a typed declaration. Continuous parameters get "params " and "[]", so a
        /// continuous Color named pColors gives "params Color[] pColors", while a non-continuous
        /// float named pScale gives "float pScale". A type outside the five listed cases adds no
        /// type word, leaving only the space and the name.
        /// </summary>
        internal string GetTypeName()
        {
            StringBuilder oTypeStr = new StringBuilder();

            if (m_bIsContinuous)
            {
                oTypeStr.Append("params ");
            }

            switch (m_eParamType)
            {
                case SCmdParamType.String:
                    oTypeStr.Append("string");
                    break;

                case SCmdParamType.Bool:
                    oTypeStr.Append("bool");
                    break;

                case SCmdParamType.NumberFloat:
                    oTypeStr.Append("float");
                    break;

                case SCmdParamType.NumberInt:
                    oTypeStr.Append("int");
                    break;

                case SCmdParamType.Color:
                    oTypeStr.Append("Color");
                    break;
            }

            if (m_bIsContinuous)
            {
                oTypeStr.Append("[]");
            }

            oTypeStr.Append(' ');
            oTypeStr.Append(m_sName);

            return oTypeStr.ToString();
        }

        #endregion Internal Function Methods

        #endregion Methods
    }
}
