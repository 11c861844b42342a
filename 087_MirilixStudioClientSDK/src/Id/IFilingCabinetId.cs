/*
 * Declares a filing cabinet identity made of user, project and cabinet string ids.
 */
using System;

namespace Mirilix.Studio.Client.SDK.Id
{
	public interface IFilingCabinetId
	{
		String StudioUserId { get; }

		String StudioProjectId { get; }

		String Id { get; }
	}
}
