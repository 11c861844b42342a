/*
 * Represents the user element of a connect. Any value it carries is held in the inherited content
 * field and read through Content.
 */
using System;

using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.SOM;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMSourceSet
{
  [DOMXFAName( User.TagName )]
  class User : SourceSetElement
  {
    #region Constants

    public const String TagName = "user";
    #endregion

    #region Fields

    #endregion

    #region Properties

    #endregion

    #region Constructors,destructors,initialization
    public User( SourceSetElement parent )
      : base( parent )
    {
    }

    /// <summary>
    /// Parentless constructor that passes null up the chain.
    /// </summary>
    public User()
      :this(null)
    {
    }
    #endregion
  }
}
