/*
 * Measurement system: English (0) or metric (1).
 */
namespace Mirilix.Interop.acad
{
	public enum AcMeasurementUnits
	{
		acEnglish = 0,
		acMetric = 1,
	}
}
