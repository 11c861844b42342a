using System.Linq;

using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
	public class RenameGroupRequest
	{
		private string m_userToken;
		public string UserToken {
			get { return m_userToken; }
			set { m_userToken = value; }
		}

		private string m_oldName;
		public string OldName {
			get { return m_oldName; }
			set { m_oldName = value; }
		}

		private string m_newName;
		public string NewName {
			get { return m_newName; }
			set { m_newName = value; }
		}
	}
	
	/// <summary>
	/// Permits the caller to change the group's name
	/// </summary>
	public class StudioOperationRenameGroup : AStudioOperation<RenameGroupRequest>
	{
		public StudioOperationRenameGroup(StudioOperationParams<RenameGroupRequest> opParams)
			: base(opParams)
		{
		
		}

		public override StudioResponse Execute()
		{
			if (!ValidateClientCompatibility(UserAgent)) {
				throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
			}

			RenameGroup();

			return null;
		}

		private void RenameGroup()
		{
			// -- implementation -- //
			// Fetch the User
			// Fetch the group by user and old name
			// Validate Request
			//	Old name must exist
			// Rename the Group

			var fromUser = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);

			// The group is found by name among the caller's own groups only, so a user cannot
			// rename someone else's group. If the user has two groups with the same old name, only
			// the first is renamed.
			var fromUserGroup = fromUser.Groups.Where(g=>g.Name == this.Request.OldName).FirstOrDefault();
			if (fromUserGroup == null) {
				//If they are trying to rename a group that they dont have, they are frauding or an error has occurred.
				throw new StudioException(CErrorCodes.ERROR_C_NOGROUP);
			}

			//Do it!
			fromUserGroup.Name = this.Request.NewName;
			// No check is made on the new name here. Whether it may be empty or duplicate is left
			// to the database.
			this.DbContext.SaveChanges();
		}

		public override bool ValidateClientCompatibility(string userAgent)
		{
			return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
		}
	}
}
