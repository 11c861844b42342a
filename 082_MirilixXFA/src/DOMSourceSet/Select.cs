/*
 * Represents a select element of a query. It has no fields of its own, so any text it holds sits
 * in the inherited content field read by Content.
 */
using System;

using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.SOM;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMSourceSet
{
  [DOMXFAName( Select.TagName )]
  class Select : SourceSetElement
  {
    #region Constants

    public const String TagName = "select";
    #endregion

    #region Fields

    #endregion

    #region Properties

    #endregion

    #region Constructors,destructors,initialization
    public Select( SourceSetElement parent )
      : base( parent )
    {
    }

    /// <summary>
    /// Parentless constructor.
    /// </summary>
    public Select()
      :this(null)
    {
    }
    #endregion
  }
}
