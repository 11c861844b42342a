namespace Mirilix.XFA.SOM
{
    /// <summary>
    /// Root nodes of a SOM expression.
    /// </summary>
    public enum SOMRootNode
    {
        /// <summary>
        /// The XFA root
        /// </summary>
        XFA,

        /// <summary>
        /// The XFA form stream root
        /// </summary>
        Form,

        /// <summary>
        /// The data set stream root
        /// </summary>
        Data,

        /// <summary>
        /// The XFA template root
        /// </summary>
        Template,

        /// <summary>
        /// The XFA record type root
        /// </summary>
        Record,

        /// <summary>
        /// non-qualified SOM expressions
        /// </summary>
        None,

        /// <summary>
        /// Top level XFA Event root
        /// </summary>
        Event,

        /// <summary>
        /// Flat list of all active XFA Nodes at time of interogation
        /// </summary>
        SourceSet,

        /// <summary>
        /// Root LocaleSet SOM meta node.
        /// </summary>
        LocaleSet,
    }
}
