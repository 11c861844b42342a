namespace Mirilix.Windows.Dialogs.BatchSummary
{
    public static class BatchSummaryConstants
    {
        /// <summary>
        /// The page orientation of the summary, as stored in the MarkupSummaryOrientation preference
        /// </summary>
        public static class PaperOrientation
        {
            public const int Portrait = 0;
            public const int Landscape = 1;
        }
    }
}
