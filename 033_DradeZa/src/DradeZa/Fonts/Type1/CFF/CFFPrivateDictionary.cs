/*
 * Builds a private dictionary. Parse fills m_oPSDict with a default for each private operator,
 * then runs the shared CFFDictionary loop, which overwrites any default whose operator appears in
 * the data.
 */
using System;
using System.IO;

using Mirilix.PostScript;
using Mirilix.PostScript.PSTypes;

namespace DradeZa.Fonts.Type1.CFF
{
    class CFFPrivateDictionary : CFFDictionary
    {
        public CFFPrivateDictionary(PSInterpreter pInterpreter, String pData, CFFStringIndex pStringIndex)
            : base(pInterpreter, pData, pStringIndex)
        {
        }

        public CFFPrivateDictionary(PSInterpreter pInterpreter, Stream pStream, CFFStringIndex pStringIndex)
            : base(pInterpreter, pStream, pStringIndex)
        {
        }

        protected override void Parse()
        {
            m_oPSDict = new PSDictionary();

            // The defaults must be set before base.Parse, so decoded values replace them and not
            // the other way round.
            m_oPSDict["BlueScale"] = new PSNumber(0.039625);
            m_oPSDict["BlueShift"] = new PSNumber(7);
            m_oPSDict["BlueFuzz"] = new PSNumber(1);
            m_oPSDict["ForceBold"] = new PSBool(false);
            m_oPSDict["LanguageGroup"] = new PSNumber(0);
            m_oPSDict["ExpansionFactor"] = new PSNumber(0.06);
            m_oPSDict["InitialRandomSeed"] = new PSNumber(0);
            m_oPSDict["defaultWidthX"] = new PSNumber(0);
            m_oPSDict["nominalWidthX"] = new PSNumber(0);
            m_oPSDict["Subrs"] = new PSNumber(0);

            base.Parse();
        }
    }
}
