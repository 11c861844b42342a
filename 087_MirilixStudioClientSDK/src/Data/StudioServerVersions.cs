/*
 * Versions start at 1, so Version2_0 is implicitly 2 and 0 names no member.
 */
namespace Mirilix.Studio.Client.SDK.Data
{
	public enum StudioServerVersions
	{
		Version1_0 = 1,
		Version2_0
	}
}
