/*
 * Represents a command element of a source. It holds a single field each for the delete, insert,
 * query and update child elements, plus a timeout attribute, all exposed through read-only
 * properties.
 */
using System;

using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMSourceSet
{
  [DOMXFAName( Command.TagName )]
  class Command : SourceSetElement
  {
    #region Constants

    public const String TagName = "command";

    #endregion

    #region Fields


    [XFAXMLElement( Delete.TagName )]
    Delete delete;

    [XFAXMLElement( Insert.TagName )]
    Insert insert;

    [XFAXMLElement( Query.TagName )]
    Query query;

    [XFAXMLElement( Update.TagName )]
    Update update;

    /// <summary>
    /// Defaults to 30. The four child fields have no initializer and read as null until assigned.
    /// </summary>
    [XFAXMLProperty( "timeout" )]
    Integer timeout = new Integer(30);

    #endregion

    #region Properties


    #endregion
    #region Constructors,destructors,initialization
    public Command( SourceSetElement parent )
      : base( parent )
    {
    }

    /// <summary>
    /// Builds a command with no parent by passing null down the constructor chain.
    /// </summary>
    public Command()
      :this(null)
    {
    }
    #endregion

    public Integer Timeout
    {
      get
      {
        return this.timeout;
      }
    }

    public Delete Delete
    {
      get
      {
        return this.delete;
      }
    }

    public Insert Insert
    {
      get
      {
        return this.insert;
      }
    }

    public Query Query
    {
      get
      {
        return this.query;
      }
    }

    public Update Update
    {
      get
      {
        return this.update;
      }
    }
  }
}
