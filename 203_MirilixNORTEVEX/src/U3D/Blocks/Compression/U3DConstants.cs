/*
 * Numeric constants shared by the compression code. ContextManager uses Context8 and StaticFull to
 * tell adaptive contexts from static ones.
 */
namespace Mirilix.NORTEVEX.U3D.Blocks.Compression
{
	public class U3DConstants
	{
		public const uint Context8 = 0;
		/// <summary>
		/// Context ids up to this value get adaptive tables. For ids above it, the total range is
		/// the id minus this value.
		/// </summary>
		public const uint StaticFull = 0x400;
		public const uint MaxRange = 0x43ff;
		public const uint SizeBuff = 0x400;
		public const uint DataSizelnitial = 0x10;
		public const uint HalfMask = 0x8000;
		public const uint NotHalfMask = 0x7FFF;
		public const uint QuarterMask = 0x4000;
		public const uint NotThreeQuarterMask = 0x3FFF;
		public static readonly uint[] Swap8 = new uint [] { 0x00, 0x08, 0x04, 0x0C, 0x02, 0x0A, 0x06, 0x0E, 0x1, 0x9, 0x5, 0xD,  0x3, 0xB, 0x7, 0xF };
	}
}
