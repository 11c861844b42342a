/*
 * Represents a map element of a query, holding its bind and from attributes as read-only character
 * data.
 */
using System;

using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.SOM;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMSourceSet
{
  [DOMXFAName( Map.TagName )]
  class Map : SourceSetElement
  {
    #region Constants
    public const String TagName = "map";
    #endregion
    #region Fields

    /// <summary>
    /// Neither attribute field has an initializer, so each reads as null until assigned.
    /// </summary>
    [XFAXMLProperty( "bind" )]
    CData bind;

    [XFAXMLProperty( "from" )]
    CData from;

    #endregion
    #region Properties

    #endregion
    #region Constructors,destructors,initialization
    public Map( SourceSetElement parent )
      : base( parent )
    {
    }

    /// <summary>
    /// Creates a map with no parent.
    /// </summary>
    public Map()
    : this( null )
    {
    }

    #endregion

    public CData Bind
    {
      get
      {
        return this.bind;
      }
    }

    public CData From
    {
      get
      {
        return this.from;
      }
    }
  }
}
