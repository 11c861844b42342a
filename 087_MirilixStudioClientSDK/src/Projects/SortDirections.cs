/*
 * Sort directions, serialized through EnumMember as the strings Asc and Desc.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.Client.SDK.Projects
{
	public enum SortDirections
	{
		[EnumMember(Value = "Asc")]
		Ascending,

		[EnumMember(Value = "Desc")]
		Descending
	}
}
