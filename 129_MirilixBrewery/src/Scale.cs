using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Brewery;

/// <summary>
/// Describes a scale
/// </summary>
internal class Scale
{
    /// <summary>
    /// Scale's Name or innerText.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Associated pdf viewport object id.
    /// </summary>
    public long? ViewPortId { get; set; }

    /// <summary>
    /// Scale's value
    /// </summary>
    public double ScaleFactor { get; set; }

    /// <summary>
    /// Scales page unit
    /// </summary>
    public MeasureUnitItemKnown PageUnit { get; set; }

    /// <summary>
    /// Scale's view unit
    /// </summary>
    public MeasureUnitItemKnown ViewUnit { get; set; }

    /// <summary>
    /// Scale's measurement accuracy
    /// </summary>
    public double Accuracy { get; set; }

    /// <summary>
    /// Lower left corner of scale where it exists.
    /// </summary>
    public BBPointF LowerLeftCorner { get; set; }

    /// <summary>
    /// Upper right corner of scale where it exists.
    /// </summary>
    public BBPointF UpperRightCorner { get; set; }
}

/// <summary>
/// A helper class to allow for transmitting room information
/// </summary>
internal class ViewSpace
{
    /// <summary>
    /// Room Name
    /// </summary>
    public string RoomName { get; set; }

    /// <summary>
    /// The points of the room in view space.
    /// </summary>
    public List<BBPointF> SpacePoints { get; set; }

    /// <summary>
    /// The points of the room's markup in view space.
    /// </summary>
    public List<BBPointF> MarkupPoints { get; set; }
}
