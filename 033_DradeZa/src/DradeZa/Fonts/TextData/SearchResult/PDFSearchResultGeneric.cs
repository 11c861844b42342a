/*
 * Records a search hit in plain text that has no on-page location. The prefix and the source text
 * are joined into ResultString, and the term is searched for only past the prefix, so MatchStart
 * counts from the start of the joined string.
 */
using System.Drawing;

namespace DradeZa.Fonts.TextData.SearchResult
{
  public class PDFSearchResultGeneric : APDFSearchResult
  {
    private string source;
    private int start;
    private int length;

    public PDFSearchResultGeneric(Page pPage, string pPrefix,
      string pSourceText, string pText, bool pCaseSensitive) :
      base(pPage)
    {
      source = pPrefix + pSourceText;

      string s = source;

      if (!pCaseSensitive)
      {
        s = source.ToLower();
        pText = pText.ToLower();
      }

      // For example, prefix "p1: " and source "abc" with term "b" give start 5.
      start = s.IndexOf(pText, pPrefix.Length);
      length = pText.Length;

      if (start < 0)
      {
        start = 0;
        length = 0;
      }
    }

    public override RectangleF GetBounds()
    {
      // Returns an empty rectangle because no geometry is known.
      return RectangleF.Empty;
    }

    /// <summary>
    /// Gets the start, in characters, of a text match.
    /// </summary>
    public override int MatchStart
    {
      get
      {
        return start;
      }
    }

    /// <summary>
    /// Gets the length, in characters, of the matched text.
    /// </summary>
    public override int MatchLength
    {
      get
      {
        return length;
      }
    }

    public override string ResultString
    {
      get
      {
        return source;
      }
    }
  }
}
