/*
 * Shows a tree of folder permission entries as expandable rows in a PropertyGrid.
 * FolderPermissionsCustomObjectConverter adds a row for RootFolder. Each row's
 * FolderPermissionEnumConverter then builds child rows from the folder's SubFolders delegate, so
 * deeper levels are created only when the grid expands them. Values are shown and parsed through
 * the localized text from GetName. Whichever of the three enums a row offers, SetValue stores the
 * choice as FolderPermissionSettings, which works because the enums share integer values. A null
 * Value makes a row show and describe DefaultValue instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Mirilix.Studio.Client.SDK.Data;
using Mirilix.Core.Localization;

namespace Mirilix.Studio.Client.Projects
{
	//Instead of making the underlying PropertyGrid class Refresh().
	//Its much easier/more fufilling to just add this class
	[TypeConverter(typeof(FolderPermissionsCustomObjectConverter))]
	public class ProjectFolderPermissions
	{
		/// <summary>
		/// Its numbers (Inherit 0, Hidden 1, Read 2, ReadWrite 3, ReadWriteDelete 4) are copied by
		/// the two narrower enums below, so code can convert between the three enums with a cast
		/// through int.
		/// </summary>
		public enum FolderPermissionSettings
		{
			Inherit,
			Hidden,
			Read,
			ReadWrite,
			ReadWriteDelete
		}

		/// <summary>
		/// Offers only Read, ReadWrite and ReadWriteDelete, and each member keeps its
		/// FolderPermissionSettings number; for example, ReadWrite is 3 in both enums.
		/// </summary>
		public enum ProjectRootFolderPermissionSettings
		{
			Read = (int)FolderPermissionSettings.Read,
			ReadWrite = (int)FolderPermissionSettings.ReadWrite,
			ReadWriteDelete = (int)FolderPermissionSettings.ReadWriteDelete
		}

		/// <summary>
		/// Leaves out only Hidden, and Inherit stays 0.
		/// </summary>
		public enum UserAndGroupRootFolderPermissionSettings
		{
			Inherit = (int)FolderPermissionSettings.Inherit,
			Read = (int)FolderPermissionSettings.Read,
			ReadWrite = (int)FolderPermissionSettings.ReadWrite,
			ReadWriteDelete = (int)FolderPermissionSettings.ReadWriteDelete
		}

		//Use this class to link resource usage of particular method. We are using resources to get the dropdown menus to be arranged alphabetically for non-English languages
		private class FolderPermissionSettingsCustomPropertyDescriptor : PropertyDescriptor
		{
			public readonly ProjectFolderPermission folder;

			/// <summary>
			/// The base name comes from Permission.Name and also becomes the DisplayName, while the
			/// Name override below returns the localized text of the setting.
			/// </summary>
			public FolderPermissionSettingsCustomPropertyDescriptor(ProjectFolderPermission folder)
				: base(folder.Permission.Name, null)
			{
				this.folder = folder;
			}

			public override Type ComponentType
			{
				get { return typeof(ProjectFolderPermissions); }
			}

			public override Type PropertyType
			{
				get { return this.folder.Permission.Type; }
			}

			/// <summary>
			/// A new converter is built on each call and bound to Permission.Type. It limits the
			/// dropdown to that enum's members and also supplies the row's child folders.
			/// </summary>
			public override TypeConverter Converter
			{
				get { return new FolderPermissionEnumConverter(this.folder.Permission.Type); }
			}

			public override string Category
			{
				get { return "Dynamic"; }
			}

			public override string Description
			{
				get
				{
					var val = this.folder.Permission.Value ?? this.folder.Permission.DefaultValue;
					return ProjectFolderPermissions.GetDescription(val);
				}
			}

			public override string Name
			{
				get
				{
					var val = this.folder.Permission.Value ?? this.folder.Permission.DefaultValue;
					return ProjectFolderPermissions.GetName(val);
				}
			}

			/// <summary>
			/// Only an explicit Value counts as set, so the grid marks those rows as changed and
			/// shows rows that fall back to DefaultValue as unchanged.
			/// </summary>
			public override bool ShouldSerializeValue(object component)
			{
				return this.folder.Permission.Value != null;
			}

			public override bool IsReadOnly
			{
				get { return false; }
			}

			public override bool CanResetValue(object component)
			{
				return true;
			}

			/// <summary>
			/// Returns the folder object rather than an enum, so the row's text comes from the
			/// ProjectFolderPermission branch of FolderPermissionEnumConverter.ConvertTo.
			/// </summary>
			public override Object GetValue(Object component)
			{
				return folder;
			}
			/// <summary>
			/// Accepts a boxed value of any of the three enums and stores it as
			/// FolderPermissionSettings by an integer cast; for example,
			/// ProjectRootFolderPermissionSettings.Read (2) becomes FolderPermissionSettings.Read.
			/// A null or any other type leaves Value unchanged.
			/// </summary>
			public override void SetValue(Object component, Object value)
			{
				if (value is FolderPermissionSettings?)
				{
					var val = value as FolderPermissionSettings?;
					if (val.HasValue)
					{
						this.folder.Permission.Value = val;
					}
				}

				if (value is ProjectRootFolderPermissionSettings?)
				{
					var val = value as ProjectRootFolderPermissionSettings?;
					if (val.HasValue)
					{
						var inter = (int)val.Value;
						this.folder.Permission.Value = (FolderPermissionSettings)inter;
					}
				}

				if (value is UserAndGroupRootFolderPermissionSettings?)
				{
					var val = value as UserAndGroupRootFolderPermissionSettings?;
					if (val.HasValue)
					{
						var inter = (int)val.Value;
						this.folder.Permission.Value = (FolderPermissionSettings)inter;
					}
				}
			}

			public override void ResetValue(Object component)
			{
				folder.Permission.Value = null;
			}
		}

		private class FolderPermissionsCustomObjectConverter : ExpandableObjectConverter
		{
			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
			{
				List<PropertyDescriptor> propertiesList = base.GetProperties(context, value, attributes).Cast<PropertyDescriptor>().ToList();

				ProjectFolderPermissions permission = value as ProjectFolderPermissions;
				// RootFolder is marked Browsable(false), so this added descriptor is the only way
				// the root row reaches the grid.
				propertiesList.Add(new FolderPermissionSettingsCustomPropertyDescriptor(permission.RootFolder));
				return new PropertyDescriptorCollection(propertiesList.ToArray());
			}
		}

		private class FolderPermissionEnumConverter : EnumConverter
		{
			private Type _type;

			public FolderPermissionEnumConverter(Type t)
				: base(t)
			{
				this._type = t;
			}

			public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
			{
				return srcType == typeof(string);
			}

			/// <summary>
			/// Walks the public fields of the row's enum and parses each field name as
			/// FolderPermissionSettings. It returns the parsed value whose localized name equals
			/// the input, so a match always comes back as FolderPermissionSettings. Text that
			/// matches no field falls through to the base EnumConverter; for example, the Inherit
			/// text on a ProjectRootFolderPermissionSettings row finds no field.
			/// </summary>
			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				foreach (FieldInfo field in this._type.GetFields())
				{
					FolderPermissionSettings enumValue;
					if (Enum.TryParse(field.Name, out enumValue))
					{
						var name = GetName(enumValue);

						if ((string)value == name)
						{
							return enumValue;
						}
					}
				}

				return base.ConvertFrom(context, culture, value);
			}

			/// <summary>
			/// A ProjectFolderPermission becomes the localized name of its effective setting. A
			/// value of any of the three enums is mapped by number to FolderPermissionSettings and
			/// then named; for example, UserAndGroupRootFolderPermissionSettings.Inherit (0) gives
			/// the Inherit text.
			/// </summary>
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				var val = value as ProjectFolderPermission;
				if (val != null && destinationType == typeof(string))
				{
					var f = val.Permission.Value ?? val.Permission.DefaultValue;
					return GetName(f);
				}
				else if (value is FolderPermissionSettings? || value is ProjectRootFolderPermissionSettings? || value is UserAndGroupRootFolderPermissionSettings?)
				{
					int newEnum = (int)value;
					return GetName((FolderPermissionSettings)newEnum);
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}

			public override bool GetPropertiesSupported(ITypeDescriptorContext context)
			{
				var val = context.PropertyDescriptor as FolderPermissionSettingsCustomPropertyDescriptor;
				// A folder that is not yet Refreshed always offers expansion, even with no known
				// children. Once it is refreshed, it can be expanded only if SubFolders() returns
				// at least one entry.
				return !val.folder.Refreshed || val.folder.SubFolders().Any();
			}

			/// <summary>
			/// The base converter can return null here, so the code falls back to an empty list. It
			/// then adds one child descriptor per subfolder the delegate returns, and each child
			/// again uses this converter.
			/// </summary>
			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
			{
				var pds = base.GetProperties(context, value, attributes);
				var props = pds != null ? pds.Cast<PropertyDescriptor>().ToList() : new List<PropertyDescriptor>();

				var folderCast = value as ProjectFolderPermission;
				if (folderCast != null && folderCast.SubFolders != null)
				{
					var subfolders = folderCast.SubFolders();
					if (subfolders != null)
					{
						props.AddRange(subfolders.Select(prop => new FolderPermissionSettingsCustomPropertyDescriptor(prop)));
					}
				}

				return new PropertyDescriptorCollection(props.ToArray());
			}
		}
		#region Nested Classes

		/// <summary>
		/// A node of the folder tree. SubFolders is a delegate, so children are fetched only when
		/// it is called, and all three members are hidden from ordinary property listing.
		/// </summary>
		public class ProjectFolderPermission
		{
			[Browsable(false)]
			public ProjectFolderPermissionSetting Permission;
			[Browsable(false)]
			public Func<List<ProjectFolderPermission>> SubFolders { get; set; }
			[Browsable(false)]
			public Boolean Refreshed { get; set; }

		}
		/// <summary>
		/// This class represents each of the settings available to be set when editing FolderPermissions
		/// </summary>
		public class ProjectFolderPermissionSetting
		{
			public String Name { get; set; }
			/// <summary>
			/// Null means no explicit choice was made, and the descriptor and converter then use
			/// DefaultValue.
			/// </summary>
			public virtual FolderPermissionSettings? Value { get; set; }
			public virtual FolderPermissionSettings DefaultValue { get; set; }
			public int ProjectFolderID { get; set; }

			/// <summary>
			/// Sets the permissionType that some custom enum values can fit in. Exists because this doesn't always have to be FolderPermissionSettings 
			/// </summary>
			public virtual Type Type { get { return typeof(FolderPermissionSettings); } }
		}

		/// <summary>
		/// Narrows the dropdown to ProjectRootFolderPermissionSettings, while Value still holds a
		/// FolderPermissionSettings.
		/// </summary>
		public class RootProjectWideFolderPermissionSetting : ProjectFolderPermissionSetting
		{
			public override Type Type
			{
				get
				{
					return typeof(ProjectRootFolderPermissionSettings);
				}
			}
		}

		public class RootUserOrGroupProjectFolderPermissionSetting : ProjectFolderPermissionSetting
		{
			public override Type Type
			{
				get
				{
					return typeof(UserAndGroupRootFolderPermissionSettings);
				}
			}
		}

		#endregion

		[Browsable(false)]
		public ProjectFolderPermission RootFolder { get; set; }

		#region utility
		/// <summary>
		/// Maps a setting to its localized display text; null, or a number outside the five
		/// members, gives an empty string.
		/// </summary>
		public static String GetName(FolderPermissionSettings? val)
		{
			if (val != null)
			{
				switch (val)
				{
					case FolderPermissionSettings.Inherit:
						return CoreLoc.Translated.StrInherit;
					case FolderPermissionSettings.Hidden:
						return CoreLoc.Translated.StrHidden;
					case FolderPermissionSettings.Read:
						return CoreLoc.Translated.StrRead;
					case FolderPermissionSettings.ReadWrite:
						return CoreLoc.Translated.StrReadWrite;
					case FolderPermissionSettings.ReadWriteDelete:
						return CoreLoc.Translated.StrReadWriteDelete;
					default:
						break;
				}
			}
			return "";
		}

		/// <summary>
		/// Does the same mapping for the description text; a number outside the five members gives
		/// an empty string.
		/// </summary>
		public static String GetDescription(FolderPermissionSettings val)
		{
			switch (val)
			{
				case FolderPermissionSettings.Inherit:
					return CoreLoc.Translated.StrInheritDesc;
				case FolderPermissionSettings.Hidden:
					return CoreLoc.Translated.StrHiddenDesc;
				case FolderPermissionSettings.Read:
					return CoreLoc.Translated.StrReadDesc;
				case FolderPermissionSettings.ReadWrite:
					return CoreLoc.Translated.StrReadWriteDesc;
				case FolderPermissionSettings.ReadWriteDelete:
					return CoreLoc.Translated.StrReadWriteDeleteDesc;
				default:
					break;
			}
			return "";
		}
		#endregion
	}
}
