using System.Drawing;
using Mirilix.Core.Graphics;
using DradeZa;

namespace Mirilix.Windows.PDF.Search
{
  public class VisualSearchSelection
  {
    private BBRectangleF _visualSearchRect;
    private Page _visualSearchPage;
    private Document _visualSearchDoc;
    private Bitmap _visualSearchPreview;

    /// <summary>
    /// The portion of an image or vectors on any page of the current document that was selected for a visual search
    /// </summary>
    public BBRectangleF VisualSearchRect
    {
      get { return _visualSearchRect; }
      set { _visualSearchRect = value; }
    }

    /// <summary>
    /// The page the selection is on
    /// </summary>
    public Page VisualSearchPage
    {
      get { return _visualSearchPage; }
      set { _visualSearchPage = value; }
    }

    /// <summary>
    /// The document the selection is on
    /// </summary>
    public Document VisualSearchDocument
    {
      get { return _visualSearchDoc; }
      set { _visualSearchDoc = value; }
    }

    /// <summary>
    /// The bitmap preview of the selection
    /// </summary>
    public Bitmap VisualSearchPreview
    {
      get { return _visualSearchPreview; }
      set { _visualSearchPreview = value; }
    }
  }
}
