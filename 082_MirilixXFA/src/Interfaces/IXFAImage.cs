namespace Mirilix.XFA.Interfaces {
    using System;
    using Mirilix.XFA.DOMTemplate;

    /// <summary>
    /// Represents an XFA image, which can be represented by an actual
    /// image or the node of another xfa field object
    /// </summary>
    public interface IXFAImage {
        /// <summary>
        /// How the image is scaled to fit its box.
        /// </summary>
        Aspect Aspect { get; }

        /// <summary>
        /// Returns the content type for the given image. This can have the following 
        /// values:
        ///  
        /// image/unknown
        /// image/jpeg
        /// image/gif
        /// image/tiff
        /// image/bmp 
        /// image/png
        /// image/jbig2 
        /// image/jpx
        /// application/xfa-imagefield (used to signal that this is an XFA 
        /// image field internal reference, as described in the semantics of the implementation.
        /// </summary>
        string ContentType { get; }

        /// <summary>
        /// Link to image data stored outside the form.
        /// </summary>
        Uri Href { get; }

        /// <summary>
        /// Whether the image may be split across layout areas.
        /// </summary>
        bool IsSplittable { get; }
    }
}
