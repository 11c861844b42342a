/*
 * Represents the connect element of a source. It holds the delayedOpen and timeout attributes,
 * single connectString, password and user child elements, and a collection of extras children, all
 * exposed through read-only properties.
 */
using System;

using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.SOM;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMSourceSet
{
  [DOMXFAName( Connect.TagName )]
  class Connect : SourceSetElement
  {
    #region Constants
    public const String TagName = "connect";
    #endregion
    #region Fields

    /// <summary>
    /// Has no initializer, so it is null until assigned; the same holds for connectString, password
    /// and user.
    /// </summary>
    [XFAXMLProperty( "delayedOpen" )]
    CData delayedOpen;

    /// <summary>
    /// Represents an estimate of the time required to open a connection
    /// to a source.
    /// </summary>
    [XFAXMLProperty( "timeout" )]
    Integer timeout = new Integer(15);

    [XFAXMLElement( ConnectString.TagName )]
    ConnectString connectString;

    [XFAXMLElement( Password.TagName )]
    Password password;

    [XFAXMLElement( User.TagName )]
    User user;

    /// <summary>
    /// Unlike the single child fields, extras can repeat, so they are kept in a collection that
    /// starts empty rather than null.
    /// </summary>
    [XFAXMLChild( Extras.TagName )]
    Children<Mirilix.XFA.DOMTemplate.Extras> extrass = new Children<Mirilix.XFA.DOMTemplate.Extras>();

    #endregion

    #region Properties

    #endregion
    #region Constructors,destructors,initialization
    public Connect( SourceSetElement parent )
      : base( parent )
    {
    }

    /// <summary>
    /// Builds a connect element with no parent.
    /// </summary>
    public Connect()
    :this(null)
    {
    }

    #endregion


    public CData DelayedOpen
    {
      get
      {
        return this.delayedOpen;
      }
    }

    public Integer Timeout
    {
      get
      {
        return this.timeout;
      }
    }

    public ConnectString ConnectString
    {
      get
      {
        return this.connectString;
      }
    }

    public Password Password
    {
      get
      {
        return this.password;
      }
    }

    public User User
    {
      get
      {
        return this.user;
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
