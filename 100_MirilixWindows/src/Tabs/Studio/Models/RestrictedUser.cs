/*
 * An organization unit that also carries a restricted-access status, which is read and set through
 * Access.
 */
using Mirilix.Studio.Client;
namespace Mirilix.Windows.Tabs.Studio.Models
{
	#region Restricted Users

	public class RestrictedUser : OrganizationUnit
	{
		private RestrictedStatusEnum m_Status;
		public RestrictedStatusEnum Access
		{
			get
			{
				return m_Status;
			}
			set
			{
				m_Status = value;

			}

		}

		public RestrictedUser()
			: base()
		{
			// Nothing to do
		}
	}

	#endregion
}
