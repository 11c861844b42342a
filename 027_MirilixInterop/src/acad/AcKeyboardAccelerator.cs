/*
 * Keyboard accelerator preference: classic (0) or custom (1).
 */
namespace Mirilix.Interop.acad
{
	public enum AcKeyboardAccelerator
	{
		acPreferenceClassic = 0,
		acPreferenceCustom = 1,
	}
}
