using Mirilix.Fonts.TrueType;
using System.Collections.Generic;
using System.Diagnostics;

namespace Mirilix.TrueType.Table
{
    /// <summary>
    /// Parses the GPOS or GSUB script list
    /// </summary>
    [DebuggerDisplay("OTScript: {Tag}, LangSysCount: {LangSysCount}")]
    internal class OTScript
    {
        internal string Tag { get; private set; }

        internal OTLangSys DefaultOTLangSys
        {
            get;
            private set;
        }

        internal OTLangSys[] LangSysList
        {
            get;
            private set;
        }

        internal int LangSysCount
        {
            get
            {
                return LangSysList.Length;
            }
        }

        internal OTScript(TTReadStream pReadStream, long pOffset, string pTag, Dictionary<long, OTLangSys> pLangSysDic)
        {
            Tag = pTag;

            // Stays null when the default offset is zero.
            DefaultOTLangSys = null;

            pReadStream.Position = pOffset;

            var langSysOffset = pReadStream.ReadUShort();

            // LangSys plus it's offset may point to the same data as the langSysList's lang sys.
            // Keeping a dictionary helps keep track of which offset has using which tag name
            if (langSysOffset != 0)
            {
                OTLangSys langSys;
                // Language systems are shared across scripts through the parser's dictionary,
                // keyed by absolute offset, so each table is parsed once and the first tag seen is
                // kept.
                pLangSysDic.TryGetValue(pOffset + langSysOffset, out langSys);
                if (langSys == null)
                {
                    // OTLangSys moves the stream; the position is restored so the language system
                    // count is read next.
                    var tempPos = pReadStream.Position;
                    // Since offset only specifies the LangSys table, the tag is empty
                    langSys = new OTLangSys(pReadStream, pOffset + langSysOffset, "");
                    pReadStream.Position = tempPos;
                    // Add throws on a duplicate key, but TryGetValue just proved the key is
                    // absent.
                    pLangSysDic.Add(pOffset + langSysOffset, langSys);
                }

                DefaultOTLangSys = langSys;
            }

            var langSysCount = pReadStream.ReadUShort();
            LangSysList = new OTLangSys[langSysCount];

            for (var i = 0; i < langSysCount; i++)
            {
                var tag = pReadStream.ReadString(4);
                // Record offsets are relative to the Script table, not the ScriptList.
                var langSysOff = pOffset + pReadStream.ReadUShort();

                OTLangSys langSys;
                pLangSysDic.TryGetValue(langSysOff, out langSys);
                if (langSys == null)
                {
                    // The record list is read in sequence, so the position is saved across each
                    // OTLangSys parse.
                    var tempPos = pReadStream.Position;
                    langSys = new OTLangSys(pReadStream, langSysOff, tag);
                    pReadStream.Position = tempPos;
                    pLangSysDic.Add(langSysOff, langSys);
                }

                LangSysList[i] = langSys;
            }
        }
    }
}
