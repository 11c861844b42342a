using System.Linq;

using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
	/// <summary>
	/// Creates a named group owned by the caller; the caller's own groups must not already hold the name.
	/// </summary>
	public class StudioOperationCreateGroup : AStudioOperation<CreateGroupRequest>
	{
		public StudioOperationCreateGroup(StudioOperationParams<CreateGroupRequest> opParams)
			: base(opParams)
		{
		}

		public override StudioResponse Execute()
		{
			if (!ValidateClientCompatibility(UserAgent)) {
				throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
			}

			CreateGroup();

			return null;
		}

		private void CreateGroup()
		{
			User owner = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);

			if (this.DbContext.Groups.Any(g => g.Owner.UserID == owner.UserID && g.Name == this.Request.GroupName)) {
				throw new StudioException(CErrorCodes.ERROR_C_GROUP_EXISTS);
			}

			Group group = new Group();
			group.Name = this.Request.GroupName;
			group.Owner = owner;
			this.DbContext.Groups.Add(group);
			this.DbContext.SaveChanges();
		}

		public override bool ValidateClientCompatibility(string userAgent)
		{
			return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
		}
	}
}
