/*
 * Abstract template base for break elements. It declares read-only leader, startNew, target,
 * target type, trailer and script properties that each subclass must implement.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.SOM;
namespace Mirilix.XFA.DOMTemplate
{
  abstract class BreakBase : TemplateElement
  {
    public BreakBase( TemplateElement parent )
      : base( parent )
    {
    }

    /// <summary>
    /// Chains to the parent constructor with null, giving a break with no parent.
    /// </summary>
    public BreakBase()
      :this(null)
    {
    }

    #region Properties

    public abstract CData Leader
    {
      get;
    }

    public abstract StartNew StartNew
    {
      get;
    }

    public abstract LayoutTarget Target
    {
      get;
    }

    public abstract BreakPlacement TargetType
    {
      get;
    }

    public abstract CData Trailer
    {
      get;
    }

    public abstract Script Script
    {
      get;
    }
    #endregion
  }
}
