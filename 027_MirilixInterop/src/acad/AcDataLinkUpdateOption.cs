/*
 * Data link update options: None is 0 and each other member is a single high bit, so they combine
 * by OR.
 */
namespace Mirilix.Interop.acad
{
	public enum AcDataLinkUpdateOption
	{
		acUpdateOptionNone = 0,
		acUpdateOptionOverwriteContentModifiedAfterUpdate = 131072,
		acUpdateOptionOverwriteFormatModifiedAfterUpdate = 262144,
		acUpdateOptionUpdateFullSourceRange = 524288,
		acUpdateOptionIncludeXrefs = 1048576,
	}
}
