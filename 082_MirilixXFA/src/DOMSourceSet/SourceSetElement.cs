/*
 * Serves both as the sourceSet root element and as the base class of the source-set element
 * classes. Each of them inherits character content, the use and usehref attributes, a sources
 * collection, and the source-set root SOM expression.
 */
using System;

using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.SOM;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMSourceSet
{
  [DOMXFAName( SourceSetElement.TagName )]
  class SourceSetElement : DOMElement
  {
    #region Constants

    public const String TagName = "sourceSet";

    #endregion
    #region Fields

    [XFAXMLPCData]
    protected CData content;

    [XFAXMLProperty( "use" )]
    CData use;

    [XFAXMLProperty( "usehref" )]
    CData useHref;

    [XFAXMLChild( Source.TagName )]
    Children<Source> sources = new Children<Source>();

    #endregion
    #region Properties


    /// <summary>
    /// Turns the parsed character data into a string by calling ToString on content.
    /// </summary>
    public String Content
    {
      get
      {
        return this.content.ToString();
      }
    }

    #endregion
    #region Constructors,destructors,initialization

    public SourceSetElement()
      :this(null)
    {
    }
    public SourceSetElement( SourceSetElement parent )
      : base( parent )
    {
    }

    #endregion
    /// <summary>
    /// The subclasses here do not override this, so each of them reports the source-set root name.
    /// </summary>
    public override SOMExpression RootSOMExpression
    {
      get
      {
        return SOMExpression.SourceSetRootNodeName;
      }
    }

    public CData Use
    {
      get
      {
        return this.use;
      }
    }

    public CData UseHref
    {
      get
      {
        return this.useHref;
      }
    }

    public Children<Source> Sources
    {
      get
      {
        return this.sources;
      }
    }
  }
}
