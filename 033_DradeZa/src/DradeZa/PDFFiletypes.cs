using System;
using System.Collections.Generic;

namespace DradeZa
{
    /// <summary>
    /// Page layout options.
    /// </summary>
    public enum PageLayoutEnum
    {
        /// <summary>
        /// Not specified (PDF reader's default mode will be used)
        /// </summary>
        None,

        /// <summary>
        /// Display one page at a time.
        /// </summary>
        SinglePage,

        /// <summary>
        /// Display the pages in one column
        /// </summary>
        OneColumn,

        /// <summary>
        /// Display the pages in two columns, with odd-numberd pages on the left
        /// </summary>
        TwoColumnLeft,

        /// <summary>
        /// Display the pages in two columns, with odd-numberd pages on the right
        /// </summary>
        TwoColumnRight,

        /// <summary>
        /// Display the pages two at a time, with odd-numbered pages on the left
        /// </summary>
        TwoPageLeft,

        /// <summary>
        /// Display the pages two a time, with odd-numbered pages on the right
        /// </summary>
        TwoPageRight
    };

    /// <summary>
    /// Page mode options.
    /// </summary>
    public enum PageModeEnum
    {
        /// <summary>
        /// Neither document outline nor thumbnail images visible
        /// </summary>
        UseNone,

        /// <summary>
        /// Document outline visible
        /// </summary>
        UseOutlines,

        /// <summary>
        /// Thumbnail images visible
        /// </summary>
        UseThumbs,

        /// <summary>
        /// Full-screen mode, with no menu bar, window controls, or any other window visible
        /// </summary>
        FullScreen,

        /// <summary>
        /// Optional content group panel visible
        /// </summary>
        UseOC,

        /// <summary>
        /// Attachments panel visible 
        /// </summary>
        UseAttachments
    };

    namespace Forms.Signature
    {
        /// <summary>
        /// State of PDF signature.
        /// </summary>
        public enum DigitalSignatureType
        {
            /// <summary>
            /// This isn't a digital signature.
            /// </summary>
            None,

            /// <summary>
            /// A normal (not certified) digital signature.
            /// </summary>
            DigitalSignature,

            /// <summary>
            /// A certified document with the form fields filled in to this point.  Any changes made will be reflected by an incremental update.
            /// </summary>
            CertDocMDPNoChangesAllowed,

            /// <summary>
            /// A certified document with the form fields filled in.
            /// </summary>
            CertDocMDPFillFormFields,

            /// <summary>
            /// A certified document with the form fields filled in and and markup annotations added/editted.
            /// </summary>
            CertDocMDPFillFormFieldsAndMarkup
        };
    }

    /// <summary>
    /// PDF user access permissions flags
    /// </summary>
    [Flags]
    public enum PrivilegesFlags : uint
    {
        /// <summary>
        /// Reserved
        /// </summary>
        _Reserved1 = (1u << 0),

        /// <summary>
        /// Reserved
        /// </summary>
        _Reserved2 = (1u << 1),

        /// <summary>
        /// (Security handlers of revision 2) Print the document.
        /// </summary>
        Bit3 = (1u << 2),

        /// <summary>
        /// (Security handlers of revision 3 or greater) Print the document.
        /// </summary>
        PrintDoc = Bit3,

        /// <summary>
        /// (Security handlers of revision 2) Modify the contents of the document.
        /// </summary>
        Bit4 = (1u << 3),

        /// <summary>
        /// (Revision 3 or greater) Modify the contents of the document by operations other than those controlled by bits 6, 9, and 11.
        /// </summary>
        ModifyDoc = Bit4,

        /// <summary>
        /// (Security handlers of revision 2) Copy or otherwise extract text and graphics from the document.
        /// </summary>
        Bit5 = (1u << 4),

        /// <summary>
        /// (Security handlers of revision 3 or greater) Copy or otherwise extract text and graphics from the document and extract text and graphics (in support of accessibility to disabled users or for other purposes).
        /// </summary>
        CopyFrom = Bit5,

        /// <summary>
        /// (Security handlers of revision 2) Add or modify text annotations, fill in interactive form fields, and, if bit 4 is also set, create or modify interactive form fields (including signature fields).
        /// </summary>
        Bit6 = (1u << 5),

        /// <summary>
        /// (Revision 3 or greater) Add or modify text annotations, fill in interactive form fields, and, if bit 4 is also set, create or modify interactive form fields (including signature fields).
        /// </summary>
        Commenting = Bit6,

        /// <summary>
        /// Reserved
        /// </summary>
        _Reserved7 = (1u << 6),

        /// <summary>
        /// Reserved
        /// </summary>
        _Reserved8 = (1u << 7),

