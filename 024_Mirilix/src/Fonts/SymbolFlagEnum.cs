/*
 * Says whether a font is symbolic; the default value, zero, is Symbolic, not Unknown.
 */
namespace Mirilix.Fonts {

	public enum SymbolFlagEnum {
		Symbolic = 0,
		NotSymbolic = 1,
		Unknown = 2
	}
}
