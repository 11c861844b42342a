namespace Mirilix.Core.Utilities.MediaFoundation;

/// <summary>
/// pValue is a signed 16-bit value, -32768 to 32767.
/// </summary>
public delegate void AudioSampleHandler(short pValue);
