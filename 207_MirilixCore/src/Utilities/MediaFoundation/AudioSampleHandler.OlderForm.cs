namespace Mirilix.Core.Utilities.MediaFoundation
{
	/// <summary>
	/// Parameter is short because the IEEE bit representation is Little Endian.
	/// </summary>
	/// <param name="pValue">The short value of a single bit of audio.</param>
	public delegate void AudioSampleHandler(short pValue);
}
