namespace Mirilix.XFA.Interfaces {
    using System.Collections.Generic;

    /// <summary>
    /// Encapsulates a form page
    /// </summary>
    public interface IXFAFormPage {

        /// <summary>
        /// Returns the page area xml node
        /// </summary>
        IPageArea PageArea { get; }

        /// <summary>
        /// Returns the child fields contained by this 
        /// page area.
        /// </summary>
        IReadOnlyList<IXFAFormField> Fields { get; }

        /// <summary>
        /// Name of the page.
        /// </summary>
        string Name { get; }
    }
}
