/*
 * Holds two small immutable RTF values: a control word with an optional numeric parameter that can
 * be written back as text, and a font-table entry that pairs an index with a name and an optional
 * character set.
 */
using System;
using System.Drawing.Imaging;
using System.Text;

namespace DradeZa.Fonts.RTF
{
    abstract class ARTFItem { }

    class RTFControlWord : ARTFItem
    {
        public RTFControlWord(String pName, Int32? pParameter)
        {
            this.Name = pName;
            this.Parameter = pParameter;
        }

        public String Name { get; private set; }
        public Int32? Parameter { get; private set; }

        /// <summary>
        /// Writes a backslash and the name, then a space and the parameter only when one is set;
        /// for example name b with parameter 0 gives \b 0.
        /// </summary>
        public override string ToString()
        {
            StringBuilder s = new StringBuilder();
            s.Append('\\');
            s.Append(Name);
            if (Parameter != null)
            {
                s.Append(' ');
                s.Append(Parameter.ToString());
            }
            return s.ToString();
        }
    }
        
    public class RTFFont
    {
        internal RTFFont(Int32 pIndex, String pName, Int32? pCharSet)
        {
            Index = pIndex;
            Name = pName;
            CharSet = pCharSet;
        }

        public Int32 Index { get; private set; }
        public String Name { get; private set; }
        public Int32? CharSet { get; private set; }

        public override string ToString()
        {
            return Index + "=" + Name;
        }
    }
}
