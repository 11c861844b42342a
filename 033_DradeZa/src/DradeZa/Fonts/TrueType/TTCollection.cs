/*
 * Parses a TrueType collection (a stream that starts with the tag "ttcf") into one TTFont for each
 * entry in its offset table, and exposes the fonts by index and by enumeration. A factory wraps a
 * file path or a caller's Stream in a TTReadStream and passes it to a private constructor, which
 * hands it to ParseFile. ParseFile checks the tag, reads the version, the font count and every
 * offset, then seeks to each offset in turn and lets TTFont.FromReadStream parse that font from
 * the same stream. That one stream stays in m_oTTRS, shared by all fonts, until Close is called.
 * GetFontMatchItem turns the parsed fonts into font-cache match items tagged with their position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DradeZa.Fonts.Cache.FontItem;
using Mirilix.Fonts;

namespace Mirilix.Fonts.TrueType
{
    internal class TTCollection : IEnumerable<TTFont>
    {
        //********************
        private IFontServiceProvider m_oServiceProvider;
        private TTReadStream m_oTTRS;
        private float m_fVersionOfFont;    //32bit fixed point

        /// <summary>
        /// Number of fonts, taken from the number of offsets read, so after a successful parse it
        /// equals m_aFonts.Length.
        /// </summary>
        private int m_lNumOfFont;
        private TTFont[] m_aFonts;

        //********************
        public static TTCollection FromFile(IFontServiceProvider pServiceProvider, String pFileName)
        {
            return new TTCollection(pServiceProvider, pFileName);
        }

        //********************
        public static TTCollection FromStream(IFontServiceProvider pServiceProvider, Stream pStream)
        {
            return new TTCollection(pServiceProvider, pStream);
        }

        //********************
        private TTCollection(IFontServiceProvider pServiceProvider, String pFileName)
        {
            m_oServiceProvider = pServiceProvider;
            m_oTTRS = null;
            m_aFonts = null;
            TTReadStream oReadStream = new TTReadStream(pFileName);
            // If parsing throws, the stream opened here from the path is closed before the
            // exception is rethrown, so a failed load does not keep the file open.
            try
            {
                ParseFile(oReadStream);
            }
            catch
            {
                oReadStream.Close();
                throw;
            }
        }

        //********************
        private TTCollection(IFontServiceProvider pServiceProvider, Stream pStream)
        {
            m_oServiceProvider = pServiceProvider;
            m_oTTRS = null;
            m_aFonts = null;
            ParseFile(new TTReadStream(pStream));
        }

        //********************
        // fills the font cache's collection item (made by the caller for the .ttc file): one match item per font
        public SystemFontItemCollection GetFontMatchItem(SystemFontItemCollection collection)
        {
            // An empty collection produces no match items, so the collection entry is flagged as
            // corrupt instead.
            if (this.Count == 0)
                collection.Corrupt = true;
            else
                for (int i = 0; i < this.Count; i++)
                {
                    TTFont font = this[i];
                    IFontMatchItem item = font.GetFontMatchItem(collection.AddNewItem());
                    // CollectionIndex keeps the font's position in the offset table, the same
                    // index the indexer of this class uses.
                    item.CollectionIndex = i;
                }

            return collection;
        }

        //********************
        //GETTERS
        //********************
        public int Count { get { return m_lNumOfFont; } }

        //********************
        //INDEXERS
        //********************
        public TTFont this[int pIndex] { get { return m_aFonts[pIndex]; } }

        //********************
        //METHODS
        //********************
        public void Close()
        {
            // Closes the one stream shared by every parsed font; tables such as TTFpgm keep that
            // stream and read from it later in Run, so close only once the fonts are no longer
            // used.
            m_oTTRS.Close();
        }

        //********************
        private void ParseFile(TTReadStream pReadStream)
        {
            // Kept so Close can release the stream later; every font parsed below reads from this
            // same instance.
            m_oTTRS = pReadStream;

            //********************
            string szStr = pReadStream.ReadString(4);

            //********************
            if (szStr != "ttcf") { throw new Exception("Invalid TrueType Collection"); }

            //********************
            m_fVersionOfFont = pReadStream.ReadFixed();
            uint uiNumOfFont = pReadStream.ReadULong();
            // The count is a 32-bit unsigned value, and anything above int.MaxValue could not size
            // the font array, so it is rejected.
            if (uiNumOfFont > int.MaxValue) { throw new Exception("Invalid TrueType Collection"); }

            // Major (Bit 31-16): Full Version Number of the TTCF file. Should be 0x0002
            // Minor (Bit 16-0): Full Version Number of the TTCF file. Should be 0x0000 or 0004?

            //********************
            List<uint> uiOff = new List<uint>();

            // All offsets are read first because the header is read sequentially, and seeking to a
            // font would move the stream away from the offset table.
            for (uint c = 0; c < uiNumOfFont; ++c)
            {
                uiOff.Add(pReadStream.ReadULong());
            }

            m_lNumOfFont = uiOff.Count;
            m_aFonts = new TTFont[m_lNumOfFont];

            for (int c = 0; c < m_lNumOfFont; ++c)
            {
                uint uiOff_TD = uiOff[c];
                // Each offset is used as an absolute stream position, so each font is parsed from
                // wherever its offset points regardless of the previous font's end.
                pReadStream.Position = uiOff_TD;
                m_aFonts[c] = TTFont.FromReadStream(m_oServiceProvider, pReadStream);
            }
        }

        //********************
        //IENUMERABLE INTERFACE
        //********************
        public IEnumerator<TTFont> GetEnumerator()
        {
            // Both enumerators walk m_aFonts in index order and yield the same fonts as the
            // indexer.
            for (int i = 0; i < m_aFonts.Length; i++)
            {
                yield return m_aFonts[i];
            }
        }

        //********************
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            for (int i = 0; i < m_aFonts.Length; i++)
            {
                yield return m_aFonts[i];
            }
        }
    }
}
