/*
 * Exposes a list of polygon point items through the Verts property.
 */
using DradeZa.Annotations;
using System.Collections.Generic;

namespace Mirilix.Windows.Tabs
{
    public interface ISegmentsInteraction
    {
        List<PolyPointItem> Verts { get; }
    }
}
