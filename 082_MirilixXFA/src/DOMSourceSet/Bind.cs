/*
 * Represents a bind element of a source. Its ref, contentType and transferEncoding attributes are
 * held in fields tagged with their XML names and exposed through read-only properties.
 */
using System;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.SOM;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMSourceSet
{
  [DOMXFAName(Bind.TagName)]
  class Bind : SourceSetElement
  {
    #region Constants

    public const String TagName = "bind";

    #endregion

    #region Fields
    [XFAXMLProperty( "ref" )]
    CData _ref;

    /// <summary>
    /// contentType starts empty and transferEncoding starts as None; _ref has no initializer, so it
    /// is null until something assigns it.
    /// </summary>
    [XFAXMLProperty( "contentType" )]
    CData contentType= string.Empty;

    [XFAXMLProperty( "transferEncoding" )]
    TransferEncoding transferEncoding =  TransferEncoding.None;

    #endregion

    #region Properties

    #endregion

    #region Constructors,destructors,initialization
    public Bind( SourceSetElement parent )
      : base( parent )
    {
    }

    /// <summary>
    /// Builds a bind with no parent.
    /// </summary>
    public Bind()
      :this(null)
    {
    }
    #endregion

    public CData ContentType
    {
      get
      {
        return this.contentType;
      }
    }

    public CData Ref
    {
      get
      {
        return this._ref;
      }
    }

    public TransferEncoding TransferEncoding
    {
      get
      {
        return this.transferEncoding;
      }
    }
  }
}
