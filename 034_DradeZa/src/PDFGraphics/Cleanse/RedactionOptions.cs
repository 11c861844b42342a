/*
 * Holds the settings for a redaction pass: what to delete outright and which content kinds to
 * redact. Every field is public and can be set after construction.
 */
namespace DradeZa.PDFGraphics.Cleanse
{
  public class RedactionOptions
  {
    #region Members

    /// <summary>
    /// Picks how much of a given item kind is removed: nothing, only the items that intersect, or
    /// all of them.
    /// </summary>
    public enum DeleteModeEnum { None, Intersecting, All };

    public DeleteModeEnum DeleteMarkupMode;
    public DeleteModeEnum DeleteFormFieldMode;
    public bool DeleteBookmarks;
    public bool DeleteMetadata;
    public bool DeleteHyperlinks;
    public bool DeleteDocumentInfo;
    public bool RedactText;
    public bool RedactImage;
    public bool RedactVector;

    #endregion

    #region Constructor

    /// <summary>
    /// By default form fields that intersect are deleted, markup is kept, and text, image and
    /// vector content are all redacted.
    /// </summary>
    public RedactionOptions()
    {
      this.DeleteMarkupMode = DeleteModeEnum.None;
      this.DeleteFormFieldMode = DeleteModeEnum.Intersecting;
      this.DeleteBookmarks = false;
      this.DeleteMetadata = false;
      this.DeleteHyperlinks = false;
      this.DeleteDocumentInfo = false;
      this.RedactText = true;
      this.RedactImage = true;
      this.RedactVector = true;
    }

    #endregion
  }
}
