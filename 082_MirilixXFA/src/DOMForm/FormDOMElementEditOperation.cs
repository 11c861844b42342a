namespace Mirilix.XFA.DOMForm
{
    /// <summary>
    /// Specifies which type of edit operation will be performed on a node in the DOM tree.
    /// </summary>
    internal enum FormDOMElementEditOperation
    {
        /// <summary>
        /// The node will be added to the tree.
        /// </summary>
        Add,

        /// <summary>
        /// The node will be edited.
        /// </summary>
        Edit,

        /// <summary>
        /// The node will be deleted.
        /// </summary>
        Delete
    }
}
