using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Reflection;

namespace Mirilix.Interop.acad
{
	/// <summary>
	/// Summary description for AcadDimension.
	/// </summary>
	[Guid("BF4B87BB-6B58-47B0-80B7-06F08F1FE6FB"), ComSourceInterfaces(typeof(IAcadObjectEvents))]
	public class AcadDimension : InteropMirilixBase, IAcadDimension, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
	{
		#region Event handling
		// Object implementing IConnectionPointContaine to enable connection points for events.
		private object m_oThis=null;
		// The event provider.
		private IAcadObjectEvents_EventProvider m_oEventProvider = null;
		// The Event.
		public IAcadObjectEvents_EventProvider EventProvider
		{  
            
			// The Modified add and remove accessors both go through here, so the provider always
			// exists before the first handler is attached or removed.
			get
			{
				// The provider is created on first use of an event or of this property, and it is
				// bound to the handle held at that moment. Assigning MirilixInteropHandle later
				// does not rebuild it, so events keep coming from the first object.
				if (m_oEventProvider == null)
				{
					m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
				}
				return m_oEventProvider;
			}
		}
		/// <summary>
		/// A user-implemented method that is executed when a modification occurs on the affected object. Arguments: 0 - ObjectID, 1 - Integer code that specifies the type of change that occurred on the affected object.
		/// </summary>
		public event IAcadObjectEvents_ModifiedEventHandler Modified { add {EventProvider.Modified += value;} remove {EventProvider.Modified -= value;}  }
		public static explicit operator AcadDimension(ObjectWrapper obj)
		{
			// Every conversion builds a new wrapper, so wrappers from separate conversions are
			// distinct references. Compare them with == rather than object.ReferenceEquals.
			return new AcadDimension(obj.Value);
		}
		
