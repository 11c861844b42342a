using System.Drawing;
using DradeZa;
using DradeZa.Fonts.TextData;
using Mirilix.Core.Graphics;

namespace Mirilix.Windows.PDF.Search
{
  /// <summary>
  /// This class specifically describes a visual search result.  Because the
  /// actual result population is dynamic, this class stores information
  /// about the match necessary to repopulate result information on the
  /// fly.
  /// </summary>
  public class VisualSearchResult : DradeZa.Fonts.TextData.SearchResult.APDFSearchResult
  {
    private BBRectangleF _bounds;
    private Bitmap _preview;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="pPage"></param>
    /// <param name="pRect"></param>
    /// <param name="pPreview"></param>
    public VisualSearchResult(Page pPage, BBRectangleF pRect, Bitmap pPreview)
        : base(pPage)
    {
      _bounds = pRect;
      _preview = pPreview;
    }

    /// <summary>
    /// The preview of the match in a bitmap
    /// </summary>
    public Bitmap Preview
    {
      get { return _preview; }
    }

    /// <summary>
    /// Gets the prefix used by the PDF search results
    /// </summary>
    public string Prefix
    {
      get { return PagePrefix; }
    }

    public override BBRectangleF GetBounds()
    {
      return _bounds;
    }

    public override int MatchStart
    {
      get { return 0; }
    }

    public override int MatchLength
    {
      get { return 0; }
    }

    public override string ResultString
    {
      get
      {
        return string.Empty;
      }
    }
  }
}
