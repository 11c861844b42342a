namespace Mirilix.Core.Utilities.MediaFoundation;
/// <summary>
/// Ordered Low &lt; Medium &lt; High, so numeric comparison ranks resolution.
/// </summary>
public enum CameraResolution
{
    Low = 0,
    Medium = 1,
    High = 2
}
