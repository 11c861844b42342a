/*
 * Maps every character of a string to a font by storing, per character, a byte index into a font
 * list that derived strings share. Construction resolves the requested style to an entry in that
 * list, appending one from the cache when none matches. Each character the base font lacks a glyph
 * for is then routed through the cache's fallback search, which can append more fonts. Substring,
 * Trim and Concatenate copy the index bytes but keep the same list reference, so their results
 * stay consistent with the original's indices.
 */
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.Util
{
    /// <summary>
    /// Index is the run's start offset in the source text; FontIndex is the position of Font in the
    /// font list.
    /// </summary>
    public struct FontRun
    {
        public string Text;
        public AFontItem Font;
        public int FontIndex;
        public int Index;

        /// <summary>
        /// The parameter order (i before fontIndex) differs from the field order, so callers must
        /// pass the offset third.
        /// </summary>
        public FontRun(string text, AFontItem font, int i, int fontIndex)
        {
            Text = text;
            Font = font;
            Index = i;
            FontIndex = fontIndex;
        }
    }

    public class FontMappedString
    {
        private List<AFontItem> _fonts;
        /// <summary>
        /// Holds one entry per character of _text, each a position in _fonts, so only positions 0
        /// to 255 can be represented.
        /// </summary>
        private Byte[] _fontIndices; // do not expose, not a copy
        private string _text;

        public FontMappedString(string text, IFontCache cache, List<AFontItem> fonts = null,
            bool bold = false, bool italic = false, string family = "Helvetica")
        {
            _text = text;
            // A supplied list is used directly, not copied, so fonts appended during mapping
            // become visible to the caller.
            _fonts = fonts != null ? fonts : new List<AFontItem>();
            _fontIndices = new byte[text.Length];

            // Runs after _fontIndices is allocated because mapping writes into it.
            MapStringToFonts(cache, bold, italic, family);
        }

        public FontMappedString(string text, IFontCache cache, List<AFontItem> fonts, AFontItem primaryFont)
            : this(text, cache, fonts, primaryFont.Bold, primaryFont.Italic, primaryFont.FamilyName) { }

        /// <summary>
        /// Yields an empty string bound to a font table; Trim uses it when nothing but whitespace
        /// remains.
        /// </summary>
        public FontMappedString(List<AFontItem> fonts)
        {
            _text = string.Empty;
            _fontIndices = new byte[0];
            _fonts = fonts;
        }

        public string Text
        {
            get
            {
                return _text;
            }
        }

        public List<AFontItem> Fonts
        {
            get
            {
                return _fonts;
            }
        }

        public IEnumerable<FontRun> FontRuns
        {
            get
            {
                // Groups maximal stretches of equal indices; indices [0,0,1,0] yield runs (offset
                // 0, length 2, font 0), (2, 1, font 1) and (3, 1, font 0). Empty text yields
                // nothing.
                int nextStart = -1;
                int len = _text.Length;

                for (int runStart = 0; runStart < len; runStart = nextStart)
                {
                    byte intervalFontIndex = _fontIndices[runStart];

                    // increment to the next instance of text with a different font
                    nextStart = runStart;
                    while (nextStart < len)
                    {
                        if (_fontIndices[nextStart] != intervalFontIndex)
                        {
                            break;
                        }
                        nextStart++;
                    }

                    // report this run
                    yield return new FontRun(
                        _text.Substring(runStart, nextStart - runStart),
                        _fonts[intervalFontIndex],
                        runStart,
                        intervalFontIndex);
                }
            }
        }

        public FontMappedString Concatenate(FontMappedString fms)
        {
            // Compares list references, not contents, so two equal but separate lists still throw.
            if (fms.Fonts != this.Fonts)
            {
                throw new Exception("Font table mismatch");
            }

            string newText = _text + fms.Text;
            byte[] newFontIndices = new byte[newText.Length];

            _fontIndices.CopyTo(newFontIndices, 0);
            fms._fontIndices.CopyTo(newFontIndices, _text.Length);

            return new FontMappedString(newText, newFontIndices, _fonts);
        }

        public FontMappedString Trim()
        {
            int start, end;
            // For "  ab " start stops at 2 and end at 3, giving Substring(2, 2). For empty or
            // all-whitespace text start ends at the length and end at -1, so start > end.
            for (start = 0; start < _text.Length && char.IsWhiteSpace(_text[start]); start++)
                ;
            for (end = _text.Length - 1; end >= 0 && char.IsWhiteSpace(_text[end]); end--)
                ;

            if (start > end)
            {
                return new FontMappedString(_fonts);
            }
            else
            {
                return Substring(start, end - start + 1);
            }
        }

        /// <summary>
        /// font is a position in Fonts, not a font object.
        /// </summary>
        public HashSet<char> GetCharacterSet(int font)
        {
            HashSet<char> characterSet = new HashSet<char>();
            for (int i = 0; i < _text.Length; i++)
            {
                if (_fontIndices[i] == font)
                {
                    characterSet.Add(_text[i]);
                }
            }
            return characterSet;
        }

        public float MeasureWidth()
        {
            float width = 0;

            for (int i = 0; i < _text.Length; i++)
            {
                width += GetCharacterWidth(i);
            }

            return width;
        }

        /// <summary>
        /// n must be a valid position in the text; the width comes from the font assigned to that
        /// character.
        /// </summary>
        public float GetCharacterWidth(int n)
        {
            return _fonts[_fontIndices[n]].GetWidthFromUnicode(_text[n]);
        }

        public FontMappedString Substring(int start)
        {
            int length = _text.Length - start;
            return Substring(start, length);
        }

        public FontMappedString Substring(int start, int length)
        {
            // string.Substring rejects an out-of-range start or length before the index array is
            // touched.
            string newText = _text.Substring(start, length);
            byte[] newFontIndices = new byte[length];
            Array.Copy(_fontIndices, start, newFontIndices, 0, length);
            return new FontMappedString(newText, newFontIndices, _fonts);
        }

        /// <summary>
        /// Takes the indices array without copying, so callers hand over a freshly built array.
        /// </summary>
        private FontMappedString(string text, byte[] indices, List<AFontItem> fonts)
        {
            _text = text;
            _fonts = fonts;
            _fontIndices = indices;
        }

        private int AddFont(AFontItem font)
        {
            _fonts.Add(font);
            return _fonts.Count() - 1;
        }

        /// <summary>
        /// Searches linearly for an exact family, bold and italic match; on a miss it appends the
        /// cache's match and returns its new position.
        /// </summary>
        private int FindFontIndex(IFontCache cache, bool bold, bool italic, string family)
        {
            int index = _fonts.FindIndex(delegate (AFontItem fi)
            {
                return fi.FamilyName == family && fi.Bold == bold && fi.Italic == italic;
            });

            if (index >= 0)
            {
                return index;
            }
            else
            {
                return AddFont(cache.MatchFont(bold, italic, family));
            }
        }

        private int FindFontForCharacter(char character, AFontItem basefont, IFontCache cache)
        {
            if (cache.TryFindBetterFont(basefont, character, out var better))
            {
                // The better font is resolved by its family and style, so it is reused if already
                // in the list.
                return FindFontIndex(cache, better.Bold, better.Italic, better.FamilyName);
            }

            return FindFontIndex(cache, basefont.Bold, basefont.Italic, basefont.FamilyName);
        }

        private void MapStringToFonts(IFontCache cache, bool bold, bool italic, string family)
        {
            int originalIndex = FindFontIndex(cache, bold, italic, family);
            AFontItem font = _fonts[originalIndex];

            for (int i = 0; i < _text.Length; ++i)
            {
                // Each character keeps the primary font when that font has its glyph; otherwise it
                // gets a fallback position.
                _fontIndices[i] = font.HasGlyph(_text[i])
                    ? (byte)originalIndex
                    : (byte)FindFontForCharacter(_text[i], font, cache);
            }
        }

        public static List<AFontItem> GetFontTableForChars(HashSet<char> characters, IFontCache cache, AFontItem primaryFont, out List<HashSet<char>> sets)
        {
            // Starts from a fresh font list, so position 0 is the primary font's match and later
            // fonts follow in order of discovery.
            FontMappedString fms = new FontMappedString(new string(characters.ToArray()), cache, null, primaryFont);
            // sets[i] holds the characters assigned to font i.
            sets = fms.Fonts.Select((font, i) => fms.GetCharacterSet(i)).ToList();
            return fms.Fonts;
        }

        public static List<AFontItem> GetFontTableForChars(HashSet<char> characters, IFontCache cache, AFontItem primaryFont)
        {
            List<HashSet<char>> discard;
            return GetFontTableForChars(characters, cache, primaryFont, out discard);
        }
    }
}
