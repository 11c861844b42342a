/*
 * Exposes a group's permissions as expandable rows in a property grid, one row per permission,
 * through custom TypeDescriptor plumbing. PermissionsGroupItem carries the Group plus either a
 * user-permissions or a folder-permissions view model, and its converter builds one of three row
 * sets from them: a single project-root folder row, one row per project permission, or sorted
 * session permission rows. Each row is a PermissionsDescriptor that reads its value from the
 * permission model it was built with and passes edits to the owning view model's UpdatePermission.
 * It also supplies an enum converter for the row's dropdown and labels. Folder rows nest: their
 * converter lists subfolders as further descriptors, so the folder tree expands one level at a
 * time.
 */
using System.Linq;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using System.Globalization;
using Mirilix.Core.Application.ViewModels;
using Mirilix.Core.Application;
using static Mirilix.Studio.Client.SDK.Sessions.SessionPrivileges;
using Mirilix.Core.Localization;
using Mirilix.Studio.Client.SDK.Sessions.ServerState;
using System.Collections.Generic;
using Mirilix.Studio.API.Client.Model;
using RESTProjectPermissionType = Mirilix.Studio.API.Model.RESTProjectPermissionType;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Core.Application.ViewModels.Studio;
using System;

namespace Mirilix.Windows.Tabs.Studio.Dialogs.Pages
{
	/// <summary>
	/// The grid asks this converter for child properties when the item is expanded; without the
	/// attribute the item would not expand into permission rows.
	/// </summary>
	[TypeConverter(typeof(PermissionsGroupItemCustomObjectConverter))]
	public class PermissionsGroupItem
	{
		/// <summary>
		/// A public field rather than a property, so TypeDescriptor does not list it as a row;
		/// GetProperties reads it directly, and every descriptor's Group resolves through it.
		/// </summary>
		public Group GroupOrAttendee;
		/// <summary>
		/// Exactly one of ViewModel and FolderViewModel is set, depending on which constructor ran;
		/// GetProperties takes the folder branch whenever FolderViewModel is non-null and otherwise
		/// dereferences ViewModel.
		/// </summary>
		internal SessionSettingsUserPermissionsViewModel ViewModel;
		internal SessionSettingsFolderPermissionsViewModel FolderViewModel;
		/// <summary>
		/// Passed to GetRootFolder when the folder branch builds its root row.
		/// </summary>
		internal string ProjectId;

		/// <summary>
		/// Used for session and project permission editing; FolderViewModel stays null, so
		/// GetProperties goes down the ViewModel branches.
		/// </summary>
		public PermissionsGroupItem(Group pGroup, SessionSettingsUserPermissionsViewModel pViewModel, string pProjectId)
		{
			Name = pGroup.Name;
			GroupOrAttendee = pGroup;
			ViewModel = pViewModel;
			ProjectId = pProjectId;
		}

		/// <summary>
		/// Used for folder permission editing; ViewModel stays null, so only the folder branch of
		/// GetProperties may run for this item.
		/// </summary>
		public PermissionsGroupItem(Group pGroup, SessionSettingsFolderPermissionsViewModel pFolderViewModel, string pProjectId)
		{
			Name = pGroup.Name;
			GroupOrAttendee = pGroup;
			FolderViewModel = pFolderViewModel;
			ProjectId = pProjectId;
		}

		/// <summary>
		/// Hidden from property lists that filter on BrowsableAttribute, so the name is not shown
		/// as its own row; ToString returns it as the item's label instead.
		/// </summary>
		[Browsable(false)]
		public string Name { get; set; }

		public override string ToString()
		{
			return Name;
		}

