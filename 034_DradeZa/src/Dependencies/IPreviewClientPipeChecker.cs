/*
 * Declares a bool check of preview client pipes and their finalization.
 */
namespace DradeZa.Dependencies
{
	public interface IPreviewClientPipeChecker
	{
		bool CheckPipes();
		void FinializePipes();
	}
}
