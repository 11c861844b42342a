namespace Mirilix.MilaVan.Interfaces18
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Interface for AcSmFiler class - describes a base Filer.
	/// </summary>
	[ComConversionLoss]
	[Guid("26FDBB51-65D5-4FA2-8A23-97F562D43504")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface IAcSmFiler
	{
		/// <summary>
		/// Intializes the filer.
		/// </summary>
		/// <param name="pUnk">The IUnknown interface of the source/destination stream.</param>
		/// <param name="pDb">The source/destination Database.</param>
		/// <param name="bForWrite">The persistence context.</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Init([In][MarshalAs(UnmanagedType.IUnknown)] object pUnk, [In][MarshalAs(UnmanagedType.Interface)] AcSmDatabase pDb, [In] bool bForWrite);

		/// <summary>
		/// Closes the filer and does any outstanding serialization.
		/// </summary>
		/// <param name="bSuccess">Indicates success of operation (did serialization)</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Close([In] bool bSuccess);

		/// <summary>
		/// Returns the Database associated with the filer.
		/// </summary>
		/// <returns>The database</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmDatabase GetDatabase();

		/// <summary>
		/// Pushes pObj as the log current write object. This is used to provide context for logging messages.
		/// </summary>
		/// <param name="pObj">New current write object.</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void PushCurrentWriteObject([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pObj);

		/// <summary>
		/// Pops the log current write object. This is used to provide context for logging messages.
		/// </summary>
		/// <param name="bSuccess">Log the messages only on success</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void PopCurrentWriteObject([In] int bSuccess);

		/// <summary>
		/// Pushes pObj as the log current read object. This is used to provide context for logging messages.
		/// </summary>
		/// <param name="pObj">New current read object.</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void PushCurrentReadObject([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pObj);

		/// <summary>
		/// Pops the log current read object. This is used to provide context for logging messages.
		/// </summary>
		/// <param name="bSuccess">Log the messages only on success</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void PopCurrentReadObject([In] int bSuccess);

		/// <summary>
		/// Returns the current object which is written or read depending of the Filer context.
		/// </summary>
		/// <returns>The current object</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmPersist GetCurrentObject();

		/// <summary>
		/// Gets all the headers properties for the audit info framework for this object. The framework will save/load these properties for auditing purposes.
		/// </summary>
		/// <param name="names">Out - Variant array for header name - passed by reference.
		/// Usually these would be string names. For example, to tag objects with version of filer. We might add property named VERSION with value 1.3
		/// (the version of the format which the obejct was serialized). This is written at p.Save time.
		/// Then at Filer.Load time (before passing the object to persist_P.Load) the names and values are passed to the filer to be read and verified.</param>
		/// <param name="values">Out - Variant array filled in with correct values.</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetCurrentObjectHeaderInfo([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)] out Array names, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)] out Array values);

		/// <summary>
		/// Returns current revision number
		/// </summary>
		/// <returns>Revision number</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		int GetRevisionNumber();


		/// <summary>
		/// Reads a persistent object during a DST file read operation.
		/// This is useful for reading a wrapped pointer to a Persist object.
		/// </summary>
		/// <returns>The newly created object is returned read and initialized. However, the data is undefined until Load() is called.</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmPersist ReadObject();

		/// <summary>
		/// Reads a generic property from input source.
		/// </summary>
		/// <param name="ppPropname">Out - Name of the property.</param>
		/// <param name="pVal">As - Out - Property value, cast as appropriate before use.</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void ReadProperty([MarshalAs(UnmanagedType.BStr)] out string ppPropname, [MarshalAs(UnmanagedType.Struct)] out object pVal);

		/// <summary>
		/// Reads raw data (COM VT_PTR type) from input source.
		/// </summary>
		/// <param name="p">Out - Pointer to data block. The memory space for this data will be “undefined” and MUST be free-ed with CoTaskMemFree, not delete or LocalFree.</param>
		/// <param name="count">Out - Number of bytes read.</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void ReadRawData([Out] IntPtr p, out int count);


		/// <summary>
		/// Writes a persistent object during a DST file write operation. This is useful to maintain the type info to reconstruct the object when reading.
		/// </summary>
		/// <param name="pObj">Pointer to the persistent object.</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void WriteObject([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pObj);

		/// <summary>
		/// Writes a generic property to output destination stream.
		/// </summary>
		/// <param name="pPropname">Name of the property.</param>
		/// <param name="pVal">Value of the property.</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void WriteProperty([In][MarshalAs(UnmanagedType.BStr)] string pPropname, [In][MarshalAs(UnmanagedType.Struct)] ref object pVal);

		/// <summary>
		/// Writes raw data (COM VT_PTR type) to output destination stream.
		/// </summary>
		/// <param name="p">Pointer to data block.</param>
		/// <param name="count">Number of bytes to be written.</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void WriteRawData([In] ref byte p, [In] int count);


		/// <summary>
		/// Reads a guid (COM GUID type) from input source.
		/// </summary>
		/// <returns>value</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
		Guid ReadGuid();

		/// <summary>
		/// Reads an integer (COM LONG type) from input source.
		/// </summary>
		/// <returns>Reads an integer (COM LONG type) from input source.</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
		int ReadInt();

		/// <summary>
		/// Reads a double precision floating point number (COM DOUBLE type) from input source.
		/// </summary>
		/// <returns>value</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
		double ReadDouble();

		/// <summary>
		/// Reads a BSTR from input source. If string is NULL then the returned value is an empty string (zero length).
		/// </summary>
		/// <returns>value</returns>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string ReadString();	

		/// <summary>
		/// Reads specified amount of raw data (COM VT_PTR type) from input source smart with raw data smaller than the input count.
		/// </summary>
		/// <param name="p">Out - Pointer to data block. Input memory buffer has to be large enough to store the requested amount of raw data.</param>
		/// <param name="count">In - Out - Number of bytes read.</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
		void ReadBytes([Out] IntPtr p, [In][Out] ref int count);


		/// <summary>
		/// Writes a guid to output destination stream.
		/// </summary>
		/// <param name="id">Guid to be written</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
		void WriteGuid([In] Guid id);

		/// <summary>
		/// Writes an integer to output destination stream.
		/// </summary>
		/// <param name="pInt">Integer data to be written.</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
		void WriteInt([In] int pInt);

		/// <summary>
		/// Writes a double precision floating point number to output destination stream.
		/// </summary>
		/// <param name="pDbl">Data to be written.</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
		void WriteDouble([In] double pDbl);

		/// <summary>
		/// Writes a BSTR to output destination stream.
		/// </summary>
		/// <param name="s">Data to be written</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
		void WriteString([In][MarshalAs(UnmanagedType.BStr)] string s);

		/// <summary>
		/// Writes raw data (COM VT_PTR type) to output destination stream.
		/// </summary>
		/// <param name="p">Pointer to data block.</param>
		/// <param name="count">Number of bytes to be written.</param>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
		void WriteBytes([In] ref byte p, [In] int count);
	}
}