		private class PermissionsGroupItemCustomObjectConverter : ExpandableObjectConverter
		{
			/// <summary>
			/// Starts from the properties the base converter finds on the item and appends one set
			/// of permission rows. The set is chosen by which view model the item holds and, for
			/// ViewModel, whether its Model is a ProjectModel.
			/// </summary>
			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext pContext, object pValue, Attribute[] pAttributes)
			{
				var list = base.GetProperties(pContext, pValue, pAttributes).Cast<PropertyDescriptor>().ToList();

				var group = pValue as PermissionsGroupItem;

				// Only the root row is added here; subfolders appear later, when that row's
				// converter is asked for its properties.
				if (group.FolderViewModel != null)
				{
					// Folder ID 0 marks the root, matching the Id check in Converter;
					// FirstOrDefault yields null when the group has no root entry.
					var rootPermission = group.GroupOrAttendee.NewPermissions.OfType<ProjectFolderPermissionModel>().FirstOrDefault(a => a.FolderID == 0);
					// Blocks the calling thread until the asynchronous root-folder lookup
					// finishes, because GetProperties must return its collection synchronously.
					var rootFolder = group.FolderViewModel.GetRootFolder(group.ProjectId).ConfigureAwait(false).GetAwaiter().GetResult();
					list.Add(new PermissionsDescriptor(group, rootPermission, rootFolder));

					return new PropertyDescriptorCollection(list.ToArray());
				}

				if (group.ViewModel.Model is ProjectModel)
				{
					// One row per entry in NewPermissions, in list order; the as cast yields null
					// for any entry that is not a ProjectPermissionModel.
					foreach (IPermissionModel permissionModel in group.GroupOrAttendee.NewPermissions)
					{
						list.Add(new PermissionsDescriptor(group, permissionModel as ProjectPermissionModel));
					}
					return new PropertyDescriptorCollection(list.ToArray());
				}

				foreach (var permission in group.GroupOrAttendee.NewPermissions.OrderBy((pPermission) =>
				{
					// The sort key is the type number, except that type 9 is keyed 2.5 and so
					// falls between types 2 and 3. For example, types 1, 9, 3, 2 get keys 1, 2.5,
					// 3, 2 and sort to 1, 2, 9, 3. OrderBy is stable, so entries with equal keys
					// keep their list order.
					return (float)(pPermission.Type != 9 ? pPermission.Type : 2.5);
				}))
				{
					// Every entry is cast directly to SessionPermissionModel, and the row wraps
					// its inner Permission rather than the model itself.
					list.Add(new PermissionsDescriptor(group, ((SessionPermissionModel) permission).Permission));
				}

				return new PropertyDescriptorCollection(list.ToArray());
			}
		}

		/// <summary>
		/// One grid row per permission. Each constructor fills exactly one of _permission,
		/// _projectPermission and _folderPermissions, and the getters below test them in that order
		/// to decide what kind of row this is.
		/// </summary>
		private class PermissionsDescriptor : PropertyDescriptor
		{
			private readonly PermissionsGroupItem _groupItem;
			private readonly SessionPermission _permission;
			private readonly ProjectPermissionModel _projectPermission;
			private readonly ProjectFolderPermissionModel _folderPermissions;
			private readonly IStudioProjectFolder _projectFolder;
			/// <summary>
			/// Reads through the item on each access, so it follows whatever GroupOrAttendee
			/// currently holds.
			/// </summary>
			private Group Group { get { return _groupItem.GroupOrAttendee; } }

			/// <summary>
			/// The base name comes from GetName, which is an empty string for session types it does
			/// not list.
			/// </summary>
			public PermissionsDescriptor(PermissionsGroupItem pGroup, SessionPermission pPermission) : base(GetName(pPermission), null) 
			{
				_groupItem = pGroup;
				_permission = pPermission;
			}

			public PermissionsDescriptor(PermissionsGroupItem pGroup, ProjectPermissionModel pPermission) : base(GetName(pPermission), null)
			{
				_groupItem = pGroup;
				_projectPermission = pPermission;
			}

			/// <summary>
			/// The display name is the folder's own name, or the localized project-root text when
			/// that name is null or empty.
			/// </summary>
			public PermissionsDescriptor(PermissionsGroupItem pGroup, ProjectFolderPermissionModel pPermission, IStudioProjectFolder pProjectFolder) : base(!string.IsNullOrEmpty(pProjectFolder.Info.Name) ? pProjectFolder.Info.Name : Mirilix.Core.Localization.CoreLoc.Translated.StrProjectRoot, null)
			{
				_groupItem = pGroup;
				_folderPermissions = pPermission;
				_projectFolder = pProjectFolder;
			}

			public override Type ComponentType
			{
				get { return typeof (Group); }
			}

			/// <summary>
			/// Returns null when none of the three permission fields was set.
			/// </summary>
			public override Type PropertyType
			{
				get
				{
					if (_permission != null)
					{
						return typeof(SessionPermission);
					}
					if (_projectPermission != null)
					{
						return typeof (ProjectPermissionModel);
					}
					if (_folderPermissions != null)
					{
						return typeof (ProjectFolderPermissionModel);
					}
					return null;
				}
			}

