namespace DradeZa.Forms.Signature
{
    /// <summary>
    /// The Transform method enum
    /// </summary>
    internal enum TransformMethodEnum
    {
        /// <summary>
        /// The values are implicit, from DocMDP = 0 to Default = 4; reordering changes them.
        /// </summary>
        DocMDP,
        UR,
        FieldMDP,
        Identity,
        Default,
    }
}
