/*
 * Holds a name and a list of font key groups, read from and written to a PRC stream in the same
 * order: the name string, the font count, then one PRCFontKeysSameFont entry per counted font.
 * Read fills a new instance from a PRCReader, and Write emits it through a PRCWriter.
 */
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;

namespace Mirilix.Core.NORTEVEX.PRC.Content.FileStructure
{
    public class PRCMarkupSerializationHelper
    {

        /// <summary>
        ///     Name or NULL
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        ///     Number of fonts
        /// </summary>
        public uint FontCount { get; private set; }

        /// <summary>
        ///     Font keys of size 'FontCount'
        /// </summary>
        public PRCFontKeysSameFont[] Font_key_of_font { get; private set; }
        public PRCMarkupSerializationHelper()
        {
            Name = null;
            FontCount = 0;
            // Starting with an empty array rather than null lets Write loop without a check when
            // there are no fonts; Read keeps this empty array when it reads a count of 0.
            Font_key_of_font = new PRCFontKeysSameFont[0];
        }

        internal static PRCMarkupSerializationHelper Read(PRCReader pReader)
        {
            var pSerializationHelper = new PRCMarkupSerializationHelper();
            pSerializationHelper.Name = pReader.ReadString();
            pSerializationHelper.FontCount = pReader.ReadUnsignedInteger();
            if (pSerializationHelper.FontCount > 0)
            {
                var pFontKeys = new List<PRCFontKeysSameFont>();
                for (uint i = 0; i < pSerializationHelper.FontCount; i++)
                    pFontKeys.Add(PRCFontKeysSameFont.Read(pReader));
                pSerializationHelper.Font_key_of_font = pFontKeys.ToArray();
            }
            return pSerializationHelper;
        }

        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteString(Name);
            // FontCount is written as stored, not taken from the array length, so the two must
            // match for Read to consume exactly the entries that follow.
            pWriter.WriteUnsignedInteger(FontCount);
            foreach (var pKeys in Font_key_of_font)
                pKeys.Write(pWriter);
        }
    }
}
