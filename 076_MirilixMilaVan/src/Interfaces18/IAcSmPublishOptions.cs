namespace Mirilix.MilaVan.Interfaces18
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	[Guid("BB03BB7F-DB93-4DA5-BF21-6FE0F1D0D5B7")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport()]
	public interface IAcSmPublishOptions : IAcSmPersist
	{
		/// <summary>
		/// GetClassID returns the COM ClassID of the persistent object (only used for COM create).
		/// </summary>
		/// <returns>Class ID</returns>
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		new Guid GetClassID();
		
		/// <summary>
		/// GetIsDirty returns if the object needs to be saved or not.
		/// </summary>
		/// <returns>If the object needs to be saved</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		new bool GetIsDirty();
		
		/// <summary>
		/// Load reads the parameters from the filer for DWG/DST.
		/// </summary>
		/// <param name="pFiler">The filer interface</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Load([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
		
		/// <summary>
		/// Save writes the parameters to the filer for DWG/DST.
		/// </summary>
		/// <param name="pFiler">The filer interface</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Save([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
		
		/// <summary>
		/// GetTypeName returns the fully qualified type name.
		/// </summary>
		/// <returns>Full type name</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		new string GetTypeName();
		
		/// <summary>
		/// InitNew initializes a new instance when an object is created and added to a database.
		/// This initializes a new instance with owner information.
		/// </summary>
		/// <param name="pOwner">The persistent owner</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		new void InitNew([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
		
		/// <summary>
		/// GetOwner returns the owner.
		/// </summary>
		/// <returns>Owner persistent object</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new IAcSmPersist GetOwner();
		
		/// <summary>
		/// SetOwner sets the owner.
		/// </summary>
		/// <param name="pOwner">Persistent object</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		new void SetOwner([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
		
		/// <summary>
		/// GetDatabase returns the database associated with this this persistent object. For top level containers, the database is the owner.
		/// </summary>
		/// <returns>Database</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new AcSmDatabase GetDatabase();
		
		/// <summary>
		/// GetObjectId returns the objectId.
		/// </summary>
		/// <returns>ObjectId</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new IAcSmObjectId GetObjectId();
		
		/// <summary>
		/// Clear callback just called before a container delete is done.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Clear();
		
		/// <summary>
		/// GetDirectly Owned Objects returns exactly one or zero owned objects.
		/// </summary>
		/// <param name="objects">Owned objects</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

		#region PublishOptions

		/// <summary>
		/// GetDefaultOutputdir returns the default output directory
		/// </summary>
		/// <returns>Default output directory</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmFileReference GetDefaultOutputdir();
		
		/// <summary>
		/// SetDefaultOutputdir sets the default output directory
		/// </summary>
		/// <param name="pValue">Filename</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetDefaultOutputdir([In][MarshalAs(UnmanagedType.Interface)] IAcSmFileReference pValue);
		
		/// <summary>
		/// GetDwfType returns the dwf type
		/// </summary>
		/// <returns>DWF Type</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool GetDwfType();
		
		/// <summary>
		/// SetDwfType sets the dwf type
		/// </summary>
		/// <param name="value">DWF Type</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetDwfType([In] bool value);
		
		/// <summary>
		/// GetPromptForName returns whether or not we need to prompt for name
		/// </summary>
		/// <returns>Prompt for Name</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool GetPromptForName();
		
		/// <summary>
		/// SetPromptForName sets whether or not we need to prompt for name
		/// </summary>
		/// <param name="value">Prompt for Name</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetPromptForName([In] bool value);
		
		/// <summary>
		/// GetUsePassword returns whether or not we need to use password
		/// </summary>
		/// <returns>Use Password</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool GetUsePassword();
		
		/// <summary>
		/// SetUsePassword sets whether or not we need to use password
		/// </summary>
		/// <param name="value">Use password</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetUsePassword([In] bool value);
		
		/// <summary>
		/// GetPromptForPassword returns whether or not we need to prompt for password
		/// </summary>
		/// <returns>Prompt for Password</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool GetPromptForPassword();
		
		/// <summary>
		/// SetPromptForPassword sets whether or not we need to prompt for password
		/// </summary>
		/// <param name="value">Prompt for Password</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetPromptForPassword([In] bool value);
		
		/// <summary>
		/// GetLayerInfo returns whether the layer info
		/// </summary>
		/// <returns>Layer Info</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool GetLayerInfo();
		
		/// <summary>
		/// SetLayerInfo sets whether or not the layer info
		/// </summary>
		/// <param name="value">Layer info</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetLayerInfo([In] bool value);
		
		/// <summary>
		/// GetUnrecognizedData returns unreconginzed data
		/// </summary>
		/// <returns>Unrecognised data</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmCustomPropertyBag GetUnrecognizedData();
		
		/// <summary>
		/// SetUnrecognizedData sets unrecognised data
		/// </summary>
		/// <param name="bag">CustomProperty bag</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetUnrecognizedData([In][MarshalAs(UnmanagedType.Interface)] AcSmCustomPropertyBag bag);
		
		/// <summary>
		/// GetUnrecognizedSections returns unrecognised sections
		/// </summary>
		/// <returns>CustomProperty bag</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmCustomPropertyBag GetUnrecognizedSections();
		
		/// <summary>
		/// SetUnrecognizedSections sets unrecognised sections
		/// </summary>
		/// <param name="sectionArray">CustomProperty bag</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetUnrecognizedSections([In][MarshalAs(UnmanagedType.Interface)] AcSmCustomPropertyBag sectionArray);
		#endregion PublishOptions
	}
}
