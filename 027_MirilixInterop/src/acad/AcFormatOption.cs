/*
 * Format option bits: None is 0 and the others are powers of two.
 */
namespace Mirilix.Interop.acad
{
	public enum AcFormatOption
	{
		kFormatOptionNone = 0,
		acForEditing = 1,
		acForExpression = 2,
		acUseMaximumPrecision = 4,
		acIgnoreMtextFormat = 8,
	}
}
