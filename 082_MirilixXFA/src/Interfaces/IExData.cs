namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.DOMTemplate;

  /// <summary>
  /// External data such as an image or markup, given either inline through Content or by reference
  /// through HRef, never both. ContentType tells readers how to interpret the payload, and
  /// TransferEncoding says how to decode Content before use.
  /// </summary>
  public interface IExData {
    /// <summary> 
    /// Contains the image, markup or other data to
    /// which this construct refers. One can only specify the 'Content'
    /// or the 'Href' but not both.
    /// </summary>
    string Content { get; }

    /// <summary>
    /// Returns the Content in inner XML format
    /// </summary>
    string ContentInnerXML { get; }

    /// <summary> 
    /// If the value attribute of the parent element of this construct 
    /// is contained within the 'Exdata' object, this indicates the MIME
    /// type of the data contained within the xml xfa:CDATASection> element; 
    /// otherwise it has the value 'text/html'.  This attribute is optional
    /// for values that are contained within the 'Exdata' element and follow
    /// the XFA text rules (indicating it def is 'text/xml'), but mandatroy 
    /// otherwise.
    /// </summary>
    string ContentType { get; }

    /// <summary>
    /// URI that refers to the data to which this construct refers.
    /// One can only specify the 'Content' or the 'Href' but not
    /// both.
    /// </summary>
    string HRef { get; }
        
    /// <summary>
    /// Number of characters allowed in the Exdata
    /// </summary>
    IInteger MaxLength { get; }

    /// <summary>
    /// Returns the RID attribute
    /// </summary>
    string Rid { get; }

    /// <summary>
    /// Determines the Exdata content's encoding type if 
    /// defined
    /// </summary>
    TransferEncoding TransferEncoding { get; }
  }
}
