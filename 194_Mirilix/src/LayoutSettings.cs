using System.Drawing;

/// <summary>
/// Holds sizes and captions for a layout.
/// </summary>
internal class LayoutSettings
{
    /// <summary>
    /// Plain storage with no validation. Size is a struct, so callers receive a copy and must
    /// assign a whole new Size to change it.
    /// </summary>
    private Size _contentSize;
    private Size _thumbnailSize;
    private string _title;
    private string _subtitle;

    /// <summary>
    /// Gets or sets the content size.
    /// </summary>
    public Size ContentSize
    {
        get { return _contentSize; }
        set { _contentSize = value; }
    }

    /// <summary>
    /// Gets or sets the thumbnail size.
    /// </summary>
    public Size ThumbnailSize
    {
        get { return _thumbnailSize; }
        set { _thumbnailSize = value; }
    }

    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    public string Title
    {
        get { return _title; }
        set { _title = value; }
    }

    /// <summary>
    /// Gets or sets the subtitle.
    /// </summary>
    public string Subtitle
    {
        get { return _subtitle; }
        set { _subtitle = value; }
    }
}