        /// <summary>
        /// (Security handlers of revision 2) Fill in existing interactive form fields (including signature fields), even if bit 6 is clear.
        /// </summary>
        Bit9 = (1u << 8),

        /// <summary>
        /// (Revision 3 or greater) Fill in existing interactive form fields (including signature fields), even if bit 6 is clear.
        /// </summary>
        FillFormFields = Bit9,

        /// <summary>
        /// (Security handlers of revision 2) Extract text and graphics (in support of accessibility to disabled users or for other purposes).
        /// </summary>
        Bit10 = (1u << 9),

        /// <summary>
        /// (Revision 3 or greater) Extract text and graphics (in support of accessibility to disabled users or for other purposes).
        /// </summary>
        CopyFromWAccess = Bit10,

        /// <summary>
        /// (Security handlers of revision 2) Assemble the document (insert, rotate, or delete pages and create bookmarks or thumbnail images), even if bit 4 is clear.
        /// </summary>
        Bit11 = (1u << 10),

        /// <summary>
        /// (Revision 3 or greater) Assemble the document (insert, rotate, or delete pages and create bookmarks or thumbnail images), even if bit 4 is clear.
        /// </summary>
        AssembleDoc = Bit11,

        /// <summary>
        /// (Security handlers of revision 2) Print the document to a representation from which a faithful digital copy of the PDF content could be generated. When this bit is clear (and bit 3 is set), printing is limited to a low-level representation of the appearance, possibly of degraded quality.
        /// </summary>
        Bit12 = (1u << 11),

        /// <summary>
        /// (Revision 3 or greater) Print the document to a representation from which a faithful digital copy of the PDF content could be generated. When this bit is clear (and bit 3 is set), printing is limited to a low-level representation of the appearance, possibly of degraded quality.
        /// </summary>
        PrintDocHigh = Bit12,

        /// <summary>
        /// Reserved
        /// </summary>
        _Reserved13to32 = ~(_Reserved1 | _Reserved2 | Bit3 | Bit4 | Bit5 | Bit6 | _Reserved7 | _Reserved8 | _Reserved7 | Bit9 | Bit10 | Bit11 | Bit12)
    }

    /// <summary>
    /// PDF encryption level
    /// </summary>
    public enum EncryptionLevelEnum
    {
        /// <summary>
        /// V1
        /// </summary>
        RC4,

        /// <summary>
        /// V2
        /// </summary>
        AES128,

        /// <summary>
        /// V3 (Pdf v 1.6) 
        /// </summary>
        AES256
    }

    /// <summary>
    /// Options for defining how bookmarks are resolved when you append different documents.
    /// </summary>
    public enum AppendType
    {
        /// <summary>
        /// Bookmarks are resolved by top-level Bookmarks only.
        /// </summary>
        Append = 0,

        /// <summary>
        /// Bookmarks are resolved by appending Bookmarks as first-level bookmarks that reference the previously appended document as a whole.
        /// </summary>
        Prepend = 1
    }

    /// <summary>
    /// Enum used to define what should be rebuilt when caches are cleared in the Document
    /// </summary>
    [Flags]
    public enum DocTransRebuildEnum
    {
        /// <summary>
        /// Do not rebulild anything.
        /// </summary>
        none = 0,
        /// <summary>
        /// Rebuld PDF document
        /// </summary>
        doc = 1 << 0,
        /// <summary>
        /// Rebulid Info
        /// </summary>
        info = 1 << 1,
        /// <summary>
        /// Rebuild RDF Markups from Annots
        /// </summary>
        annot = 1 << 2,
        /// <summary>
        /// Rebuild outline
        /// </summary>
        outline = 1 << 3,
        /// <summary>
        /// Rebuild the security options
        /// </summary>
        security = 1 << 4,
        /// <summary>
        /// Rebuild the flags that indicate the status of the objects in the document
        /// </summary>
        status = 1 << 5,
        /// <summary>
        /// Rebuild the Space List of the document
        /// </summary>
        space = 1 << 6
    }

    /// <summary>
    /// Kind of cached page image.
    /// </summary>
    public enum PageCachedImageType
    {
        /// <summary>
        /// Page image
        /// </summary>
        Page = 0,

        /// <summary>
        /// Thumbnail image
        /// </summary>
        Thumb = 1,

        /// <summary>
        /// All cached images
        /// </summary>
        All = 2
    }

    /// <summary>
    /// Looks up the column name and the data of a markup property by its key.
    /// </summary>
    public delegate void MarkupPropertyLookupHandler(Annotations.AnnotationMarkup pMarkup, string pKey, out string pColumnName, out string pMarkupData);
}
