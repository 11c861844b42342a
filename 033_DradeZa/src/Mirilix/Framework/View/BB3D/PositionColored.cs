/*
 * Pairs a BBVector3 position with a color held as a packed ARGB int. Color and BBColor4 inputs are
 * converted through ToArgb, so every vertex stores the same integer form.
 */
using System.Drawing;

using Mirilix.NORTEVEX;

namespace Mirilix.Framework.View.BB3D
{
	public struct PositionColored
	{
		public BBVector3 Position;
		public int DiffuseColor;

		public PositionColored(BBVector3 pPosition)
		{
			Position = pPosition;
			// -1 has every bit set, which as packed ARGB is opaque white.
			DiffuseColor = -1;
		}
		public PositionColored(BBVector3 pPosition, int pColor)
		{
			Position = pPosition;
			DiffuseColor = pColor;
		}
		public PositionColored(BBVector3 pPosition, Color pColor)
		{
			Position = pPosition;
			DiffuseColor = pColor.ToArgb();
		}
		public PositionColored(BBVector3 pPosition, BBColor4 pColor)
		{
			Position = pPosition;
			DiffuseColor = pColor.ToArgb();
		}
	}
}