			/// <summary>
			/// Builds a new converter on every read. Folder rows get a
			/// ProjectFolderPermissionEnumDescriptionConverter whose enum depends on two tests,
			/// root folder (Id 0) or not and Default group or not, giving four enums; for example,
			/// a non-root folder in a Project group uses RESTProjectFolderPermissionLevel. Session
			/// and project rows use RESTDefaultPermissionSetting for Default groups and
			/// RESTPermissionSetting otherwise.
			/// </summary>
			public override TypeConverter Converter
			{
				get
				{
					if (_folderPermissions != null)
					{
						if (_projectFolder.Info.Id.Value == 0)
						{
							if (Group.Type == GroupTypeEnum.Default)
							{
								return new ProjectFolderPermissionEnumDescriptionConverter(typeof (RESTDefaultRootProjectFolderPermissionLevel), _projectFolder, _groupItem, _folderPermissions);
							}
							return new ProjectFolderPermissionEnumDescriptionConverter(typeof (RESTRootProjectFolderPermissionLevel), _projectFolder, _groupItem, _folderPermissions);
						}
						if (Group.Type == GroupTypeEnum.Default)
						{
							return new ProjectFolderPermissionEnumDescriptionConverter(typeof (RESTDefaultProjectFolderPermissionLevel), _projectFolder, _groupItem, _folderPermissions);
						}
						return new ProjectFolderPermissionEnumDescriptionConverter(typeof (RESTProjectFolderPermissionLevel), _projectFolder, _groupItem, _folderPermissions);
					}
					if (Group.Type == GroupTypeEnum.Default)
					{
						return new EnumDescriptionConverter(typeof (RESTDefaultPermissionSetting));
					}
					return new EnumDescriptionConverter(typeof (RESTPermissionSetting));
				}
			}

			/// <summary>
			/// Every row reports the same category, so a categorised grid groups all permission
			/// rows together.
			/// </summary>
			public override string Category
			{
				get { return "Dynamic"; }
			}

			/// <summary>
			/// When neither session nor project field is set, this falls to the folder text, which
			/// describes the currently stored level rather than the permission type.
			/// </summary>
			public override string Description
			{
				get
				{
					if (_permission != null)
					{
						return GetDescription(_permission);
					}
					else if (_projectPermission != null)
					{
						return GetDescription(_projectPermission);
					}
					else
					{
						return GetDescription(_folderPermissions);
					}
				}
			}

			/// <summary>
			/// For folder rows this returns the model's FolderName, while the base name given in
			/// the constructor is the folder's Info.Name or the project-root text.
			/// </summary>
			public override string Name
			{
				get 
				{
					if (_permission != null)
					{
						return GetName(_permission);
					}
					else if (_projectPermission != null)
					{
						return GetName(_projectPermission);
					}
					else if (_folderPermissions != null)
					{
						return _folderPermissions.FolderName;
					}
					return null;
				}
			}
		
			/// <summary>
			/// Finds the NewPermissions entry of the component's group with this row's type number,
			/// then decides by group type. Project and Session groups return true. Default groups
			/// return true only when a folder entry is not UnSet, or a non-folder entry is Allow.
			/// Any other group type, or a component that is not a PermissionsGroupItem, returns
			/// false.
			/// </summary>
			public override bool ShouldSerializeValue(object pComponent)
			{
				var groupItem = pComponent as PermissionsGroupItem;
				if (groupItem != null)
				{
					Group group = groupItem.GroupOrAttendee;

					IPermissionModel permissionModel;
					if (_permission != null)
					{
						// The SessionPermissionType is converted to int to compare against the
						// model's integer Type.
						permissionModel = group.NewPermissions.FirstOrDefault(a => a.Type == (int)_permission.Type);
					}
					else if (_projectPermission != null)
					{
						permissionModel = group.NewPermissions.FirstOrDefault(a => a.Type == _projectPermission.Type);
					}
					else
					{
						// project folder permissions
						permissionModel = group.NewPermissions.FirstOrDefault(a => a.Type == _folderPermissions.Type);
					}

					switch (@group.Type)
					{
						case GroupTypeEnum.Default:
							// project folder permissions - visibility applies to defaults as well
							return _folderPermissions != null ? 
								!permissionModel.Allow.Equals(Mirilix.Studio.API.Model.RESTProjectFolderPermissionLevel.UnSet)
								: permissionModel.Allow.Equals(Mirilix.Studio.API.Model.RESTPermissionSetting.Allow);

						case GroupTypeEnum.Project:
						case GroupTypeEnum.Session:
							// everything is visible
							return true;
					}
				}
				return false;
			}

