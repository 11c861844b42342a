/*
 * Represents a query element of a command. It holds a commandType attribute, single recordSet and
 * select child elements, and a collection of map children, all read-only from outside.
 */
using System;

using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.SOM;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMSourceSet
{
  [DOMXFAName( Query.TagName )]
  class Query : SourceSetElement
  {
    #region Constants

    public const String TagName = "query";

    #endregion
    #region Fields

    /// <summary>
    /// Has no initializer, so it holds default(CommandType) until assigned; recordSet and select
    /// likewise start as null.
    /// </summary>
    [XFAXMLProperty( "commandType" )]
    CommandType commandType;

    [XFAXMLElement( RecordSet.TagName )]
    RecordSet recordSet;

    [XFAXMLElement( Select.TagName )]
    Select select;

    /// <summary>
    /// Starts as an empty collection rather than null.
    /// </summary>
    [XFAXMLChild( Map.TagName )]
    Children<Map> maps = new Children<Map>();

    #endregion

    #region Properties

    #endregion
    #region Constructors,destructors,initialization
    public Query( SourceSetElement parent )
      : base( parent )
    {
    }

    public Query()
      :this(null)
    {
    }

    #endregion

    public CommandType CommandType
    {
      get
      {
        return this.commandType;
      }
    }

    public RecordSet RecordSet
    {
      get
      {
        return this.recordSet;
      }
    }

    public Select Select
    {
      get
      {
        return this.select;
      }
    }

    public Children<Map> Maps
    {
      get
      {
        return this.maps;
      }
    }
  }
}
