/*
 * Callback receiving one audio sample as a signed 16-bit value.
 */
namespace Mirilix.Utilities.MediaFoundation
{
	public delegate void AudioSampleHandler(short pValue);
}
