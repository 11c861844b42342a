using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using Mirilix.Core.NORTEVEX.PRC.Types.Graphics;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology;

namespace Mirilix.Core.NORTEVEX.Meshing
{
  public class Part3DData
  {
    public string Name;
    public BBMatrix44 ParentTransform;
    PRCStyle Style;
    PRCGraphicsInformation Graphics;
    PRCTopoContext Context;

    public Part3DData(string pName, BBMatrix44 pParentTransform, PRCStyle style)
    {
      Name = pName;
      ParentTransform = pParentTransform;
      Style = style;
      Graphics = null;
      Context = null;
    }

    /// <summary>
    /// Styles come from Graphics and Context; Context must be non-null whenever Graphics is.
    /// </summary>
    public Part3DData(string pName, BBMatrix44 pParentTransform, PRCGraphicsInformation pGraphics, PRCTopoContext pContext)
    {
      Name = pName;
      ParentTransform = pParentTransform;
      Style = null;
      Graphics = pGraphics;
      Context = pContext;
    }

    /// <summary>
    /// Returns the fixed Style when no Graphics was given.
    /// </summary>
    public PRCStyle GetStyle()
    {
      // Do we already have the style stored with the Part3DData?
      if (Graphics == null)
      {
        return Style;
      }

      // Using an index that is iterated through each element, read them in order
      // Since each Part3DData represents one and only one part (element), and each element stores its own style,
      // then we can use an increasing index to grab them
      if (Graphics.ElementIndex >= Graphics.ElementCount)
      {
        // This may be called too many times, index check
        return null;
      }

      // Reading advances the shared ElementIndex on Graphics, so every call consumes the next
      // element; calling twice for one part skips an element for the next caller.
      PRCElementInformation eltInfo = Graphics.Elements[(int)Graphics.ElementIndex++];

      // An element without graphics, or a line style index of -1, yields null; the index has still
      // moved on.
      if (eltInfo.HasGraphics && eltInfo.Graphics.IndexOfLineStyle != -1)
      {
        return Context.FileStructure.GetStyle(eltInfo.Graphics.IndexOfLineStyle);
      }

      return null;
    }
  }
}
