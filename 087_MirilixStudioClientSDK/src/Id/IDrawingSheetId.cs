/*
 * Declares a drawing sheet identity scoped by filing cabinet, user and project strings.
 */
using System;

namespace Mirilix.Studio.Client.SDK.Id
{
	public interface IDrawingSheetId
	{
		String FilingCabinetId { get; }

		String StudioUserId { get; }

		String StudioProjectId { get; }

		String Id { get; }
	}
}
