using DradeZa.Util;
using Mirilix.Studio.Client.SDK.Data;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Mirilix.Studio.Client.Projects
{
	/// <summary>
	/// Decides whether the user holds at least a given folder permission on project items.
	/// </summary>
	public static class CheckFolderPermission
	{
		/// <summary>
		/// All items must pass. An empty sequence returns true, and a null sequence throws.
		/// </summary>
		public static bool Check( IEnumerable<IStudioProjectItem> targetFiles, ProjectFolderPermissionLevel minPermissionNeeded )
		{
			foreach ( var file in targetFiles )
			{
                if ( !Check( file, minPermissionNeeded ))
                {
                   return false; 
                }
			}
			return true;
		}

		public static bool Check( IStudioProjectItem targetFile, ProjectFolderPermissionLevel minPermissionNeeded )
		{
			// -1 marks that no version was read. In practice it is overwritten below before use.
			int? projectPermissionVersion = -1;  //Default to negative one to handle unexpected situations. 

			//Grab the project permission version
			IStudioProject project = null;
			// Only these three item types expose a Project. Any other type is reported silently
			// and then allowed.
			if ( targetFile is StudioProjectFile )
			{
				project = ( (StudioProjectFile)targetFile ).Project;
			}
			else if ( targetFile is StudioProjectFolder )
			{
				project = ( (StudioProjectFolder)targetFile ).Project;
			}
			else if ( targetFile is ProjectFileRevision )
			{
				project = ( (ProjectFileRevision)targetFile ).Project;
			}
			else
			{
				PDFUtil.Report.ErrSilent( new Exception( "Could not determine Project PermissionVersion" ) );
				// Unknown item types are let through, not refused.
				return true;
			}

			// A null project from a known type throws NullReferenceException here.
			projectPermissionVersion = project.PermissionVersion;

			//Project permission version 2 is what we use for folder/item permission checking
			if ( projectPermissionVersion == 2 )
			{
				// Under version 2, an item with no permission value is allowed.
				if ( targetFile.Permission == null )
				{
					return true;
				}

				// Permission levels compare as integers, so a higher ProjectFolderPermissionLevel
				// value means more rights.
				if ( targetFile.Permission < (int)minPermissionNeeded )
				{
					return false;
				}

				return targetFile.Permission != null;
			}

			//Any other permission version, including NULL, has no folder/item permission checking
			if ( projectPermissionVersion != -1 )
			{
				// Projects with any other version, including null, skip item-level checks and
				// allow access.
				return true;
			}

			//If we made it to this point something weird happened. 
			PDFUtil.Report.ErrSilent( new Exception( "Could not determine Project PermissionVersion" ) );
			// This is reached only when PermissionVersion is exactly -1. The access is still
			// allowed after reporting.
			return true;

		}
	}
}
