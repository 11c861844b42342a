using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText;
using Mirilix.Fonts;

namespace Mirilix.Framework.Support.Annotations.RichText
{
    /// <summary>
    /// Font fix-ups of the rich text for the language of the input method.
    /// </summary>
    public static class PDFRichTextExtensions
    {
        /// <summary>
        /// Empty text takes a font of the language for its body; otherwise the first character
        /// that has no Windows code gets a font that holds it.
        /// </summary>
        public static void MigrateToUnicode(this PDFRichText pRichText, CJKTypeEnum pLanguage)
        {
            IFontCache fontCache = Factory.Worker.GetFontCache();
            AFontItem foundFI;
            if (pRichText.Count == 0)
            {
                if (fontCache.TryFindBetterFont(pRichText.GetDefaultFontItem(true), pLanguage, out foundFI))
                {
                    pRichText.Body.SetFontItem(foundFI, false);
                }
                return;
            }
            foreach (RTChar c in pRichText)
            {
                if (CharCatalog.GetWinCodeNoFallback((int)c.Char) == 0)
                {
                    if (fontCache.TryFindBetterFont(c.Parent.FontItem, c.Char, out foundFI))
                    {
                        c.Parent.SetFontItem(foundFI, false);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Finds a font that holds the script of the language, tested with one character of the
        /// script (hiragana, hangul, or an ideograph written only in that form of Chinese).
        /// A language outside the CJK scripts finds none.
        /// </summary>
        public static bool TryFindBetterFont(this IFontCache pCache, AFontItem pFontItem, CJKTypeEnum pLanguage, out AFontItem pBetterFont)
        {
            char sample;
            switch (pLanguage)
            {
                case CJKTypeEnum.ChineseSimplified:
                    sample = '\u4EEC';
                    break;
                case CJKTypeEnum.ChineseTraditional:
                    sample = '\u5011';
                    break;
                case CJKTypeEnum.Japanese:
                    sample = '\u3042';
                    break;
                case CJKTypeEnum.Korean:
                    sample = '\uAC00';
                    break;
                default:
                    pBetterFont = null;
                    return false;
            }
            return pCache.TryFindBetterFont(pFontItem, sample, out pBetterFont);
        }
    }
}
