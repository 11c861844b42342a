using System.Collections.Generic;

namespace DradeZa.Fonts.RTF
{
    internal class RTFText : ARTFItem
    {
        public RTFText(string pText, HashSet<int> pUnicodeIndices)
        {
            Text = pText;
            UnicodeIndicies = pUnicodeIndices;
        }

        public string Text { get; private set; }

        public HashSet<int> UnicodeIndicies { get; private set; }
 
        public override string ToString()
        {
            return this.Text;
        }
    }
}
