using Mirilix.Core.Graphics;

namespace Mirilix.Types.Core.Interfaces
{
	/// <summary>
	/// Represents an item in a polygon composed of points and optional control points.
	/// </summary>
	public interface IPolyPointItem
	{
		/// <summary>
		/// Gets or sets the point of the polygon.
		/// </summary>
		BBPointF Point
		{
			get;
			// Settable so editors can move a vertex; the control points are separate properties
			// and are not implied to move with it.
			set;
		}

		/// <summary>
		/// Gets or sets the previous control point of the polygon.
		/// </summary>
		BBPointF ControlPointPrev
		{
			get;
			// Meaningful only when HasControlPointPrev is true; callers should check that flag
			// before using the value.
			set;
		}

		/// <summary>
		/// Gets or sets the next control point of the polygon.
		/// </summary>
		BBPointF ControlPointNext
		{
			get;
			// Meaningful only when HasControlPointNext is true; callers should check that flag
			// before using the value.
			set;
		}

		/// <summary>
		/// Indicates whether the polygon is smooth.
		/// </summary>
		/// <remarks>
		/// When the value of this property is true, the polygon will have smooth curves and transitions between its points.
		/// </remarks>
		bool IsSmooth
		{
			get;
		}

		/// <summary>
		/// Gets a value indicating whether the polygon item has a previous control point.
		/// </summary>
		/// <value>
		/// <c>true</c> if the polygon item has a previous control point; otherwise, <c>false</c>.
		/// </value>
		bool HasControlPointPrev
		{
			get;
		}

		/// <summary>
		/// Gets a value indicating whether the polygon has a next control point.
		/// </summary>
		bool HasControlPointNext
		{
			get;
		}

		/// <summary>
		/// Indicates whether the polygon item has any control points.
		/// </summary>
		/// <value>
		/// <c>true</c> if the polygon item has control points; otherwise, <c>false</c>.
		/// </value>
		bool HasControlPoints
		{
			// Read-only, so it is derived by the implementer rather than stored through this
			// contract.
			get;
		}
	}
}
