/*
 * Carries a group's name before and after a rename. Unlike the other event payloads here, this
 * class does not derive from EventArgs.
 */
namespace Mirilix.Windows.Tabs.Studio
{
	public class RenamedGroupEventArgs
	{
		private readonly string mOriginalGroupName;
		private readonly string mUpdatedGroupName;

		public RenamedGroupEventArgs(string originalGroupName, string updatedGroupName)
		{
			mOriginalGroupName = originalGroupName;
			mUpdatedGroupName = updatedGroupName;
		}

		public string OriginalGroupName
		{
			get { return mOriginalGroupName; }
		}

		public string UpdatedGroupName
		{
			get { return mUpdatedGroupName; }
		}
	}
}
