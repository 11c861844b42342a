/*
 * Represents one source in a source set. It holds a single connect child element plus collections
 * of bind and command children, exposed through read-only properties.
 */
using System;

using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.SOM;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMSourceSet
{
  [DOMXFAName( Source.TagName )]
  class Source : SourceSetElement
  {
    #region Constants

    public const String TagName = "source";

    #endregion
    #region Fields

    /// <summary>
    /// Has no initializer, so Connect returns null until a connect element is assigned.
    /// </summary>
    [XFAXMLElement( Connect.TagName )]
    Connect connect;

    /// <summary>
    /// Binds and commands may each appear many times, so both start as empty collections.
    /// </summary>
    [XFAXMLChild(Bind.TagName)]
    Children<Bind> binds = new Children<Bind>();

    [XFAXMLChild( Command.TagName )]
    Children<Command> commands = new Children<Command>();

    #endregion

    #region Properties

    #endregion

    #region Constructors,destructors,initialization
    public Source( SourceSetElement parent )
      : base( parent )
    {
    }

    public Source()
    :this(null)
    {
    }
    #endregion

    public Connect Connect
    {
      get
      {
        return this.connect;
      }
    }

    public Children<Bind> Binds
    {
      get
      {
        return this.binds;
      }
    }

    public Children<Command> Commands
    {
      get
      {
        return this.commands;
      }
    }
  }
}
