/*
 * Bit flags for choosing which views to add, each side in orthographic or perspective form. A
 * Replace_Views bit and preset combinations go with them.
 */
namespace Mirilix.NavisworksPlugin2011
{
	[System.FlagsAttribute()]
	public enum View3DAddType : uint
	{
		None				= 0,
		Left_Orthoginal		= 1<<0,
		Left_Perspective	= 1<<1,
		Top_Orthoginal		= 1<<2,
		Top_Perspective		= 1<<3,
		Front_Orthoginal	= 1<<4,
		Front_Perspective	= 1<<5,
		Iso_Orthoginal		= 1<<6,
		Iso_Perspective     = 1<<7,
		Right_Orthoginal    = 1<<8,
		Right_Perspective   = 1<<9,
		Back_Orthoginal     = 1<<10,
		Back_Perspective    = 1<<11,
		Bottom_Orthoginal   = 1<<12,
		Bottom_Perspective  = 1<<13,

		/// <summary>
		/// Sits at bit 28, apart from the view bits 0–13, so it can be ORed with any set of views.
		/// </summary>
		Replace_Views       = 1<<28,

		/// <summary>
		/// Presets are ORs of single bits; for example, 1|4|16|64 gives 85 for LTFI_Orthoginal.
		/// </summary>
		LTFI_Orthoginal					= Left_Orthoginal | Top_Orthoginal | Front_Orthoginal | Iso_Orthoginal,
		LTFI_Perspective				= Left_Perspective | Top_Perspective | Front_Perspective | Iso_Perspective,
		LTF_Orthoginal_I_Perspective	= Left_Orthoginal | Top_Orthoginal | Front_Orthoginal | Iso_Perspective,
		LTF_Perspective_I_Orthoginal	= Left_Perspective | Top_Perspective | Front_Perspective | Iso_Orthoginal,
		/// <summary>
		/// All six orthographic sides: 1+4+16+256+1024+4096 = 5397.
		/// </summary>
		LTFRBB_Orthoginal				= Left_Orthoginal | Top_Orthoginal | Front_Orthoginal | Right_Orthoginal |
                                          Back_Orthoginal | Bottom_Orthoginal,
	}
}
