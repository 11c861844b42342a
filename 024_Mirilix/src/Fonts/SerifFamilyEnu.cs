/*
 * Classifies a typeface's style; Unknown, being zero, is the enum's default value.
 */
namespace Mirilix.Fonts {

	public enum SerifFamilyEnu {
		Unknown = 0,
		SansSerif = 1,
		Serif = 2,
		Script = 3,
		Ornamentals = 4,
		Symbolic = 5
	}
}
