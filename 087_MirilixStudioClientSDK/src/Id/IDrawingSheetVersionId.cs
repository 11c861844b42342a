/*
 * Declares a sheet version identity that carries its filing cabinet, user, project and parent
 * sheet ids.
 */
using System;

namespace Mirilix.Studio.Client.SDK.Id
{
	public interface IDrawingSheetVersionId
	{
		String FilingCabinetId { get; }

		String StudioUserId { get; }

		String StudioProjectId { get; }

		String DrawingSheetId { get; }

		String Id { get; }
	}
}