			public override bool IsReadOnly
			{
				get { return false; }
			}

			public override bool CanResetValue(object pComponent)
			{
				return true;
			}
			
			/// <summary>
			/// Returns the value held by the model captured at construction and ignores pComponent;
			/// SetValue never assigns to that model in this class.
			/// </summary>
			public override object GetValue(object pComponent)
			{
				if (_permission != null)
				{
					return _permission.Allow;
				}
				else if (_projectPermission != null)
				{
					return _projectPermission.Allow;
				}
				else
				{
					return _folderPermissions.PermissionLevel;
				}
			}
		
			/// <summary>
			/// The grid hands back an enum value from the row's converter. It is unboxed to int,
			/// recast to the API enum, and sent along with the permission type number and the
			/// group. Session and project rows go to ViewModel, folder rows to FolderViewModel.
			/// </summary>
			public override void SetValue(object pComponent, object pValue)
			{
				if (_permission != null)
				{
					_groupItem.ViewModel.UpdatePermission((Mirilix.Studio.API.Model.RESTPermissionSetting) ((int) pValue), (int) _permission.Type, Group);
				}
				else if (_projectPermission != null)
				{
					_groupItem.ViewModel.UpdatePermission((Mirilix.Studio.API.Model.RESTPermissionSetting)((int)pValue), _projectPermission.Type, Group);
				}
				else
				{
					_groupItem.FolderViewModel.UpdatePermission((Mirilix.Studio.API.Model.RESTProjectFolderPermissionLevel) ((int) pValue), _folderPermissions.Type, Group);
				}

			}
		
			public override void ResetValue(object pComponent)
			{
			}

			/// <summary>
			/// Localized label for each session permission type; unlisted types give an empty
			/// string, which then also becomes the descriptor's base name.
			/// </summary>
			private static string GetName(SessionPermission pPermission)
			{
				switch (pPermission.Type)
				{
					case SessionPermissionType.SaveCopy:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrFeatureSaveAs;
					
					case SessionPermissionType.PrintCopy:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrFeaturePrint;

					case SessionPermissionType.Markup:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrMarkup;
					
					case SessionPermissionType.MarkupAlert:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrMarkupAlert;

					case SessionPermissionType.AddDocuments:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrAddDocuments;

					case SessionPermissionType.FullControl:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrFullControl;

					default:
						return "";
				}
			}

			private static string GetName(ProjectPermissionModel pPermission)
			{
				// The model's integer Type is cast to the aliased REST enum so the cases can name
				// the permission types.
				switch ((RESTProjectPermissionType)pPermission.Type)
				{
					case RESTProjectPermissionType.FullControl:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrFullControl;

					case RESTProjectPermissionType.SaveCopy:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrFeatureSaveAs;

					case RESTProjectPermissionType.AddItems:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrAddItems;

					case RESTProjectPermissionType.CreateSessions:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrSendFilesToSessions;

					case RESTProjectPermissionType.DeleteItems:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrDeleteItems;

					case RESTProjectPermissionType.Invite:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrSendInvitations;

					case RESTProjectPermissionType.ManageParticipants:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrManageUserAccess;

					case RESTProjectPermissionType.ManagePermissions:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrManagePermissions;

					case RESTProjectPermissionType.RenameItems:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrRenameItems;

					case RESTProjectPermissionType.ShareItems:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrShareItems;

					case RESTProjectPermissionType.ReviseFiles:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrEditFiles;
					
					case RESTProjectPermissionType.UndoCheckouts:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrRevokeCheckOut_1;

					case RESTProjectPermissionType.ManageDrawings:

						return Mirilix.Core.Localization.CoreLoc.Translated.StrManageDrawings;

					default:
						return "";
				}
			}

