/*
 * Declares a service cache that exposes permission and limit sets for drawings, markups and
 * issues, with an event when they change and a call that denies every permission.
 */
using System;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.Client.SDK.Id;
using Mirilix.Studio.Client.SDK.Drawings;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.Permissions;

namespace Mirilix.Studio.Client.SDK.Providers
{
	public interface IProjectModulePermissionsProvider : IServiceCache
	{
		event EventHandler PermissionsChanged;

		IProjectModulePermissions AllModulePermissions { get; }

		IDrawingPermissions DrawingPermissions { get; }

		IMarkupPermissions MarkupPermissions { get; }

		IIssuePermissions IssuePermissions { get; }

		IDrawingLimits DrawingLimits { get; }

		void DenyAllPermissions();
	}
}
