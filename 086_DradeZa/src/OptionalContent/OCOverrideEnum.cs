namespace DradeZa.OptionalContent
{
    /// <summary>
    /// Enumeration of override states.  Used currently by
    /// <see cref="PDF.OptionalContent.OCDefaultDocProvider"/>.
    /// </summary>
    public enum OCOverrideEnum
    {
        /// <summary>
        /// any override dependent upon the current <see cref="PDF.OptionalContent.OCIntentEnum"/>
        /// </summary>
        None,
        /// <summary>
        /// When printing, this optional content override takes precedence over any <see cref="PDF.OptionalContent.OCIntentEnum"/>
        /// </summary>
        Print,
        /// <summary>
        /// When enumerating, this optional content override takes precedence over any <see cref="PDF.OptionalContent.OCIntentEnum"/>
        /// </summary>
        Export,
        /// <summary>
        /// Both printing and enumerating are overriddent in this scope.
        /// </summary>
        All
    }
}
