namespace DradeZa.PDFGraphicsWin
{
    /// <summary>
    /// ID links a child to its parent in a cancellation tree.
    /// </summary>
    interface ICancelable
    {
        /// <summary>
        /// This allows correct linking of cancellation up a tree of parent / child canceable objects.
        /// </summary>
        int ID { get; }
        /// <summary>
        /// True once the object has been cancelled.
        /// </summary>
        bool IsCancelled { get; }
    }
}
