/*
 * Represents a connectString element with no fields of its own. Its text and its use and usehref
 * attributes come from the fields inherited from SourceSetElement.
 */
using System;

using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.SOM;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMSourceSet
{
  [DOMXFAName( ConnectString.TagName )]
  class ConnectString : SourceSetElement
  {
    #region Constants

    public const String TagName = "connectString";
    #endregion

    #region Fields

    #endregion

    #region Properties

    #endregion

    #region Constructors/destructors/initializiation

    public ConnectString( SourceSetElement parent )
      : base( parent )
    {
    }

    /// <summary>
    /// Builds one with no parent.
    /// </summary>
    public ConnectString()
      :this(null)
    {
    }
    #endregion
  }
}
