namespace DradeZa
{
    /// <summary>
    /// Initial page arrangement a document asks for; None means no layout was set.
    /// </summary>
    public enum PageLayoutEnum
    {
        None,
        SinglePage,
        OneColumn,
        TwoColumnLeft,
        TwoColumnRight,
        TwoPageLeft,
        TwoPageRight,
        ReaderMode
    }
}
