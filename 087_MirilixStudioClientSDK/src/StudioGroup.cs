using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Studio.API.Model;

namespace Mirilix.Studio.Client.SDK
{
	/// <summary>
	/// A named group of users on a Studio server, with the members the server listed for it and the
	/// time the group was last alerted from this client.
	/// </summary>
	public class StudioGroup
	{
		public StudioGroup(string pName, IEnumerable<StudioGroupMember> pMembers = null)
		{
			Name = pName;
			GroupMembers = pMembers?.ToList() ?? new List<StudioGroupMember>();
		}

		public StudioGroup(GroupDto pDto)
			: this(pDto.Name, pDto.GroupMembers?.Select(member => new StudioGroupMember(member.Email, member.DefaultName)))
		{
		}

		public string Name { get; }

		public List<StudioGroupMember> GroupMembers { get; }

		/// <summary>
		/// The number of members the server listed.
		/// </summary>
		public int Count => GroupMembers.Count;

		public DateTime Alerted { get; set; }

		public GroupDto ToDto()
		{
			return new GroupDto
			{
				Name = Name,
				GroupMembers = GroupMembers.Select(member => member.ToDto()).ToList()
			};
		}
	}

	/// <summary>
	/// A member of a group: the user's email and default name.
	/// </summary>
	public class StudioGroupMember
	{
		public StudioGroupMember(string pEmail, string pDefaultName = null)
		{
			Email = pEmail;
			DefaultName = pDefaultName;
		}

		public string Email { get; }

		public string DefaultName { get; }

		public GroupUserDto ToDto()
		{
			return new GroupUserDto { Email = Email, DefaultName = DefaultName };
		}
	}
}
