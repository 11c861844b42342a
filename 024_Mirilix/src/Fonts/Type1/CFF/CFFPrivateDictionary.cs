using System;
using System.IO;
using Mirilix.PostScript;
using Mirilix.PostScript.PSTypes;

namespace Mirilix.Fonts.Type1.CFF
{
    /// <summary>
    /// The font-level CFF Private DICT is accessed from the Top DICT
    /// via a 2-element Private operator.
    ///
    /// Its structure and all allowed operators are identical to
    /// those for the CID-Keyed font Private DICT.
    ///
    /// Inside the CFF Private dictionary, an additional operator,
    /// "Subrs", may be used to indicate the offset to the Subrs
    /// INDEX that contains flex subroutine #(12 10) and the 3 hint
    /// replacement subrs #(12 17),(12 18),(12 19) which make Flex
    /// and Hint Replacement available for Type 1 font programs.
    /// Note that in Type 1 font programs, Subrs are numbered from 0,
    /// whereas in CFF, they are not.
    /// </summary>
    internal class CFFPrivateDictionary : CFFDictionary
    {
        public CFFPrivateDictionary(PSInterpreter pInterpreter, string pData, CFFStringIndex pStringIndex)
            : base(pInterpreter, pData, pStringIndex)
        {
        }

        public CFFPrivateDictionary(PSInterpreter pInterpreter, Stream pStream, CFFStringIndex pStringIndex)
            : base(pInterpreter, pStream, pStringIndex)
        {
        }

        protected override void Parse()
        {
            // A fresh dictionary is made on every parse, so no values carry over from an earlier
            // parse.
            m_oPSDict = new PSDictionary();

            // Defaults are stored first so every key has a value even when the font omits that
            // operator.
            m_oPSDict[KEY_BLUESCALE] = new PSNumber(0.039625);
            m_oPSDict[KEY_BLUESHIFT] = new PSNumber(7);
            m_oPSDict[KEY_BLUEFUZZ] = new PSNumber(1);
            m_oPSDict[KEY_FORCEBOLD] = new PSBool(false);
            m_oPSDict[KEY_LANGUAGEGROUP] = new PSNumber(0);
            m_oPSDict[KEY_EXPANSIONFACTOR] = new PSNumber(0.06);
            m_oPSDict[KEY_INITIALRANDOMSEED] = new PSNumber(0);
            m_oPSDict[KEY_DEFAULTWIDTHX] = new PSNumber(0);
            m_oPSDict[KEY_NOMINALWIDTHX] = new PSNumber(0);
            // Subrs defaults to 0 here, the same as the widths and seed above.
            m_oPSDict[KEY_SUBRS] = new PSNumber(0);

            // This runs after the defaults so values stored in the font overwrite them. Calling it
            // first would let the defaults replace the font's own values.
            base.Parse();
        }
    }
}
