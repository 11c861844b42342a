using System;
using System.IO;
using Mirilix.PostScript;

namespace Mirilix.Fonts.Type1.CFF
{
    /// <summary>
    /// By the way, CharstringType 1 fonts also have one more data structure not
    /// found in Type 2 fonts: the Name INDEX. Note that the Name INDEX, String
    /// INDEX, and Global Subr INDEX are the only structures (other than header)
    /// which are strictly required by a conforming Type 1 CFF font.
    /// In Type 2 fonts, the Name INDEX may contain only one entry, to hold the font
    /// name. However, CharstringType 1 fonts may have many names in the Name INDEX.
    /// </summary>
    internal class CFFNameIndex : CFFIndex
    {
        /// <summary>
        /// All reading is left to the base index, starting at the given stream position. The Name
        /// INDEX can hold several font names, so nothing here limits the count.
        /// </summary>
        public CFFNameIndex(PSInterpreter pInterpreter, Stream pStream, long pPosition)
            : base(pInterpreter, pStream, pPosition)
        {
        }
    }
}
