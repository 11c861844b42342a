/*
 * Declares the COM interfaces for walking a Navisworks selection down to raw geometry.
 * InwOpSelection.Paths gives a path collection, and each path, seen as InwOaPath3, gives
 * Fragments, whose collection yields fragments usable as InwOaFragment3. A fragment's
 * GenerateSimplePrimitives calls back into a caller-supplied InwSimplePrimitivesCB once per
 * triangle, line, point or snap point, passing InwSimpleVertex objects. GetLocalToWorldMatrix
 * gives the fragment's transform. Each interface is matched to its COM counterpart by Guid and
 * TypeIdentifier, and its members by DispId.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Autodesk.Navisworks.Api.Interop.ComApi;

namespace Autodesk.Navisworks.Api.Interop.ComApi
{
	/// <summary>
	/// The values are separate bits, so flags combine: eNORMAL | eCOLOR is 3, and eNONE is the
	/// empty set.
	/// </summary>
	[TypeIdentifier("e78e5076-b009-4e6b-8fc1-be85b94d100a", "Autodesk.Navisworks.Api.Interop.ComApi.nwEVertexProperty")]
	public enum nwEVertexProperty
	{
		eNONE = 0,
		eNORMAL = 1,
		eCOLOR = 2,
		eTEX_COORD = 4
	}

	[ComImport]
	[Guid("96E07B9D-5FDF-11D5-A06E-00B0D011BBC8")]
	[DefaultMember("Item")]
	[TypeIdentifier]
	public interface InwNodeFragsColl : InwCollBase, IEnumerable
	{
		int Count
		{
			[DispId(1610743809)]
			get;
		}

		/// <summary>
		/// DispId -4 is the standard COM new-enum id; the custom marshaler wraps the returned
		/// IEnumVARIANT as an IEnumerator so foreach can walk the collection.
		/// </summary>
		[DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		IEnumerator GetEnumerator();
	}

	[TypeIdentifier]
	[ComImport]
	[Guid("38B36FDE-86B8-4A12-B379-602684ABC010")]
	public interface InwOaFragment3 : InwOaFragment2, InwOaFragment, InwBase
	{
		/// <summary>
		/// new hides the same-named member inherited from a base interface, so calls through
		/// InwOaFragment3 use this declaration and its DispId.
		/// </summary>
		[DispId(1610809347)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new InwLTransform3f GetLocalToWorldMatrix();

		[DispId(1610940416)]
		void GenerateSimplePrimitives([In] nwEVertexProperty bits, [In] [MarshalAs(UnmanagedType.Interface)] InwSimplePrimitivesCB cb);
	}

	[ComImport]
	[TypeIdentifier]
	[Guid("96E07BA0-5FDF-11D5-A06E-00B0D011BBC8")]
	public interface InwLTransform3f : InwBase
	{
		/// <summary>
		/// Marshalled as a VARIANT, so it arrives as a plain object that the caller must cast.
		/// </summary>
		object Matrix
		{
			[DispId(1610809344)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
		}
	}

	[ComImport]
	[TypeIdentifier]
	[Guid("1F4067D7-48FB-4759-BB8E-3E4A281FC841")]
	public interface InwSimplePrimitivesCB
	{
		/// <summary>
		/// The COM side invokes these methods during GenerateSimplePrimitives, handing each vertex
		/// over as an interface.
		/// </summary>
		[DispId(1610743808)]
		void Triangle([In] [MarshalAs(UnmanagedType.Interface)] InwSimpleVertex v1, [In] [MarshalAs(UnmanagedType.Interface)] InwSimpleVertex v2, [In] [MarshalAs(UnmanagedType.Interface)] InwSimpleVertex v3);

		[DispId(1610743809)]
		void Line([In] [MarshalAs(UnmanagedType.Interface)] InwSimpleVertex v1, [In] [MarshalAs(UnmanagedType.Interface)] InwSimpleVertex v2);

		[DispId(1610743810)]
		void Point([In] [MarshalAs(UnmanagedType.Interface)] InwSimpleVertex v1);

		[DispId(1610743811)]
		void SnapPoint([In] [MarshalAs(UnmanagedType.Interface)] InwSimpleVertex v1);
	}

	[ComImport]
	[TypeIdentifier]
	[Guid("3EF67071-EEB7-4E23-BACD-6A7251492A37")]
	public interface InwSimpleVertex : InwBase
	{
		object coord
		{
			[DispId(1610809344)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
		}
	}

	[ComImport]
	[TypeIdentifier]
	[Guid("91BB3781-7F61-45E9-8008-11928D686EB5")]
	public interface InwOaPath3 : InwOaPath2, InwOaPath, InwBase
	{
		[DispId(1610809349)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new InwNodeFragsColl Fragments();
	}

	[ComImport]
	[Guid("7CA0D668-EAFF-11D4-A066-00B0D011BBC8")]
	[TypeIdentifier]
	public interface InwOpSelection : InwBase
	{
		[DispId(1610809344)]
		[return: MarshalAs(UnmanagedType.Interface)]
		InwSelectionPathsColl Paths();
	}

	[ComImport]
	[Guid("7CA0D665-EAFF-11D4-A066-00B0D011BBC8")]
	[TypeIdentifier]
	[DefaultMember("Item")]
	public interface InwSelectionPathsColl : InwCollBase, IEnumerable
	{
		[DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		IEnumerator GetEnumerator();
	}
}
