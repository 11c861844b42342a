using System.Collections.Generic;

namespace DradeZa.Fonts.RichText
{
    /// <summary>
    /// Interface specifying requirements of a class that can host rich text.
    /// </summary>
    public interface IPDFRichTextHost
    {
        /// <summary>
        /// Force use of Helvetica font on rich text. Used for backwards compatibility.
        /// </summary>
        bool DeprecatedForceHelvetica { get; set; }

        /// <summary>
        /// Force center justification.
        /// </summary>
        bool RichTextForceCenterJustify { get; }

        /// <summary>
        /// List of fonts being hosted.
        /// </summary>
        List<PDFFont> Fonts { get; }

        /// <summary>
        /// Hosting document.
        /// </summary>
        Document Document { get; }

        /// <summary>
        /// Hosting Page.
        /// </summary>
        Page Page { get; }

        /// <summary>
        /// Border width of the hosting annotation, used to adjust indentation of text.
        /// </summary>
        float BorderWidth { get; }

        /// <summary>
        /// Does the hosting annotation need to check if it could be migrated.
        /// </summary>
        bool CheckForMarginMigration { get; }

        /// <summary>
        /// Is the annotation a redaction flag Annotation.
        /// </summary>
        bool IsFlag { get; }

        /// <summary>
        /// Read-only, like every member here except DeprecatedForceHelvetica. A ratio, so it
        /// carries no unit.
        /// </summary>
        float LineLeadingRatio { get; }
    }
}
