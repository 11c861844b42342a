namespace Mirilix.XFA.Interfaces {
  /// <summary>
  /// Interface for retrieving metrics of rich-text content.
  /// </summary>
  public interface IXFARichTextMetrics {

    /// <summary>
    /// Retrieving height of the rich-text content given its width.
    /// </summary>
    float GetRichTextHeight(IXFAFormField pXFAForm, float pWidth);

    /// <summary>
    /// Retrieving both width and height of the rich-text content.
    /// </summary>
    bool GetRichTextSize(IXFAFormField pXFAInfo, out float pWidth, out float pHeight);

    /// <summary>
    /// Finds max. height of the rich-text content when split into two pieces given the
    /// height of the 1st piece.
    /// </summary>
    float FindSplitPoint(IXFAFormField pXFAForm, float pWidth, float pContainerHeight, float pStartHeight, out int pSplitLineIndex);
  }
}