			private static string GetDescription(SessionPermission pPermission)
			{
				switch (pPermission.Type)
				{
					case SessionPermissionType.SaveCopy:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrAttendeesHaveTheSaveAsOptionEnabledForAllSessionDocuments;

					case SessionPermissionType.PrintCopy:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrAttendeesCanPrintAllSessionDocuments;

					case SessionPermissionType.Markup:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrAttendeesCanMarkupAllSessionDocuments;

					case SessionPermissionType.MarkupAlert:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrAttendeesCanSendMarkupAlerts;

					case SessionPermissionType.AddDocuments:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrAttendeesCanUploadDocumentsToASession;

					case SessionPermissionType.FullControl:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrAttendeesHaveFullAdministrativeRights;

					default:
						return "";
				}
			}

			/// <summary>
			/// AddItems and CreateSessions share one text. SaveCopy, DeleteItems, ReviseFiles,
			/// ManageDrawings and RenameItems have none and return an empty string, as unknown
			/// types do.
			/// </summary>
			private static string GetDescription(ProjectPermissionModel pPermission)
			{
				switch ((RESTProjectPermissionType)pPermission.Type)
				{
					case RESTProjectPermissionType.FullControl:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrAttendeesHaveFullAdministrativeRights;

					case RESTProjectPermissionType.AddItems:
					case RESTProjectPermissionType.CreateSessions:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrUsersCanSendProjectFilesToNewOrExistingSessions;

					case RESTProjectPermissionType.Invite:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrUsersCanInviteOthersToThisProject;

					case RESTProjectPermissionType.ManageParticipants:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrUsersCanControlWhichUsersCanAccessThisProject;

					case RESTProjectPermissionType.ManagePermissions:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrUsersCanModifyThePermissionsOfOthers;

					case RESTProjectPermissionType.UndoCheckouts:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrUsersCanPerformAnUndoCheckoutOnFilesTheyDidntCheckoutThemseleves;

					case RESTProjectPermissionType.ShareItems:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrUsersCanCreateLinkstoShareProjectFiles;

					case RESTProjectPermissionType.SaveCopy:
					case RESTProjectPermissionType.DeleteItems:
					case RESTProjectPermissionType.ReviseFiles:
					case RESTProjectPermissionType.ManageDrawings:
					case RESTProjectPermissionType.RenameItems:
					default:
						return "";
				}
			}

			/// <summary>
			/// Supplies the dropdown labels through ConvertTo; UnSet is shown with the inherit
			/// label.
			/// </summary>
			private static string GetName(Mirilix.Studio.API.Model.RESTProjectFolderPermissionLevel permissionLevel)
			{
				switch (permissionLevel)
				{
					case Mirilix.Studio.API.Model.RESTProjectFolderPermissionLevel.UnSet:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrInherit;
					case Mirilix.Studio.API.Model.RESTProjectFolderPermissionLevel.Hidden:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrHidden;
					case Mirilix.Studio.API.Model.RESTProjectFolderPermissionLevel.Read:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrRead;
					case Mirilix.Studio.API.Model.RESTProjectFolderPermissionLevel.ReadWrite:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrReadWrite;
					case Mirilix.Studio.API.Model.RESTProjectFolderPermissionLevel.ReadWriteDelete:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrReadWriteDelete;
					default:
						return "";
				}
			}

			/// <summary>
			/// Keyed on the stored level, so the description changes with the row's value.
			/// </summary>
			private static string GetDescription(ProjectFolderPermissionModel pPermission)
			{
				switch (pPermission.PermissionLevel)
				{
					case Mirilix.Studio.API.Model.RESTProjectFolderPermissionLevel.Read:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrReadDesc;
					case Mirilix.Studio.API.Model.RESTProjectFolderPermissionLevel.ReadWrite:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrReadWriteDesc;
					case Mirilix.Studio.API.Model.RESTProjectFolderPermissionLevel.ReadWriteDelete:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrReadWriteDeleteDesc;
					case Mirilix.Studio.API.Model.RESTProjectFolderPermissionLevel.Hidden:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrHiddenDesc;
					case Mirilix.Studio.API.Model.RESTProjectFolderPermissionLevel.UnSet:
						return Mirilix.Core.Localization.CoreLoc.Translated.StrInheritDesc;
					default:
						return "";
				}
			}

