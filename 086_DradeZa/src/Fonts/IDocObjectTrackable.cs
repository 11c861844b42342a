namespace DradeZa.Fonts
{
    /// <summary>
    /// Maintain backwards compatibility. Assists FontManager by keeping track of previously serialized DocObjects
    /// </summary>
    internal interface IDocObjectTrackable
    {
        /// <summary>
        /// Updates a DocObject reference
        /// </summary>
        void UpdateDocObject(DocObject pDocObject);
    }
}
