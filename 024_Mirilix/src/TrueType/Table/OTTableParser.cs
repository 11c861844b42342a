using Mirilix.Fonts;
using Mirilix.Fonts.TrueType;
using System;
using System.Collections.Generic;

namespace Mirilix.TrueType.Table
{
    internal class OTTableParser
    {
        internal float _ver;
        internal OTScript[] _scriptList;
        internal OTScript _defaultOTScript = null;
        internal OTFeature[] _featureList;
        internal OTLookup[] _lookupList;

        /// <summary>
        /// Constructor
        /// Parses the GPOS/GSUB root format data and generates the respective
        /// list of header
        /// </summary>
        /// <param name="pReadStream"></param>
        /// <param name="pRootOffset"></param>
        public OTTableParser(TTReadStream pReadStream, long pRootOffset)
        {
            pReadStream.Position = pRootOffset;
            // Version is read as a 16.16 fixed value.
            _ver = pReadStream.ReadFixed();

            // reading offsets to the ScriptList, FeatureList and LookupList
            var scriptListOffset = pRootOffset + pReadStream.ReadUShort();
            var featureListOffset = pRootOffset + pReadStream.ReadUShort();
            var lookupListOffset = pRootOffset + pReadStream.ReadUShort();

            // Shared across all scripts so one LangSys table reached from several scripts gives
            // one OTLangSys object.
            var langSysDic = new Dictionary<long, OTLangSys>();

            // ---------------
            // ScriptList data
            pReadStream.Position = scriptListOffset;
            var scriptCount = pReadStream.ReadUShort();
            _scriptList = new OTScript[scriptCount];

            // Parse ScriptList into OTScript
            for (var i = 0; i < scriptCount; i++)
            {
                string tag = pReadStream.ReadString(4);
                long offset = scriptListOffset + pReadStream.ReadUShort();
                // OTScript moves the stream; the next record is read from this saved position.
                long tempPos = pReadStream.Position;
                _scriptList[i] = new OTScript(pReadStream, offset, tag, langSysDic);
                // Goto next script of interest
                pReadStream.Position = tempPos;
            }

            // The match is exact and case-sensitive.
            var scriptTag = Array.Find<OTScript>(_scriptList, (OTScript s) => string.Equals("DFLT", s.Tag));
            // Only a DFLT script that has a default language system and no other language systems
            // becomes the default script.
            if ((scriptTag != null) && (scriptTag.LangSysCount == 0) && (scriptTag.DefaultOTLangSys != null))
            {
                _defaultOTScript = scriptTag;
            }

            // -----------------
            // FeatureList data
            pReadStream.Position = featureListOffset;
            var ftrCount = pReadStream.ReadUShort();
            _featureList = new OTFeature[ftrCount];

            // Parse FeatureList into OTFeature
            for (var i = 0; i < ftrCount; i++)
            {
                string tag = pReadStream.ReadString(4);
                long offset = featureListOffset + pReadStream.ReadUShort();
                long tempPos = pReadStream.Position;
                // Each feature stores indexes into _lookupList, which is parsed afterward, so
                // indexes are not checked here.
                _featureList[i] = new OTFeature(pReadStream, offset, tag);
                // go to next feature of interest
                pReadStream.Position = tempPos;
            }

            // ----------------------
            // Parse LookupListTable
            pReadStream.Position = lookupListOffset;
            var lookupCount = pReadStream.ReadUShort();
            _lookupList = new OTLookup[lookupCount];

            // Parse specific lookup table but point to
            // where it's subtables are located
            for (var i = 0; i < lookupCount; i++)
            {
                // Each lookup record is a lone ushort offset relative to the LookupList start.
                var offset = lookupListOffset + pReadStream.ReadUShort();
                var tempPos = pReadStream.Position;
                _lookupList[i] = new OTLookup(pReadStream, offset);
                // go to next lookup
                pReadStream.Position = tempPos;
            }
        }
    }
}