		public static bool operator==(AcadDimension a, AcadDimension b)
		{

		    // This covers two null operands and the same wrapper passed twice.
		    if (object.ReferenceEquals(a, b))
                return true;
            // The casts to object keep this test from calling this operator again. Without them
            // the null check would recurse until the stack overflows.
            if (((object)a == null) || ((object)b == null))
                return false;
            // Handles are typed object, so this is reference equality. Two wrappers are equal
            // exactly when they hold the same runtime object reference.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}
		public static bool operator != (AcadDimension a, AcadDimension b) 
		{
			// This is defined through ==, so the two operators can never disagree.
			return !(a == b);
		}
		public AcadDimension(object acadObjectHandle)
			:base(acadObjectHandle)
		{
			// Every member forwards through m_oThis. A null handle therefore makes each member
			// throw NullReferenceException at its first GetType call.
			m_oThis = acadObjectHandle;
		}
		
		#endregion
		#region Wrapping of IAcadDimension
		/// <summary>
		/// Method wrapper for IAcadDimension.Handle
		/// </summary>
		public virtual System.String Handle
		{
			get
			 {
				// Late binding looks the member up by name on the runtime type of the handle at
				// each call. A misspelled name, or a member the live object lacks, fails only when
				// this line runs, as an exception from InvokeMember.
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("Handle",BindingFlags.GetProperty, null, m_oThis, null);
				// A null result passes through the cast, and a result of any other type throws
				// InvalidCastException.
				System.String ret = (System.String) retObj;
				return ret;
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.ObjectName
		/// </summary>
		public virtual System.String ObjectName
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("ObjectName",BindingFlags.GetProperty, null, m_oThis, null);
				System.String ret = (System.String) retObj;
				return ret;
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.ObjectID
		/// </summary>
		public virtual System.Int64 ObjectID
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("ObjectID",BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxing needs the exact boxed type. If the live object returns the ID as a
				// 32-bit value, this cast throws InvalidCastException instead of widening it.
				System.Int64 ret = (System.Int64) retObj;
				return ret;
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.Application
		/// </summary>
		public virtual object Application
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("Application",BindingFlags.GetProperty, null, m_oThis, null);
				// This is returned as the raw late-bound object, not wrapped.
				object ret = (object) retObj;
				return ret;
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.Database
		/// </summary>
		public virtual AcadDatabase Database
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("Database",BindingFlags.GetProperty, null, m_oThis, null);
				// Each read returns a new AcadDatabase wrapper around the returned object.
				AcadDatabase ret = new AcadDatabase(retObj);
				return ret;
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.HasExtensionDictionary
		/// </summary>
		public virtual System.Boolean HasExtensionDictionary
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("HasExtensionDictionary",BindingFlags.GetProperty, null, m_oThis, null);
				System.Boolean ret = (System.Boolean) retObj;
				return ret;
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.OwnerID
		/// </summary>
		public virtual System.Int64 OwnerID
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("OwnerID",BindingFlags.GetProperty, null, m_oThis, null);
				System.Int64 ret = (System.Int64) retObj;
				return ret;
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.Document
		/// </summary>
		public virtual object Document
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("Document",BindingFlags.GetProperty, null, m_oThis, null);
				object ret = (object) retObj;
				return ret;
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.TrueColor
		/// </summary>
		public virtual AcadAcCmColor TrueColor
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("TrueColor",BindingFlags.GetProperty, null, m_oThis, null);
				// Each read builds a new AcadAcCmColor around whatever the live object returns.
				AcadAcCmColor ret = new AcadAcCmColor(retObj);
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				// The live object receives the handle held inside the color wrapper, not the
				// wrapper itself. A null value throws NullReferenceException here, before anything
				// reaches the live object.
				thisType.InvokeMember("TrueColor", BindingFlags.SetProperty, null, m_oThis, new object[] { value.MirilixInteropHandle} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.Layer
		/// </summary>
		public virtual System.String Layer
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("Layer",BindingFlags.GetProperty, null, m_oThis, null);
				System.String ret = (System.String) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				// The string is passed through unchanged. This wrapper does no checking of null or
				// empty names.
				thisType.InvokeMember("Layer", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.Linetype
		/// </summary>
		public virtual System.String Linetype
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("Linetype",BindingFlags.GetProperty, null, m_oThis, null);
				System.String ret = (System.String) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("Linetype", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.LinetypeScale
		/// </summary>
		public virtual System.Double LinetypeScale
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("LinetypeScale",BindingFlags.GetProperty, null, m_oThis, null);
				System.Double ret = (System.Double) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("LinetypeScale", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.Visible
		/// </summary>
		public virtual System.Boolean Visible
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("Visible",BindingFlags.GetProperty, null, m_oThis, null);
				System.Boolean ret = (System.Boolean) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("Visible", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.PlotStyleName
		/// </summary>
		public virtual System.String PlotStyleName
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("PlotStyleName",BindingFlags.GetProperty, null, m_oThis, null);
				System.String ret = (System.String) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("PlotStyleName", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.Lineweight
		/// </summary>
		public virtual ACAD_LWEIGHT Lineweight
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("Lineweight",BindingFlags.GetProperty, null, m_oThis, null);
				// The boxed value is unboxed straight into the enum, and a numeric value that
				// matches no defined member passes through unchecked.
				ACAD_LWEIGHT ret = (ACAD_LWEIGHT) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				// The enum is boxed and passed as is. Values outside the defined members are not
				// rejected here.
				thisType.InvokeMember("Lineweight", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.EntityTransparency
		/// </summary>
		public virtual System.String EntityTransparency
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("EntityTransparency",BindingFlags.GetProperty, null, m_oThis, null);
				System.String ret = (System.String) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("EntityTransparency", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.Hyperlinks
		/// </summary>
		public virtual AcadHyperlinks Hyperlinks
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("Hyperlinks",BindingFlags.GetProperty, null, m_oThis, null);
				AcadHyperlinks ret = new AcadHyperlinks(retObj);
				return ret;
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.Material
		/// </summary>
		public virtual System.String Material
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("Material",BindingFlags.GetProperty, null, m_oThis, null);
				System.String ret = (System.String) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("Material", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.EntityName
		/// </summary>
		public virtual System.String EntityName
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("EntityName",BindingFlags.GetProperty, null, m_oThis, null);
				System.String ret = (System.String) retObj;
				return ret;
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.EntityType
		/// </summary>
		public virtual System.Int32 EntityType
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("EntityType",BindingFlags.GetProperty, null, m_oThis, null);
				System.Int32 ret = (System.Int32) retObj;
				return ret;
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.color
		/// </summary>
		public virtual ACAD_COLOR color
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("color",BindingFlags.GetProperty, null, m_oThis, null);
				ACAD_COLOR ret = (ACAD_COLOR) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("color", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.Normal
		/// </summary>
		public virtual object Normal
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("Normal",BindingFlags.GetProperty, null, m_oThis, null);
				object ret = (object) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("Normal", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.Rotation
		/// </summary>
		public virtual System.Double Rotation
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("Rotation",BindingFlags.GetProperty, null, m_oThis, null);
				System.Double ret = (System.Double) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("Rotation", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.TextPosition
		/// </summary>
		public virtual object TextPosition
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("TextPosition",BindingFlags.GetProperty, null, m_oThis, null);
				object ret = (object) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("TextPosition", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.TextRotation
		/// </summary>
		public virtual System.Double TextRotation
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("TextRotation",BindingFlags.GetProperty, null, m_oThis, null);
				System.Double ret = (System.Double) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("TextRotation", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.TextOverride
		/// </summary>
		public virtual System.String TextOverride
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("TextOverride",BindingFlags.GetProperty, null, m_oThis, null);
				System.String ret = (System.String) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("TextOverride", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.StyleName
		/// </summary>
		public virtual System.String StyleName
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("StyleName",BindingFlags.GetProperty, null, m_oThis, null);
				System.String ret = (System.String) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("StyleName", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.TextColor
		/// </summary>
		public virtual ACAD_COLOR TextColor
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("TextColor",BindingFlags.GetProperty, null, m_oThis, null);
				ACAD_COLOR ret = (ACAD_COLOR) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("TextColor", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.DecimalSeparator
		/// </summary>
		public virtual System.String DecimalSeparator
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("DecimalSeparator",BindingFlags.GetProperty, null, m_oThis, null);
				System.String ret = (System.String) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("DecimalSeparator", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.TextGap
		/// </summary>
		public virtual System.Double TextGap
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("TextGap",BindingFlags.GetProperty, null, m_oThis, null);
				System.Double ret = (System.Double) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("TextGap", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.TextPrefix
		/// </summary>
		public virtual System.String TextPrefix
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("TextPrefix",BindingFlags.GetProperty, null, m_oThis, null);
				System.String ret = (System.String) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("TextPrefix", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.TextSuffix
		/// </summary>
		public virtual System.String TextSuffix
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("TextSuffix",BindingFlags.GetProperty, null, m_oThis, null);
				System.String ret = (System.String) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("TextSuffix", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.ScaleFactor
		/// </summary>
		public virtual System.Double ScaleFactor
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("ScaleFactor",BindingFlags.GetProperty, null, m_oThis, null);
				System.Double ret = (System.Double) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("ScaleFactor", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.VerticalTextPosition
		/// </summary>
		public virtual AcDimVerticalJustification VerticalTextPosition
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("VerticalTextPosition",BindingFlags.GetProperty, null, m_oThis, null);
				AcDimVerticalJustification ret = (AcDimVerticalJustification) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("VerticalTextPosition", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.TolerancePrecision
		/// </summary>
		public virtual AcDimPrecision TolerancePrecision
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("TolerancePrecision",BindingFlags.GetProperty, null, m_oThis, null);
				AcDimPrecision ret = (AcDimPrecision) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("TolerancePrecision", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.ToleranceHeightScale
		/// </summary>
		public virtual System.Double ToleranceHeightScale
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("ToleranceHeightScale",BindingFlags.GetProperty, null, m_oThis, null);
				System.Double ret = (System.Double) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("ToleranceHeightScale", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.ToleranceLowerLimit
		/// </summary>
		public virtual System.Double ToleranceLowerLimit
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("ToleranceLowerLimit",BindingFlags.GetProperty, null, m_oThis, null);
				System.Double ret = (System.Double) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("ToleranceLowerLimit", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.TextMovement
		/// </summary>
		public virtual AcDimTextMovement TextMovement
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("TextMovement",BindingFlags.GetProperty, null, m_oThis, null);
				AcDimTextMovement ret = (AcDimTextMovement) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("TextMovement", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.ToleranceDisplay
		/// </summary>
		public virtual AcDimToleranceMethod ToleranceDisplay
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("ToleranceDisplay",BindingFlags.GetProperty, null, m_oThis, null);
				AcDimToleranceMethod ret = (AcDimToleranceMethod) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("ToleranceDisplay", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.ToleranceJustification
		/// </summary>
		public virtual AcDimToleranceJustify ToleranceJustification
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("ToleranceJustification",BindingFlags.GetProperty, null, m_oThis, null);
				AcDimToleranceJustify ret = (AcDimToleranceJustify) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("ToleranceJustification", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.ToleranceUpperLimit
		/// </summary>
		public virtual System.Double ToleranceUpperLimit
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("ToleranceUpperLimit",BindingFlags.GetProperty, null, m_oThis, null);
				System.Double ret = (System.Double) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("ToleranceUpperLimit", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.TextStyle
		/// </summary>
		public virtual System.String TextStyle
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("TextStyle",BindingFlags.GetProperty, null, m_oThis, null);
				System.String ret = (System.String) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("TextStyle", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.TextHeight
		/// </summary>
		public virtual System.Double TextHeight
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("TextHeight",BindingFlags.GetProperty, null, m_oThis, null);
				System.Double ret = (System.Double) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("TextHeight", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.SuppressLeadingZeros
		/// </summary>
		public virtual System.Boolean SuppressLeadingZeros
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("SuppressLeadingZeros",BindingFlags.GetProperty, null, m_oThis, null);
				System.Boolean ret = (System.Boolean) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("SuppressLeadingZeros", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.SuppressTrailingZeros
		/// </summary>
		public virtual System.Boolean SuppressTrailingZeros
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("SuppressTrailingZeros",BindingFlags.GetProperty, null, m_oThis, null);
				System.Boolean ret = (System.Boolean) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("SuppressTrailingZeros", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.ToleranceSuppressLeadingZeros
		/// </summary>
		public virtual System.Boolean ToleranceSuppressLeadingZeros
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("ToleranceSuppressLeadingZeros",BindingFlags.GetProperty, null, m_oThis, null);
				System.Boolean ret = (System.Boolean) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("ToleranceSuppressLeadingZeros", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.ToleranceSuppressTrailingZeros
		/// </summary>
		public virtual System.Boolean ToleranceSuppressTrailingZeros
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("ToleranceSuppressTrailingZeros",BindingFlags.GetProperty, null, m_oThis, null);
				System.Boolean ret = (System.Boolean) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("ToleranceSuppressTrailingZeros", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.TextFill
		/// </summary>
		public virtual System.Boolean TextFill
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("TextFill",BindingFlags.GetProperty, null, m_oThis, null);
				System.Boolean ret = (System.Boolean) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("TextFill", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.TextFillColor
		/// </summary>
		public virtual ACAD_COLOR TextFillColor
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("TextFillColor",BindingFlags.GetProperty, null, m_oThis, null);
				ACAD_COLOR ret = (ACAD_COLOR) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("TextFillColor", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.DimTxtDirection
		/// </summary>
		public virtual System.Boolean DimTxtDirection
		{
			get
			 {
				Type thisType =	m_oThis.GetType();
				object retObj = thisType.InvokeMember("DimTxtDirection",BindingFlags.GetProperty, null, m_oThis, null);
				System.Boolean ret = (System.Boolean) retObj;
				return ret;
			}
			set
			{
				Type thisType =	m_oThis.GetType();
				thisType.InvokeMember("DimTxtDirection", BindingFlags.SetProperty, null, m_oThis, new object[] { value} );
			}
		}

		/// <summary>
		/// Wrapper for IInteropMirilixBase.MirilixInteropHandle
		/// </summary>
		public virtual object MirilixInteropHandle
		{
			// This returns the same field that all members forward to.
			get	{return	m_oThis;}
			// Setting this retargets every later property and method call and changes the result
			// of == against other wrappers. An event provider that already exists stays on the old
			// object.
			set	{m_oThis = value;}
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.GetXData
		/// </summary>
		/// <param name="AppName">Input parameter type System.String</param>
		/// <param name="XDataType">Output parameter type object</param>
		/// <param name="XDataValue">Output parameter type object</param>
		public virtual void GetXData(System.String AppName, out object XDataType, out object XDataValue)
		{
			// Out parameters must be assigned before any return, so both start as null. The same
			// nulls then serve as placeholder values in pArgs.
			XDataType = null; XDataValue = null;
		
			Type thisType = m_oThis.GetType();
			// Invoke with parameter modifiers for out parameters.
			object[] pArgs = new object[] { AppName, XDataType, XDataValue  };
			// Without this modifier the late-bound call treats every argument as by-value, and
			// XDataType and XDataValue would come back as the nulls set above. Slots 1 and 2 are
			// marked by-reference so the live object can write its results back into pArgs; slot
			// 0, AppName, stays input only.
			ParameterModifier pModifier = new ParameterModifier(3);
			pModifier[1] = true;
			pModifier[2] = true;
			ParameterModifier[]  pModifiers = new ParameterModifier[]{pModifier};
			// CurrentCulture governs any type conversion the binder applies to the arguments.
			thisType.InvokeMember("GetXData",BindingFlags.InvokeMethod, null, m_oThis, pArgs, pModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
			// The results are read from pArgs and not from the local out variables, because the
			// binder writes into the array elements. pArgs[1] and pArgs[2] match the two modifier
			// slots marked above.
			XDataType = (object) pArgs[1];
			XDataValue = (object) pArgs[2];
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.SetXData
		/// </summary>
		/// <param name="XDataType">Input parameter type object</param>
		/// <param name="XDataValue">Input parameter type object</param>
		public virtual void SetXData(object XDataType, object XDataValue)
		{
			Type thisType = m_oThis.GetType();
			object[] pArgs =  new object [2];
	
			pArgs[0] = XDataType;
		
			pArgs[1] = XDataValue;
		
			// Arguments are passed by position, so XDataType must come before XDataValue, as in
			// the live method's parameter list.
			thisType.InvokeMember("SetXData",BindingFlags.InvokeMethod, null, m_oThis, pArgs);
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.Delete
		/// </summary>
		public virtual void Delete()
		{
			Type thisType = m_oThis.GetType();
			// An empty argument array makes InvokeMember call the member with no arguments.
			object[] pArgs = new object [0];
			thisType.InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.GetExtensionDictionary
		/// </summary>
		/// <returns>AcadDictionary</returns>
		public virtual AcadDictionary GetExtensionDictionary()
		{
			Type thisType =	m_oThis.GetType();
			object[] pArgs = new object [0];
			object retObj = thisType.InvokeMember("GetExtensionDictionary",BindingFlags.InvokeMethod, null, m_oThis, pArgs);
			// Each call returns a new dictionary wrapper.
			AcadDictionary ret = new AcadDictionary(retObj);
			return ret;
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.Erase
		/// </summary>
		public virtual void Erase()
		{
			Type thisType = m_oThis.GetType();
			object[] pArgs = new object [0];
			thisType.InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.ArrayPolar
		/// </summary>
		/// <param name="NumberOfObjects">Input parameter type System.Int32</param>
		/// <param name="AngleToFill">Input parameter type System.Double</param>
		/// <param name="CenterPoint">Input parameter type object</param>
		/// <returns>object</returns>
		public virtual object ArrayPolar(System.Int32 NumberOfObjects, System.Double AngleToFill, object CenterPoint)
		{
			Type thisType = m_oThis.GetType();
			object[] pArgs =  new object [3];
	
			// Slot order must follow the live method's parameter order, because names play no part
			// in the call.
			pArgs[0] = NumberOfObjects;
		
			pArgs[1] = AngleToFill;
		
			pArgs[2] = CenterPoint;
		
			object retObj = thisType.InvokeMember("ArrayPolar",BindingFlags.InvokeMethod, null, m_oThis, pArgs);
			object ret = (object) retObj;
			return ret;
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.ArrayRectangular
		/// </summary>
		/// <param name="NumberOfRows">Input parameter type System.Int32</param>
		/// <param name="NumberOfColumns">Input parameter type System.Int32</param>
		/// <param name="NumberOfLevels">Input parameter type System.Int32</param>
		/// <param name="DistBetweenRows">Input parameter type System.Double</param>
		/// <param name="DistBetweenCols">Input parameter type System.Double</param>
		/// <param name="DistBetweenLevels">Input parameter type System.Double</param>
		/// <returns>object</returns>
		public virtual object ArrayRectangular(System.Int32 NumberOfRows, System.Int32 NumberOfColumns, System.Int32 NumberOfLevels, System.Double DistBetweenRows, System.Double DistBetweenCols, System.Double DistBetweenLevels)
		{
			Type thisType = m_oThis.GetType();
			object[] pArgs =  new object [6];
	
			// The same positional rule applies to all six arguments: rows, columns and levels,
			// then the three distances in that order.
			pArgs[0] = NumberOfRows;
		
			pArgs[1] = NumberOfColumns;
		
			pArgs[2] = NumberOfLevels;
		
			pArgs[3] = DistBetweenRows;
		
			pArgs[4] = DistBetweenCols;
		
			pArgs[5] = DistBetweenLevels;
		
			object retObj = thisType.InvokeMember("ArrayRectangular",BindingFlags.InvokeMethod, null, m_oThis, pArgs);
			object ret = (object) retObj;
			return ret;
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.Highlight
		/// </summary>
		/// <param name="HighlightFlag">Input parameter type System.Boolean</param>
		public virtual void Highlight(System.Boolean HighlightFlag)
		{
			Type thisType = m_oThis.GetType();
			object[] pArgs =  new object [1];
	
			pArgs[0] = HighlightFlag;
		
			thisType.InvokeMember("Highlight",BindingFlags.InvokeMethod, null, m_oThis, pArgs);
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.Copy
		/// </summary>
		/// <returns>object</returns>
		public virtual object Copy()
		{
			Type thisType =	m_oThis.GetType();
			object[] pArgs = new object [0];
			// The copy comes back as the raw object. Wrap it before using typed members.
			object retObj = thisType.InvokeMember("Copy",BindingFlags.InvokeMethod, null, m_oThis, pArgs);
			object ret = (object) retObj;
			return ret;
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.Move
		/// </summary>
		/// <param name="FromPoint">Input parameter type object</param>
		/// <param name="ToPoint">Input parameter type object</param>
		public virtual void Move(object FromPoint, object ToPoint)
		{
			Type thisType = m_oThis.GetType();
			object[] pArgs =  new object [2];
	
			pArgs[0] = FromPoint;
		
			pArgs[1] = ToPoint;
		
			thisType.InvokeMember("Move",BindingFlags.InvokeMethod, null, m_oThis, pArgs);
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.Rotate
		/// </summary>
		/// <param name="BasePoint">Input parameter type object</param>
		/// <param name="RotationAngle">Input parameter type System.Double</param>
		public virtual void Rotate(object BasePoint, System.Double RotationAngle)
		{
			Type thisType = m_oThis.GetType();
			object[] pArgs =  new object [2];
	
			pArgs[0] = BasePoint;
		
			pArgs[1] = RotationAngle;
		
			thisType.InvokeMember("Rotate",BindingFlags.InvokeMethod, null, m_oThis, pArgs);
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.Rotate3D
		/// </summary>
		/// <param name="Point1">Input parameter type object</param>
		/// <param name="Point2">Input parameter type object</param>
		/// <param name="RotationAngle">Input parameter type System.Double</param>
		public virtual void Rotate3D(object Point1, object Point2, System.Double RotationAngle)
		{
			Type thisType = m_oThis.GetType();
			object[] pArgs =  new object [3];
	
			pArgs[0] = Point1;
		
			pArgs[1] = Point2;
		
			pArgs[2] = RotationAngle;
		
			thisType.InvokeMember("Rotate3D",BindingFlags.InvokeMethod, null, m_oThis, pArgs);
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.Mirror
		/// </summary>
		/// <param name="Point1">Input parameter type object</param>
		/// <param name="Point2">Input parameter type object</param>
		/// <returns>object</returns>
		public virtual object Mirror(object Point1, object Point2)
		{
			Type thisType = m_oThis.GetType();
			object[] pArgs =  new object [2];
	
			pArgs[0] = Point1;
		
			pArgs[1] = Point2;
		
			// The mirrored result is returned unwrapped, as in Copy.
			object retObj = thisType.InvokeMember("Mirror",BindingFlags.InvokeMethod, null, m_oThis, pArgs);
			object ret = (object) retObj;
			return ret;
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.Mirror3D
		/// </summary>
		/// <param name="Point1">Input parameter type object</param>
		/// <param name="Point2">Input parameter type object</param>
		/// <param name="point3">Input parameter type object</param>
		/// <returns>object</returns>
		public virtual object Mirror3D(object Point1, object Point2, object point3)
		{
			Type thisType = m_oThis.GetType();
			object[] pArgs =  new object [3];
	
			pArgs[0] = Point1;
		
			pArgs[1] = Point2;
		
			pArgs[2] = point3;
		
			object retObj = thisType.InvokeMember("Mirror3D",BindingFlags.InvokeMethod, null, m_oThis, pArgs);
			object ret = (object) retObj;
			return ret;
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.ScaleEntity
		/// </summary>
		/// <param name="BasePoint">Input parameter type object</param>
		/// <param name="ScaleFactor">Input parameter type System.Double</param>
		public virtual void ScaleEntity(object BasePoint, System.Double ScaleFactor)
		{
			Type thisType = m_oThis.GetType();
			object[] pArgs =  new object [2];
	
			pArgs[0] = BasePoint;
		
			pArgs[1] = ScaleFactor;
		
			thisType.InvokeMember("ScaleEntity",BindingFlags.InvokeMethod, null, m_oThis, pArgs);
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.TransformBy
		/// </summary>
		/// <param name="TransformationMatrix">Input parameter type object</param>
		public virtual void TransformBy(object TransformationMatrix)
		{
			Type thisType = m_oThis.GetType();
			object[] pArgs =  new object [1];
	
			pArgs[0] = TransformationMatrix;
		
			thisType.InvokeMember("TransformBy",BindingFlags.InvokeMethod, null, m_oThis, pArgs);
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.Update
		/// </summary>
		public virtual void Update()
		{
			Type thisType = m_oThis.GetType();
			object[] pArgs = new object [0];
			thisType.InvokeMember("Update", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.GetBoundingBox
		/// </summary>
		/// <param name="MinPoint">Output parameter type object</param>
		/// <param name="MaxPoint">Output parameter type object</param>
		public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
		{
			MinPoint = null; MaxPoint = null;
		
			Type thisType = m_oThis.GetType();
			// Invoke with parameter modifiers for out parameters.
			object[] pArgs = new object[] { MinPoint, MaxPoint  };
			// Both arguments are outputs here, so slots 0 and 1 are both marked by-reference.
			ParameterModifier pModifier = new ParameterModifier(2);
			pModifier[0] = true;
			pModifier[1] = true;
			ParameterModifier[]  pModifiers = new ParameterModifier[]{pModifier};
			thisType.InvokeMember("GetBoundingBox",BindingFlags.InvokeMethod, null, m_oThis, pArgs, pModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
			// The bounding points are taken from pArgs after the call. Without the modifiers
			// above, both would come back as null.
			MinPoint = (object) pArgs[0];
			MaxPoint = (object) pArgs[1];
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.IntersectWith
		/// </summary>
		/// <param name="IntersectObject">Input parameter type object</param>
		/// <param name="option">Input parameter type AcExtendOption</param>
		/// <returns>object</returns>
		public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
		{
			Type thisType = m_oThis.GetType();
			object[] pArgs =  new object [2];
	
			pArgs[0] = IntersectObject;
		
			// The enum is boxed and passed as is.
			pArgs[1] = option;
		
			object retObj = thisType.InvokeMember("IntersectWith",BindingFlags.InvokeMethod, null, m_oThis, pArgs);
			object ret = (object) retObj;
			return ret;
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.ToString
		/// </summary>
		/// <returns>System.String</returns>
		public virtual System.String ToString()
		{
			// This is declared virtual rather than override, so it hides Object.ToString. Code
			// that holds the wrapper as object, including string formatting, gets Object.ToString
			// and not this forwarder.
			Type thisType =	m_oThis.GetType();
			object[] pArgs = new object [0];
			object retObj = thisType.InvokeMember("ToString",BindingFlags.InvokeMethod, null, m_oThis, pArgs);
			System.String ret = (System.String) retObj;
			return ret;
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.GetLifetimeService
		/// </summary>
		/// <returns>object</returns>
		public virtual object GetLifetimeService()
		{
			Type thisType =	m_oThis.GetType();
			object[] pArgs = new object [0];
			object retObj = thisType.InvokeMember("GetLifetimeService",BindingFlags.InvokeMethod, null, m_oThis, pArgs);
			object ret = (object) retObj;
			return ret;
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.InitializeLifetimeService
		/// </summary>
		/// <returns>object</returns>
		public virtual object InitializeLifetimeService()
		{
			Type thisType =	m_oThis.GetType();
			object[] pArgs = new object [0];
			object retObj = thisType.InvokeMember("InitializeLifetimeService",BindingFlags.InvokeMethod, null, m_oThis, pArgs);
			object ret = (object) retObj;
			return ret;
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.CreateObjRef
		/// </summary>
		/// <param name="requestedType">Input parameter type System.Type</param>
		/// <returns>System.Runtime.Remoting.ObjRef</returns>
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
		{
			Type thisType = m_oThis.GetType();
			object[] pArgs =  new object [1];
	
			pArgs[0] = requestedType;
		
			// A null result passes through the cast, and any other type throws
			// InvalidCastException.
			object retObj = thisType.InvokeMember("CreateObjRef",BindingFlags.InvokeMethod, null, m_oThis, pArgs);
			System.Runtime.Remoting.ObjRef ret = (System.Runtime.Remoting.ObjRef) retObj;
			return ret;
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.Equals
		/// </summary>
		/// <param name="obj">Input parameter type object</param>
		/// <returns>System.Boolean</returns>
		public virtual System.Boolean Equals(object obj)
		{
			// This asks the live object and hides Object.Equals in the same way as ToString. It
			// can disagree with ==, which compares handles only.
			Type thisType = m_oThis.GetType();
			object[] pArgs =  new object [1];
	
			pArgs[0] = obj is AcadDimension ? ((AcadDimension)obj).MirilixInteropHandle : obj;
		
			object retObj = thisType.InvokeMember("Equals",BindingFlags.InvokeMethod, null, m_oThis, pArgs);
			System.Boolean ret = (System.Boolean) retObj;
			return ret;
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.GetHashCode
		/// </summary>
		/// <returns>System.Int32</returns>
		public virtual System.Int32 GetHashCode()
		{
			// This hides Object.GetHashCode. Collections that use the default comparer call the
			// base hash, not this forwarder.
			Type thisType =	m_oThis.GetType();
			object[] pArgs = new object [0];
			object retObj = thisType.InvokeMember("GetHashCode",BindingFlags.InvokeMethod, null, m_oThis, pArgs);
			System.Int32 ret = (System.Int32) retObj;
			return ret;
		}
		/// <summary>
		/// Method wrapper for IAcadDimension.GetType
		/// </summary>
		/// <returns>System.Type</returns>
		public virtual System.Type GetType()
		{
			// m_oThis.GetType() returns the runtime type of the handle and does not call this
			// method, so there is no recursion. Through a reference typed as object,
			// Object.GetType runs instead of this forwarder.
			Type thisType =	m_oThis.GetType();
			object[] pArgs = new object [0];
			object retObj = thisType.InvokeMember("GetType",BindingFlags.InvokeMethod, null, m_oThis, pArgs);
			System.Type ret = (System.Type) retObj;
			return ret;
		}

		#endregion
	}
}
