/*
 * Represents an insert element of a command and relies entirely on SourceSetElement for content
 * and attributes; only the tag name differs.
 */
using System;

using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.SOM;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMSourceSet
{
  [DOMXFAName(Insert.TagName)]
  class Insert : SourceSetElement
  {
    #region Constants

    public const String TagName = "insert";
    #endregion

    #region Fields
    #endregion

    #region Properties

    #endregion

    #region Constructors, destructors,initializations
    public Insert( SourceSetElement parent )
      : base(parent)   
    {
    }
    /// <summary>
    /// Chains to the parent constructor with null.
    /// </summary>
    public Insert()
    :this(null)
    {
    }

    #endregion
  }
}
