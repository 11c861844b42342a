namespace Mirilix.Windows.PDF.DocComponents
{
    using System.IO;

    /// <summary>
    /// Defines the default title builder for a DradeZa.Document.
    /// </summary>
    public class StandardPDFDocumentTitleBuilder : ATitleBuilderDocComponent
    {
        /// <summary>
        /// Initializes a new instance of the StandardPDFDocumentTitleBuilder class.
        /// </summary>
        /// <param name="target">The target document for the component.</param>
        public StandardPDFDocumentTitleBuilder(DradeZa.Document target)
            : base(target)
        {
        }

        /// <summary>
        /// Builds the short file name of the underlying document, for example: somepath\foo.bar => foo.bar.
        /// </summary>
        /// <returns>The short file name.</returns>
        public override string BuildShortFileName()
        {
            // Path.GetFileName keeps the extension and drops the directory, e.g. "docs\report.pdf"
            // gives "report.pdf".
            return Path.GetFileName(this.TargetObject.FileName);
        }

        /// <summary>
        /// Builds the short file name of the underlying document, cropping its extension (if any), for example:
        /// somepath\foo.bar => foo.
        /// </summary>
        /// <returns>The short file name, without its extension.</returns>
        public override string BuildShortFileNameWithoutExtension()
        {
            // Only the last extension is removed, e.g. "docs\report.v2.pdf" gives "report.v2".
            return Path.GetFileNameWithoutExtension(this.TargetObject.FileName);
        }

        /// <summary>
        /// Builds the document's file tile from its underlying pdf document. This file display title should be
        /// sufficient for display to an end user.
        /// </summary>
        /// <param name="pDirty">True if the document is dirty.</param>
        /// <returns>The file display title.</returns>
        public override string BuildDocumentDisplayTitle(bool pDirty)
        {
            // The display title uses FileName without directory or extension, e.g.
            // "docs\report.pdf" gives "report".
            string leader = Path.GetFileNameWithoutExtension(this.TargetObject.FileName);

            // The trailing asterisk marks unsaved changes, e.g. "report" becomes "report*".
            if (pDirty)
            {
                leader += "*";
            }

            return leader;
        }

        /// <summary>
        /// Builds a fully qualified friendly title with directory information (when the file is from a directory), but
        /// with no Document unique identifier add-ons (such as compare status add-ons, browser document add-ons,
        /// invisible document add-ons). If this title is displayed to the end-user directly, it's likely to be a
        /// misconfiguration and alphaware.
        /// </summary>
        /// <returns>The fully qualified friendly title.</returns>
        public override string BuildFullyQualifiedFriendlyTitle()
        {
            // The file name is returned as stored, with no extra parts appended.
            return this.TargetObject.FileName;
        }

        /// <summary>
        /// Builds a unique identifier for a given document. Typically used to determine if two Document objects
        /// are pointing at the same file (connection unique identifier is file directory + file name + document
        /// save counter).
        /// </summary>
        /// <returns>The Doc unique identifier.</returns>
        public override string BuildUniqueDocumentIdentifier()
        {
            // The identifier is the plain file name, so two documents with the same FileName get
            // the same identifier.
            return this.TargetObject.FileName;
        }
    }
}
