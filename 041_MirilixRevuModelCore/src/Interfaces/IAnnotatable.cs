using Mirilix.Core.Graphics;

namespace Mirilix.Revu.Model.Core.Interfaces
{
	/// <summary>
	/// Allows an object to be annotated.
	/// </summary>
	public interface IAnnotatable
	{
		/// <summary>
		/// Gets the offset.
		/// </summary>
		BBPointF Offset { get; }
		/// <summary>
		/// Gets the height.
		/// </summary>
		float Height { get; }
		/// <summary>
		/// Gets the width.
		/// </summary>
		float Width { get; }

		/// <summary>
		/// Normalizes the specified x and y.
		/// </summary>
		/// <param name="pX">The p x.</param>
		/// <param name="pY">The p y.</param>
		/// <returns></returns>
		BBPointF Normalize(float pX, float pY);

		/// <summary>
		/// Adds the polygon.
		/// </summary>
		/// <param name="pPoints">The p points.</param>
		/// <param name="pType">Type of the p.</param>
		/// <param name="pFillColor">Color of the p fill.</param>
		/// <param name="pFillOpacity">The p fill opacity.</param>
		/// <param name="pSubject">The p subject.</param>
		/// <param name="pLocked">if set to <c>true</c> [p locked].</param>
		void AddPolygon(System.Collections.Generic.List<BBPointF> pPoints, Types.Core.Enums.AnnotationType pType, Mirilix.Core.Graphics.BBColor pFillColor, float pFillOpacity, string pSubject, bool pLocked);

		/// <summary>
		/// Rotation of the annotatable surface, which points and polygons have to take into
		/// account.
		/// </summary>
		int Rotation { get; }
	}
}
