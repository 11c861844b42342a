/*
 * Wraps two folder pickers behind one component. When a non-public flag read by reflection from an
 * OpenFileDialog is true, that file dialog is driven reflectively into a folder-picking mode;
 * otherwise a FolderBrowserDialog is used. The m_vistaDialog flag is set in the constructor and
 * cleared for good if the reflective show fails, and it decides which inner dialog each property
 * reads and writes. ShowDialog prepares the file dialog's path, builds the native dialog through
 * non-public members, adds a folder option flag and shows it with event hooks attached. On any
 * exception it copies the stored settings into the folder dialog and shows that instead.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Mirilix.Utilities.GUI
{
	public class BBFolderBrowserDialog : Component
	{
		private OpenFileDialog m_fileDialog;
		private FolderBrowserDialog m_folderDialog;
		private Assembly m_uiAssembly;
		/// <summary>
		/// When true, SelectedPath and Description live in m_fileDialog; when false, they live in
		/// m_folderDialog.
		/// </summary>
		private bool m_vistaDialog;
		/// <summary>
		/// These two are kept here as well as in the inner dialogs so the values survive a switch
		/// to the folder dialog in ShowDialog.
		/// </summary>
		private Environment.SpecialFolder m_rootFolder;
		private bool m_showNewFolderButton;

		/// <summary>
		/// Lets reflection find non-public instance members as well as public ones.
		/// </summary>
		private static BindingFlags s_bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public BBFolderBrowserDialog()
		{
			this.m_fileDialog = new OpenFileDialog();
			// File checks are off and the path check is on because the picked name is a folder, so
			// only its location has to exist.
			this.m_fileDialog.AddExtension = false;
			this.m_fileDialog.CheckFileExists = false;
			this.m_fileDialog.CheckPathExists = true;
			this.m_fileDialog.DereferenceLinks = true;
			this.m_fileDialog.Multiselect = false;
			this.m_fileDialog.RestoreDirectory = true;
			this.m_folderDialog = new FolderBrowserDialog();
			this.m_uiAssembly = Assembly.GetAssembly(this.m_fileDialog.GetType());
			try
			{
				// Reads a non-public bool property; a failed lookup makes GetValue throw, which
				// lands in the catch.
				this.m_vistaDialog = (bool)this.m_fileDialog.GetType().GetProperty(LookupStrings.DecodeString("ᒾᓜᓎᒿᓒᓜᓝᓊᒭᓒᓊᓕᓘᓐᒲᓗᓝᓎᓛᓗᓊᓕ"), BBFolderBrowserDialog.s_bindingFlags).GetValue(this.m_fileDialog, null);
			}
			catch
			{
				// With the flag false, the inner FolderBrowserDialog handles every property and
				// ShowDialog.
				this.m_vistaDialog = false;
			}
			this.m_rootFolder = Environment.SpecialFolder.Desktop;
			this.m_showNewFolderButton = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.m_fileDialog.Dispose();
				this.m_folderDialog.Dispose();
			}
			base.Dispose(disposing);
		}

		[Localizable(true)]
		[Editor("System.Windows.Forms.Design.SelectedPathEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
		[DefaultValue("")]
		[Browsable(true)]
		public string SelectedPath
		{
			get
			{
				// In file-dialog mode the picked folder comes back through FileName.
				if (this.m_vistaDialog)
				{
					return this.m_fileDialog.FileName;
				}
				return this.m_folderDialog.SelectedPath;
			}
			set
			{
				if (this.m_vistaDialog)
				{
					this.m_fileDialog.FileName = value;
					return;
				}
				this.m_folderDialog.SelectedPath = value;
			}
		}

		[DefaultValue("")]
		[Localizable(true)]
		[Browsable(true)]
		public string Description
		{
			get
			{
				if (this.m_vistaDialog)
				{
					return this.m_fileDialog.Title;
				}
				return this.m_folderDialog.Description;
			}
			set
			{
				if (this.m_vistaDialog)
				{
					this.m_fileDialog.Title = value;
					return;
				}
				this.m_folderDialog.Description = value;
			}
		}

		[DefaultValue(0)]
		[Browsable(true)]
		[Localizable(false)]
		[TypeConverter(typeof(BBFolderBrowserDialog.RootFolderConverter))]
		public Environment.SpecialFolder RootFolder
		{
			get
			{
				return this.m_rootFolder;
			}
			set
			{
				this.m_rootFolder = value;
				// In file-dialog mode the root only sets the starting directory, and MyComputer
				// gets a fixed value from LookupStrings instead of a GetFolderPath result.
				if (this.m_vistaDialog)
				{
					Environment.SpecialFolder rootFolder = this.m_rootFolder;
					if (rootFolder == Environment.SpecialFolder.MyComputer)
					{
						this.m_fileDialog.InitialDirectory = LookupStrings.DecodeString("ᒣᒣᓤᒛᒙᒭᒙᒝᒯᒮᒙᒖᒜᒪᒮᒪᒖᒚᒙᒟᒢᒖᒪᒛᒭᒡᒖᒙᒡᒙᒙᒛᒫᒜᒙᒜᒙᒢᒭᓦ");
						return;
					}
					this.m_fileDialog.InitialDirectory = Environment.GetFolderPath(value);
					return;
				}
				else
				{
					this.m_folderDialog.RootFolder = this.m_rootFolder;
				}
			}
		}

		[Browsable(true)]
		[Localizable(false)]
		[DefaultValue(true)]
		public bool ShowNewFolderButton
		{
			get
			{
				return this.m_showNewFolderButton;
			}
			set
			{
				this.m_showNewFolderButton = value;
				// The file dialog has no such button, so the value is only stored and is applied
				// if ShowDialog falls back.
				if (this.m_vistaDialog)
				{
					return;
				}
				this.m_folderDialog.ShowNewFolderButton = this.m_showNewFolderButton;
			}
		}

		public DialogResult ShowDialog()
		{
			return this.ShowDialog(null);
		}

		/// <summary>
		/// Any exception in the reflective path sets m_vistaDialog to false for good, so this call
		/// and every later one fall back to FolderBrowserDialog, which gets the path, description,
		/// root folder and button setting; a result the user already gave is returned as it is.
		/// </summary>
		public DialogResult ShowDialog(IWin32Window pOwner)
		{
			if (this.m_vistaDialog)
			{
				int result = -1;
				try
				{
					// A starting name inside the internet cache or the temp folder is replaced by
					// the Personal folder. For a temp path such as C:\Temp\, GetDirectoryName
					// strips the trailing separator, so C:\Temp is the prefix tested.
					if (this.m_fileDialog.FileName.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.InternetCache), StringComparison.CurrentCultureIgnoreCase) ||
						this.m_fileDialog.FileName.StartsWith(Path.GetDirectoryName(Path.GetTempPath()), StringComparison.CurrentCultureIgnoreCase))
					{
						this.m_fileDialog.FileName = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
					}

					// An existing directory is moved to InitialDirectory and FileName is cleared,
					// so the dialog opens inside that folder with an empty name.
					if (Directory.Exists(this.m_fileDialog.FileName))
					{
						this.m_fileDialog.InitialDirectory = this.m_fileDialog.FileName;
						this.m_fileDialog.FileName = string.Empty;
					}

					// Invokes a non-public parameterless method on the file dialog before the
					// native dialog is built.
					this.m_fileDialog.GetType().GetMethod(LookupStrings.DecodeString("ᒮᓗᓜᓞᓛᓎᒯᓒᓕᓎᒭᓒᓊᓕᓘᓐᒹᓎᓛᓖᓒᓜᓜᓒᓘᓗ"), BBFolderBrowserDialog.s_bindingFlags).Invoke(this.m_fileDialog, null);

					// Resolves non-public types from the Windows Forms assembly; a null result
					// makes a later call throw, and the outer catch turns that into the fallback.
					Type type = this.m_uiAssembly.GetType(LookupStrings.DecodeString("ᒼᓢᓜᓝᓎᓖᒗᓀᓒᓗᓍᓘᓠᓜᒗᒯᓘᓛᓖᓜᒗᒯᓒᓕᓎᒭᓒᓊᓕᓘᓐᒷᓊᓝᓒᓟᓎ"));
					Type dialogType = type.GetNestedType(LookupStrings.DecodeString("ᒲᒯᓒᓕᓎᒭᓒᓊᓕᓘᓐ"), BindingFlags.NonPublic);
					Type optionsType = type.GetNestedType(LookupStrings.DecodeString("ᒯᒸᒼ"), BindingFlags.NonPublic);
					Type eventsType = typeof(FileDialog).GetNestedType(LookupStrings.DecodeString("ᒿᓒᓜᓝᓊᒭᓒᓊᓕᓘᓐᒮᓟᓎᓗᓝᓜ"), BindingFlags.NonPublic);

					// Creates the native dialog object, then hands it back to the file dialog so
					// the file dialog's own settings are applied to it.
					object vistaDialog = this.m_fileDialog.GetType().GetMethod(LookupStrings.DecodeString("ᒬᓛᓎᓊᓝᓎᒿᓒᓜᓝᓊᒭᓒᓊᓕᓘᓐ"), BBFolderBrowserDialog.s_bindingFlags).Invoke(this.m_fileDialog, null);

					this.m_fileDialog.GetType().GetMethod(LookupStrings.DecodeString("ᒸᓗᒫᓎᓏᓘᓛᓎᒿᓒᓜᓝᓊᒭᓒᓊᓕᓘᓐ"), BBFolderBrowserDialog.s_bindingFlags).Invoke(this.m_fileDialog, new object[]
					{
						vistaDialog
					});

					// The file dialog's current option bits are read, and the flag taken from the
					// nested options type is ORed in before the bits are set on the native dialog.
					uint options = (uint)typeof(FileDialog).GetMethod(LookupStrings.DecodeString("ᒰᓎᓝᒸᓙᓝᓒᓘᓗᓜ"), BBFolderBrowserDialog.s_bindingFlags).Invoke(this.m_fileDialog, null);

					uint pickFoldersOption = (uint)optionsType.GetField(LookupStrings.DecodeString("ᒯᒸᒼᓈᒹᒲᒬᒴᒯᒸᒵᒭᒮᒻᒼ")).GetValue(null);

					options |= pickFoldersOption;

					dialogType.GetMethod(LookupStrings.DecodeString("ᒼᓎᓝᒸᓙᓝᓒᓘᓗᓜ"), BBFolderBrowserDialog.s_bindingFlags).Invoke(vistaDialog, new object[]
					{
						options
					});

					// An events object bound to this file dialog is built and registered; Advise
					// writes its cookie into adviseArgs[1] because reflection copies out
					// parameters back into the argument array.
					ConstructorInfo constructor = eventsType.GetConstructor(new Type[]
					{
						this.m_fileDialog.GetType()
					});

					object dialogEvents = constructor.Invoke(new object[]
					{
						this.m_fileDialog
					});

					object[] adviseArgs = new object[] { dialogEvents, 0u };

					dialogType.GetMethod(LookupStrings.DecodeString("ᒪᓍᓟᓒᓜᓎ"), BBFolderBrowserDialog.s_bindingFlags).Invoke(vistaDialog, adviseArgs);

					uint cookie = (uint)adviseArgs[1];

					try
					{
						// With no owner, IntPtr.Zero shows the dialog without a parent window.
						IntPtr handle = pOwner != null ? pOwner.Handle : IntPtr.Zero;
						result = (int)dialogType.GetMethod(LookupStrings.DecodeString("ᒼᓑᓘᓠ"), BBFolderBrowserDialog.s_bindingFlags).Invoke(vistaDialog, new object[]
						{
							handle
						});
					}
					finally
					{
						// Unadvise runs even if Show throws, and GC.KeepAlive keeps the events
						// object reachable until after that call.
						dialogType.GetMethod(LookupStrings.DecodeString("ᒾᓗᓊᓍᓟᓒᓜᓎ"), BBFolderBrowserDialog.s_bindingFlags).Invoke(vistaDialog, new object[]
						{
							cookie
						});

						GC.KeepAlive(dialogEvents);
					}

					// Zero maps to OK and any other value to Cancel.
					return result == 0 ? DialogResult.OK : DialogResult.Cancel;
				}
				catch
				{
					this.m_vistaDialog = false;
					// FileName is preferred; when it is empty, as after the directory step above,
					// InitialDirectory supplies the path.
					string path = this.m_fileDialog.FileName;
					if (string.IsNullOrEmpty(path))
					{
						path = this.m_fileDialog.InitialDirectory;
					}
					this.m_folderDialog.RootFolder = this.m_rootFolder;
					this.m_folderDialog.ShowNewFolderButton = this.m_showNewFolderButton;
					this.m_folderDialog.SelectedPath = path;
					this.m_folderDialog.Description = this.m_fileDialog.Title;
					if (result != -1)
					{
						return result == 0 ? DialogResult.OK : DialogResult.Cancel;
					}
				}
			}
			return this.m_folderDialog.ShowDialog(pOwner);
		}

		/// <summary>
		/// Orders values by their ToString text under the invariant culture, so the designer's list
		/// order does not depend on the current culture.
		/// </summary>
		internal class InvariantStringComparer : IComparer
		{
			private CompareInfo m_compareInfo;

			internal InvariantStringComparer()
			{
				this.m_compareInfo = CultureInfo.InvariantCulture.CompareInfo;
			}

			public int Compare(object a, object b)
			{
				return this.m_compareInfo.Compare(a.ToString(), b.ToString());
			}

			internal static readonly InvariantStringComparer Instance = new InvariantStringComparer();
		}

		internal class RootFolderConverter : EnumConverter
		{
			public RootFolderConverter(Type type) : base(type)
			{
			}

			/// <summary>
			/// Keeps only the first value equal to Personal, so enum names that share its number,
			/// such as MyDocuments, do not show as extra entries.
			/// </summary>
			public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				TypeConverter.StandardValuesCollection standardValues = base.GetStandardValues(context);
				ArrayList arrayList = new ArrayList();
				int count = standardValues.Count;
				bool personalAdded = false;
				for (int i = 0; i < count; i++)
				{
					if (standardValues[i] is Environment.SpecialFolder && standardValues[i].Equals(Environment.SpecialFolder.Personal))
					{
						if (!personalAdded)
						{
							personalAdded = true;
							arrayList.Add(standardValues[i]);
						}
					}
					else
					{
						arrayList.Add(standardValues[i]);
					}
				}
				return new TypeConverter.StandardValuesCollection(arrayList);
			}

			protected override IComparer Comparer
			{
				get
				{
					return BBFolderBrowserDialog.InvariantStringComparer.Instance;
				}
			}
		}
	}
}
