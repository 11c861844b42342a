/*
 * Represents an update element under a command. Beyond its tag name it adds nothing, inheriting
 * content and attributes from SourceSetElement.
 */
using System;

using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.SOM;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMSourceSet
{
  [DOMXFAName( Update.TagName )]
  class Update : SourceSetElement
  {
    #region Constants
    public const String TagName = "update";
    #endregion

    #region Fields

    #endregion

    #region Properties

    #endregion

    #region Constructors,destructors,initialization
    public Update( SourceSetElement parent )
      : base( parent )
    {
    }

    /// <summary>
    /// Builds it with no parent.
    /// </summary>
    public Update()
      :this(null)
    {
    }
    #endregion
  }
}