			/// <summary>
			/// Dropdown converter for one folder row; the enum type given to the base sets which
			/// levels can be chosen. Through GetProperties the row also expands into its
			/// subfolders, each built as another PermissionsDescriptor whose Converter repeats this
			/// for the next level down.
			/// </summary>
			private class ProjectFolderPermissionEnumDescriptionConverter : EnumConverter
			{
				private readonly PermissionsGroupItem _group;
				private readonly IStudioProjectFolder _projectFolder;
				private readonly ProjectFolderPermissionModel _permission;
				/// <summary>
				/// Per-instance cache; Converter creates a new instance on each read, so the
				/// refresh and the cached list last only as long as this converter.
				/// </summary>
				private bool _loadedLatest;
				private IEnumerable<IStudioProjectFolder> _folders;
				/// <summary>
				/// The first read calls GetContents(false) once on the folder; after that
				/// GetFolders is called a single time and its result is reused on later reads.
				/// </summary>
				private IEnumerable<IStudioProjectFolder> Folders
				{
					get
					{
						if (!_loadedLatest)
						{
							_projectFolder.GetContents(false);
							_loadedLatest = true;
						}
						return _folders ?? (_folders = _projectFolder.GetFolders());
					}
				}

				public ProjectFolderPermissionEnumDescriptionConverter(Type pType, IStudioProjectFolder pProjectFolder, PermissionsGroupItem pGroup, ProjectFolderPermissionModel pPermission)
					: base(pType)
				{
					_projectFolder = pProjectFolder;
					_group = pGroup;
					_permission = pPermission;
				}

				public override bool GetPropertiesSupported(ITypeDescriptorContext context)
				{
					// The grid shows an expand arrow only when this returns true, so the first
					// check already triggers the folder load.
					return Folders.Any();
				}

				public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
				{
					var collection = base.GetProperties(context, value, attributes);
					var list = collection != null ? collection.Cast<PropertyDescriptor>().ToList() : new List<PropertyDescriptor>();
					list.AddRange(Folders.Select(folder =>
					{
						// Looks for the folder's entry in NewPermissions first and falls back to
						// OriginalPermissions; if neither holds one, the row is built with a null
						// permission model.
						var permission = _group.GroupOrAttendee.NewPermissions.OfType<ProjectFolderPermissionModel>().FirstOrDefault(a => a.FolderID == folder.Info.Id.Value) ?? 
							(
								// fallback for new folder
								_group.GroupOrAttendee.OriginalPermissions.OfType<ProjectFolderPermissionModel>().FirstOrDefault(a => a.FolderID == folder.Info.Id.Value)
							);

						return new PermissionsDescriptor(_group, permission, folder);
					}));
					return new PropertyDescriptorCollection(list.ToArray());
				}

				public override object ConvertTo(ITypeDescriptorContext pContext, CultureInfo pCulture, object pValue, Type pToType)
				{
					// A value of any of the five folder-level enum types is read as
					// RESTProjectFolderPermissionLevel and labelled through GetName; a level that
					// GetName does not list shows as an empty string.
					if (pValue is Mirilix.Studio.API.Model.RESTProjectFolderPermissionLevel || pValue is RESTRootProjectFolderPermissionLevel || pValue is RESTDefaultRootProjectFolderPermissionLevel || pValue is RESTDefaultProjectFolderPermissionLevel || pValue is RESTProjectFolderPermissionLevel)
					{
						return GetName((Mirilix.Studio.API.Model.RESTProjectFolderPermissionLevel)pValue);
					}

					// Any other value requested as a string is shown by its ToString.
					if (pToType == typeof(string))
					{
						return pValue.ToString();
					}

					// Otherwise looks up the enum field named for pValue and uses its
					// DescriptionAttribute text, or the plain name when the field has none.
					var attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(
						EnumType.GetField(Enum.GetName(EnumType, pValue)),
						typeof(DescriptionAttribute));

					return attribute == null ? pValue.ToString() : attribute.Description;
				}

				public override bool CanConvertTo(ITypeDescriptorContext pContext, Type pToType)
				{
					// String is the only target type this converter advertises to the grid.
					return pToType == typeof(string);
				}

				/// <summary>
				/// A string that matches a field's DescriptionAttribute text parses to that field.
				/// Any other text is parsed as an enum name, and Enum.Parse throws
				/// ArgumentException when no name matches.
				/// </summary>
				public override object ConvertFrom(ITypeDescriptorContext pContext, CultureInfo pCulture, object pValue)
				{
					var type = EnumType;
					var strValue = pValue.ToString();
					foreach (var field in type.GetFields())
					{
						var attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
						if (attribute != null && strValue == attribute.Description) return Enum.Parse(type, field.Name);
					}
					return Enum.Parse(type, strValue);
				}
			}
		}
	}
}
