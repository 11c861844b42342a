/*
 * Represents a recordSet element of a query. It carries five attributes (bofAction,
 * cursorLocation, cursorType, eofAction and lockType) plus a collection of extras children, each
 * exposed through a read-only property.
 */
using System;

using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.SOM;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMSourceSet
{
  [DOMXFAName( RecordSet.TagName )]
  class RecordSet : SourceSetElement
  {
    #region Constants

    public const String TagName = "recordSet";
    #endregion

    #region Fields

    /// <summary>
    /// None of the five attribute fields has an initializer, so each holds its type's default value
    /// until something assigns it.
    /// </summary>
    [XFAXMLProperty( "bofAction" )]
    BofAction bofAction;

    [XFAXMLProperty( "cursorLocation" )]
    CursorLocation cursorLocation;

    [XFAXMLProperty( "cursorType" )]
    CursorType cursorType;

    [XFAXMLProperty( "eofAction" )]
    EofAction eofAction;

    [XFAXMLProperty( "lockType" )]
    LockType lockType;

    /// <summary>
    /// Extras start as an empty collection, so the getter returns a usable collection before any
    /// child is added.
    /// </summary>
    [XFAXMLChild( Extras.TagName )]
    Children<Mirilix.XFA.DOMTemplate.Extras> extrass = new Children<Mirilix.XFA.DOMTemplate.Extras>();

    #endregion

    #region Properties

    #endregion
    #region Constructors,destructors,initialization
    public RecordSet( SourceSetElement parent )
      : base( parent)
    {

    }
    /// <summary>
    /// Builds a record set with no parent.
    /// </summary>
    public RecordSet()
    :this(null)
    {

    }

    #endregion

    public BofAction BofAction
    {
      get
      {
        return this.bofAction;
      }
    }

    public CursorLocation CursorLocation
    {
      get
      {
        return this.cursorLocation;
      }

    }

    public CursorType CursorType
    {
      get
      {
        return this.cursorType;
      }
    }

    public EofAction EofAction
    {
      get
      {
        return this.eofAction;
      }
    }

    public LockType LockType
    {
      get
      {
        return this.lockType;
      }
    }

    public Children<Mirilix.XFA.DOMTemplate.Extras> Extrass
    {
      get
      {
        return this.extrass;
      }
    }
  }
}
