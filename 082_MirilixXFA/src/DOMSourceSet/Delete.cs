/*
 * Represents a delete element under a command. It adds nothing to SourceSetElement beyond its tag
 * name and two constructors.
 */
using System;

using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.SOM;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMSourceSet
{
  [DOMXFAName(Delete.TagName)]
  class Delete : SourceSetElement
  {
    #region Constants
    public const String TagName = "delete";
    #endregion

    #region Fields

    #endregion
    #region Properties

    #endregion
    #region Constructors,destructors,initialization

    public Delete( SourceSetElement parent )
      : base( parent )
    {
    }

    /// <summary>
    /// Parentless variant of the constructor above.
    /// </summary>
    public Delete()
      :this(null)
    {
    }
    #endregion
  }
}
