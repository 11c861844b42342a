/*
 * Accepts a project name of at most 60 characters; a null name throws.
 */
namespace Mirilix.Windows.Tabs.Studio.Specifications
{
	public class ProjectNameLengthSpecification : ISpecification<string>
	{
		public bool IsSpecifiedBy(string target)
		{
			return target.Length <= 60;
		}
	}
}
