/*
 * Represents the password element of a connect. Any value it carries is held in the inherited
 * content field and read through Content.
 */
using System;

using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.SOM;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMSourceSet
{
  [DOMXFAName( Password.TagName )]
  class Password : SourceSetElement
  {
    #region Constants
    public const String TagName = "password";
    #endregion

    #region Fields

    #endregion

    #region Properties

    #endregion

    #region Constructors,destructors,nitiailization
    public Password( SourceSetElement parent )
      : base( parent )
    {
    }

    /// <summary>
    /// Builds it without a parent.
    /// </summary>
    public Password()
      :this(null)
    {
    }

    #endregion
  }
}
