namespace Mirilix.SyneZa
{
    /// <summary>
    /// How a converted workbook's outline is built: as a document, whose outline has no heading levels (its
    /// sheets and hyperlinks are bookmarked by the conversion settings' own flags).
    /// </summary>
    public enum OutputStyle
    {
        Document = 0
    }
}
