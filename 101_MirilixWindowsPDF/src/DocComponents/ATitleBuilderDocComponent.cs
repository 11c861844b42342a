namespace Mirilix.Windows.PDF.DocComponents
{
    using DradeZa.Dependencies.DocComponents;

    /// <summary>
    /// Designates a pdf component that is responsible for building the document's file tile from its
    /// underlying pdf document.
    /// </summary>
    public abstract class ATitleBuilderDocComponent : AObjectComponent<DradeZa.Document>, ITitleBuilderDocComponent
    {
        /// <summary>
        /// Initializes a new instance of the ATitleBuilderDocComponent class.
        /// </summary>
        /// <param name="target">The target document.</param>
        public ATitleBuilderDocComponent(DradeZa.Document target)
            : base(target)
        {
        }

        /// <summary>
        /// Builds the short file name of the underlying document, for example: somepath\foo.bar => foo.bar.
        /// </summary>
        /// <returns>the short file name.</returns>
        public abstract string BuildShortFileName();

        /// <summary>
        /// Builds the short file name of the underlying document, cropping its extension (if any), for example:
        /// somepath\foo.bar => foo.
        /// </summary>
        /// <returns>the short file name, without its extension.</returns>
        public abstract string BuildShortFileNameWithoutExtension();

        /// <summary>
        /// Builds the document's file tile from its underlying pdf document. This file display title should be
        /// sufficient for display to an end user.
        /// </summary>
        /// <param name="pDirty">True if the document is dirty.</param>
        /// <returns>The file display title.</returns>
        public abstract string BuildDocumentDisplayTitle(bool pDirty);

        /// <summary>
        /// Builds a fully qualified friendly title with directory information (when the file is from a directory), but
        /// with no Document unique identifier add-ons (such as compare status add-ons, browser document add-ons,
        /// invisible document add-ons). If this title is displayed to the end-user directly, it's likely to be a
        /// misconfiguration and alphaware.
        /// </summary>
        /// <returns>The fully qualified friendly title.</returns>
        public abstract string BuildFullyQualifiedFriendlyTitle();

        /// <summary>
        /// Builds a unique identifier for a given document. Typically used to determine if two Document objects
        /// are pointing at the same file (connection unique identifier is file directory + file name + document
        /// save counter).
        /// </summary>
        /// <returns>The Doc unique identifier.</returns>
        public abstract string BuildUniqueDocumentIdentifier();
    }
}
